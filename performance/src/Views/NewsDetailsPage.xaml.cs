/*
 * Displays one news item by hiding the navigation bar, building the XAML layout, then binding it
 * to a view model that wraps the item.
 */
using performance.Models;
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace performance.Views
{
    public partial class NewsDetailsPage : ContentPage
    {
        public NewsDetailsPage(Noticia newsItem)
        {
            ///esconder el navigation bar
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // Bindings declared in the XAML resolve against this view model.
            BindingContext = new NewsDetailsViewModel(newsItem);

        }
    }
}
