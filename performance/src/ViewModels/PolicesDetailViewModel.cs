namespace performance.ViewModels
{
    /// <summary>
    /// A policy's PDF; the spinner shows while there is one to load.
    /// </summary>
    public class PolicesDetailViewModel : BaseViewModel
    {
        public PolicesDetailViewModel(string url)
        {
            UrlPdf = url;
        }

        public string UrlPdf { get; }

        public bool IsPdfAvailable => !string.IsNullOrEmpty(UrlPdf);
    }
}
