/*
 * Sets up a compiled-XAML page that hides the navigation bar and asks iOS to present it as a form
 * sheet, while its appearance hooks only call the base handlers.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomActivityIndicatorPage : ContentPage
    {
        public CustomActivityIndicatorPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The form-sheet style is an iOS-specific setting and only takes effect when the page
            // is presented modally.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetModalPresentationStyle(Xamarin.Forms.PlatformConfiguration.iOSSpecific.UIModalPresentationStyle.FormSheet);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
