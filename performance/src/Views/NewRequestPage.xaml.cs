/*
 * Builds the page from its XAML, then gives each new page instance its own view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using performance.ViewModels;

namespace performance.Views
{
    public partial class NewRequestPage : ContentPage
    {
        public NewRequestPage()
        {
            InitializeComponent();
            this.BindingContext = new NewRequestViewModel();
        }
    }
}
