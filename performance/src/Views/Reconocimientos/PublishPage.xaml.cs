/*
 * Shows a page for publishing a recognition, with a PublishViewModel built from the given item and
 * user as its binding context. The page focuses the text entry each time it appears. On iOS, it
 * sizes a top spacer and the bottom padding from the safe-area insets whenever they change.
 */
using System.ComponentModel;

using performance.Models;
using performance.ViewModels.Reconocimientos;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace performance.Views.Reconocimientos
{
    public partial class PublishPage : ContentPage
    {
        public PublishPage(FilosofiaResponseDataItem recon, UserResponseItem userData)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            // Sets the bar text colour on the app's main page, not on this page, whose own bar is
            // hidden.
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            BindingContext = new PublishViewModel(recon, userData);

            PropertyChanged += PublishPage_PropertyChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            TextRecon.Focus();
        }

        void PublishPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on every change of SafeAreaInsets; the bottom padding is set from the XAML's 7
            // and the inset, not added to.
            if (e.PropertyName == "SafeAreaInsets")
            {
                var inset = On<iOS>().SafeAreaInsets();
                if (Device.RuntimePlatform == "iOS")
                {
                    topView.HeightRequest = inset.Top;
                    if (inset.Bottom > 4)
                    {
                        // Only insets above 4 are trimmed: a bottom inset of 34 becomes 30, giving
                        // padding 37.
                        inset.Bottom -= 4;
                    }

                    bottomView.Padding = new Thickness(bottomView.Padding.Left, bottomView.Padding.Top, bottomView.Padding.Right, 7 + inset.Bottom);

                    // Stores the trimmed inset, not the raw one, as a shared app resource.
                    Application.Current.Resources["SafeAreaInsets"] = inset;
                }
            }
        }
    }
}
