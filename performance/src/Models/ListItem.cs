namespace performance.Models
{
    /// <summary>
    /// A row of the agenda, policies and philosophy lists; Url is what the row opens.
    /// </summary>
    public class ListItem
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Image { get; set; }
        public string Url { get; set; }
    }
}
