/*
 * Builds this BasePage from compiled XAML, hides its NavigationPage bar, then binds a new
 * InitializeViewModel as context.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitializePage : BasePage
    {
        public InitializePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new InitializeViewModel();
        }
    }
}
