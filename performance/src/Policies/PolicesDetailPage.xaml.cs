/*
 * Builds a page from a URL passed to its view model, hides the navigation bar, keeps iOS content
 * within the safe area, and hides a loading box when the PDF control raises LoadUrl.
 */
using performance.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Policies
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PolicesDetailPage : ContentPage
    {
        public PolicesDetailPage( string Url)
        {
            InitializeComponent();

            pdfControl.LoadUrl += LoadUrlHandler;

            BindingContext = new PolicesDetailViewModel(Url);
            NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        private void LoadUrlHandler(object sender, EventArgs e)
        {
            // Runs on every LoadUrl event.
            loadingBox.IsVisible = false;
        }
    }
}
