namespace performance.Models
{
    /// <summary>
    /// A chat participant as the realtime database records one.
    /// </summary>
    public class ChatUser
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Lastname { get; set; }
        public string Nickname { get; set; }
        public string ImageUrl { get; set; }
    }
}
