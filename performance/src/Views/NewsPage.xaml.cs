/*
 * Builds a XAML-compiled content page, hides its navigation bar, and binds it to a new news view
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : ContentPage
    {
        public NewsPage()
        {
            // Only takes effect when this page is hosted inside a NavigationPage.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            BindingContext = new ViewModels.NewsViewModel();
        }
    }
}
