/*
 * Loads the page's XAML controls first, then sets a new SheduleViewModel as their binding source.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using performance.ViewModels;

namespace performance.Views
{
    public partial class ShedulePage : ContentPage
    {
        public ShedulePage()
        {
            InitializeComponent();
            this.BindingContext = new SheduleViewModel();
        }
    }
}
