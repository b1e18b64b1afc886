/*
 * Shows a page bound to a new view model, hides its navigation bar, and clears list selection
 * after each tap.
 */
using performance.ViewModels;
using Xamarin.Forms;

namespace performance.Views
{
    public partial class FilosofiaPage : ContentPage
    {
        public FilosofiaPage()
        {
            InitializeComponent();
            BindingContext = new FilosofiawModel();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void HandleItemTapped(object sender, ItemTappedEventArgs e) {
            var listView = (ListView)sender;
            // Clearing the selection keeps the tapped row from staying highlighted.
            listView.SelectedItem = null;
        }

    }
}
