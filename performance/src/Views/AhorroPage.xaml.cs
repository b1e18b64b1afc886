using performance.ViewModels;
using Xamarin.Forms;

namespace performance.Views
{
    public partial class AhorroPage : ContentPage
    {
        public AhorroPage()
        {
            InitializeComponent();
            // The XAML bindings for the list, spinner and back command all resolve against this
            // view model.
            BindingContext = new AhorroViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Clears the selection so the same row can be tapped again; nothing in AhorroPage.xaml
        /// attaches this handler.
        /// </summary>
        void HandleItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
