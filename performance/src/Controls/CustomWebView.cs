using Xamarin.Forms;

namespace performance.Controls
{
    /// <summary>
    /// A web view whose zoom and background the phone's side applies.
    /// </summary>
    public class CustomWebView : WebView
    {
        public bool UseZoomIN { get; set; }

        public bool UseBackGroundColor { get; set; }
    }
}
