/*
 * Shows one wall publication in a page without a navigation bar, bound to a view model built from
 * the given wall data. On iOS, each safe area change sets the top spacer's height to the top inset
 * and the bottom padding from the bottom inset.
 */
using performance.Models;


using performance.ViewModels.Wall;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Page = Xamarin.Forms.Page;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Application = Xamarin.Forms.Application;

namespace performance.Views.Wall {
	public partial class ViewPublicationPage : ContentPage {
		public ViewPublicationPage(WallData wallData) {
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, false);
			// Sets the bar text color on the application's main page, not on this page.
			Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);

			this.BindingContext = new ViewPublicationViewModel(wallData);
			this.PropertyChanged += this.ViewPublicationPage_PropertyChanged;
		}

		private void ViewPublicationPage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			if (e.PropertyName == "SafeAreaInsets") {
				Thickness SafeAreaInsets = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On< Xamarin.Forms.PlatformConfiguration.iOS>());
				if (Device.RuntimePlatform == "iOS") {
					this.topView.HeightRequest = SafeAreaInsets.Top;

					// Takes 4 units off the bottom inset before it becomes padding, so an inset of
					// 34 pads 30. Insets of 4 or less are used unchanged.
					if (SafeAreaInsets.Bottom > 4) {
						 SafeAreaInsets.Bottom -= 4;
					}
					// Only the bottom padding changes; left, top and right keep their current
					// values.
					this.bottomView.Padding = new Thickness(this.bottomView.Padding.Left, this.bottomView.Padding.Top, this.bottomView.Padding.Right, SafeAreaInsets.Bottom);
				}
			}
		}


	}
}
