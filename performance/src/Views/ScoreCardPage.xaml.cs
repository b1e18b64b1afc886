/*
 * Builds the score card page with its own new view model as binding context, hides the navigation
 * bar, and tells the view model each time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using performance.ViewModels;

namespace performance.Views
{
    public partial class ScoreCardPage : ContentPage
    {
        public ScoreCardPage()
        {
            InitializeComponent();
            BindingContext = new ScoreCardViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The type check skips the call if the binding context was later replaced by another
            // object.
            if(this.BindingContext is ScoreCardViewModel vm)
            {
                vm.OnAppearing();
            }
        }
    }
}
