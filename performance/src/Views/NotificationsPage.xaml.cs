/*
 * Builds the notifications page from compiled XAML, hides its NavigationPage bar and binds a new
 * NotificationsViewModel as context.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage
    {
        public NotificationsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new NotificationsViewModel();
        }
    }
}
