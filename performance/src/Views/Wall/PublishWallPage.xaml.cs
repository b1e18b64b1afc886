/*
 * Sets up a page for composing a wall post, with a PublishWallViewModel seeded from an optional
 * image path and text. On appearing it focuses the Text entry. When SafeAreaInsets changes on iOS,
 * it sizes topView and bottomView's bottom padding to the insets and stores them as an application
 * resource.
 */
using performance.Controls;
using performance.Helpers;
using performance.ViewModels;
using performance.ViewModels.Wall;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace performance.Views.Wall
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PublishWallPage : ContentPage
    {
        public PublishWallPage(string imageFilePath = "", string publishText = "")
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // This colours the bar text on the application's main page, not on this page.
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            BindingContext = new PublishWallViewModel(imageFilePath, publishText);
            // Listening to its own PropertyChanged is how the page learns of SafeAreaInsets
            // updates.
            PropertyChanged += PublishWallPage_PropertyChanged;
           
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Text.Focus();
        }

        private void PublishWallPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SafeAreaInsets")
            {
                var safeAreaInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<iOS>());
                if (Device.RuntimePlatform == "iOS")
                {
                    topView.HeightRequest = safeAreaInsets.Top;

                    // For example, a bottom inset of 34 becomes 30, while insets of 4 or less are
                    // kept as they are.
                    if (safeAreaInsets.Bottom > 4)
                    {
                        safeAreaInsets.Bottom -= 4;
                    }

                    // The bottom padding is set, not added to, on each SafeAreaInsets change.
                    bottomView.Padding = new Thickness(bottomView.Padding.Left, bottomView.Padding.Top, bottomView.Padding.Right, safeAreaInsets.Bottom);

                    // This replaces any earlier value under the SafeAreaInsets key with the
                    // adjusted insets.
                    Application.Current.Resources["SafeAreaInsets"] = safeAreaInsets;
                }
            }
        }

       
    }
}
