/*
 * Binds the page to a view model built from the passed data and hides its navigation bar; on iOS,
 * each safe-area change resizes a top spacer and the bottom padding.
 */
using Xamarin.Forms;
using performance.Models;
using System.ComponentModel;
using performance.ViewModels.Reconocimientos;

namespace performance.Views.Reconocimientos
{
    public partial class ViewReconocimientoPage : ContentPage
    {
        public ViewReconocimientoPage(ReconocimientoData reconocimeintoData)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            // Sets the bar text colour on the application's main page, not on this page, so
            // MainPage must already exist.
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            this.BindingContext = new ViewReconocimientoViewModel(reconocimeintoData);
            this.PropertyChanged += ViewReconocimientoPage_PropertyChanged;
        }

        private void ViewReconocimientoPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SafeAreaInsets")
            {

                var safeInset = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                if (Device.RuntimePlatform == "iOS")
                {
                    // The top spacer's height matches the top inset, e.g. 44.
                    topView.HeightRequest = safeInset.Top;

                    // An inset of 4 or less is used unchanged, e.g. 3 stays 3; safeInset is a
                    // local struct copy, so this does not alter the page's inset.
                    if (safeInset.Bottom > 4)
                    {
                        safeInset.Bottom -= 4;
                    }
                    // Sets the bottom padding on each SafeAreaInsets change. With a 34 inset and
                    // 4 held back, it is 30.
                    bottomView.Padding = new Thickness(bottomView.Padding.Left, bottomView.Padding.Top,
                                                      bottomView.Padding.Right, safeInset.Bottom);


                }
            }
        }
    }
}
