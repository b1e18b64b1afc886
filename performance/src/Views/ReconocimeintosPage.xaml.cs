/*
 * Builds a Xamarin.Forms page whose bindings read from a new ReconocimientosModel and which hides
 * its navigation bar.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReconocimeintosPage : ContentPage
    {
        public ReconocimeintosPage()
        {
            InitializeComponent();
            // Each page instance gets its own newly created view model.
            this.BindingContext = new ReconocimientosModel();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
