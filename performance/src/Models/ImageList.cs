namespace performance.Models
{
    /// <summary>
    /// One picture of the login carousel.
    /// </summary>
    public class ImageList
    {
        public string Image { get; set; }
    }
}
