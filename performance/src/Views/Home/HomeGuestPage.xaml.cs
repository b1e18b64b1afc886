using performance.Helpers;
using performance.ViewModels;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeGuestPage : ContentPage
    {
        public Thickness BottomSafeArea { get; set; }
        public HomeGuestPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            Application.Current?.MainPage?.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            BindingContext = new HomeGuestViewModel();
            // The bottle's width is only known after layout, so the bubble is placed again then.
            bottleImage.SizeChanged += (s, e) => bubbleItem.Margin = new Thickness(-bottleImage.Width / 4, 0, 0, 0);
            // Also repeated in OnAppearing, so returning to this page rechecks game activation.
            App.CheckGameActivation();
            
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so guests cannot leave this page.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on each appearance; before the first layout pass Width is -1, and the bottle's
            // SizeChanged places the bubble once it is measured. The bubble is pulled left by a
            // quarter of the bottle's width.
            bubbleItem.Margin = new Thickness(-bottleImage.Width/4, 0, 0, 0);
            App.CheckGameActivation();
            Application.Current?.MainPage?.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        public void UpdateInternetAvailability()
        {
            (BindingContext as HomeGuestViewModel).IsInternetAvailable = App.IsInternetAvailable;
        }

    }
}
