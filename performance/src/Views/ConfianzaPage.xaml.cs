/*
 * Builds the page from compiled XAML, binds a new ConfianzaViewModel and hides the NavigationPage
 * bar for this page.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfianzaPage : ContentPage
    {
        public ConfianzaPage()
        {
            InitializeComponent();
            BindingContext = new ConfianzaViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
