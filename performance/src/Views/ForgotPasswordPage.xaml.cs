/*
 * Page whose constructor loads its XAML layout, then binds it to a new ForgotPasswordViewModel.
 */
using performance.ViewModels;
using Xamarin.Forms;

namespace performance.Views
{
    public partial class ForgotPasswordPage : ContentPage
    {
        public ForgotPasswordPage()
        {
            InitializeComponent();

            // Each page instance gets its own view model, so no state is shared between instances.
            BindingContext = new ForgotPasswordViewModel();
        }
    }
}
