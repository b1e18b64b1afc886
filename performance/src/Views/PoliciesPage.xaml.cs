/*
 * Page that loads its XAML, binds to a new PolicesViewModel, hides the navigation bar and clears
 * list selection after each tap.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PoliciesPage : ContentPage
    {
        public PoliciesPage()
        {
            InitializeComponent();
            BindingContext = new PolicesViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void HandleItemTapped(object sender, ItemTappedEventArgs e)
        {
            var listView = sender as ListView;
            // Clearing the selection removes the row highlight, so tapping the same row again
            // still registers.
            listView.SelectedItem = null;
        }
    }
}
