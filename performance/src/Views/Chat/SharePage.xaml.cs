/*
 * Page that hides its navigation bar, binds a ShareViewModel built from the given WallData, and
 * passes each appearing event on to that view model.
 */
using Xamarin.Forms;
using performance.ViewModels.Chat;
using performance.Models;

namespace performance.Views.Chat
{
    public partial class SharePage : ContentPage
    {
        public SharePage(WallData pub)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            this.BindingContext = new ShareViewModel(pub);
        }
        protected override void OnAppearing()
        {
            // The view model's OnAppearing runs after the base call and requires BindingContext to
            // still be a ShareViewModel.
            base.OnAppearing();
            (this.BindingContext as ShareViewModel).OnAppearing();
        }
    }
}
