using Xamarin.Forms;

namespace performance.Controls
{
    /// <summary>
    /// Base of the game page; the phone's side draws it as a plain content page.
    /// </summary>
    public class CustomPage : ContentPage
    {
    }
}
