/*
 * Shows the game's main page without a navigation bar, builds its layout, then binds it to a fresh
 * game view model.
 */
namespace performance.Views.Game
{
	using CarouselView.FormsPlugin.Abstractions;
	using FFImageLoading.Forms;
	using performance.Controls;
	using performance.Effects;
	using performance.ViewModels;
	using Rg.Plugins.Popup.Extensions;
	using Rg.Plugins.Popup.Pages;
	using Xamarin.Forms;
	using Xamarin.Toolkit.Effects;

	public partial class GameMainPage : ContentPage
	{
		public GameMainPage()
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
			// Each page instance gets its own view model, which the layout's bindings then resolve
			// against.
			BindingContext = new GameMainViewModel();
		}
	}
}
