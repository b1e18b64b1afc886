/*
 * Home screen that makes a HomeViewModel its binding context and passes appearing and disappearing
 * to it; construction and each appearance set white bar text and run the game activation check.
 */
using performance.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
	{
        public Thickness BottomSafeArea { get; set; }

		public HomePage()
		{
			InitializeComponent();
            BindingContext = new HomeViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
            Application.Current?.MainPage?.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            App.CheckGameActivation();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so back never leaves this page.
            return true;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as HomeViewModel)?.OnAppearing();
            App.CheckGameActivation();
            // Repeated on each appearance; without a main page the null-conditional chain sets
            // nothing.
            Application.Current?.MainPage?.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as HomeViewModel)?.OnDisappearing();
        }
        /// <summary>
        /// Copies the app-wide internet flag into the view model.
        /// </summary>
        public void UpdateInternetAvailability()
        {
            (BindingContext as HomeViewModel).IsInternetAvailable = App.IsInternetAvailable;
        }
    }
}
