/*
 * Loads the page's XAML layout, then binds it to a freshly created RequestViewModel instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using performance.ViewModels;

namespace performance.Views
{
    public partial class RequestPage : ContentPage
    {
        public RequestPage()
        {
            InitializeComponent();
            this.BindingContext = new RequestViewModel();
        }
    }
}
