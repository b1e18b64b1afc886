/*
 * Builds the settings screen, binds it to a view model told whether it was opened from login, and
 * hides this page's navigation bar.
 */
using performance.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage(bool fromLogin = false)
        {
            InitializeComponent();
            BindingContext = new SettingsViewModel(fromLogin);
            // Sets the bar text color on the app's current main page, not on this page.
            Xamarin.Forms.Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
