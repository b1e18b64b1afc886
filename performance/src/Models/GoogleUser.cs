namespace performance.Models
{
    /// <summary>
    /// The Google account the user signed in with.
    /// </summary>
    public class GoogleUser
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public string PhotoUrl { get; set; }
    }
}
