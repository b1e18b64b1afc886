using Xamarin.Forms;

namespace performance.Controls
{
    /// <summary>
    /// The navigation page that holds the app's whole stack.
    /// </summary>
    public class ExtendedNavigationPage : NavigationPage
    {
        public ExtendedNavigationPage(Page root) : base(root)
        {
        }
    }
}
