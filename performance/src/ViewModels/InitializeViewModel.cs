using performance.Helpers;
using performance.Views;
using performance.Views.Home;

namespace performance.ViewModels
{
    /// <summary>
    /// The sections the first page can open.
    /// </summary>
    public enum PageNavigation
    {
        Login,
        Home,
        HomeGuest
    }

    /// <summary>
    /// The first page: it sends the user to home, the guest home or the login screen.
    /// </summary>
    public class InitializeViewModel : BaseViewModel
    {
        bool started;

        public override void OnAppearing()
        {
            base.OnAppearing();
            if (started)
                return;

            started = true;
            if (AppMobileSettings.IsLogIn)
                Navigate(PageNavigation.Home);
            else if (AppMobileSettings.IsLogInGuest)
                Navigate(PageNavigation.HomeGuest);
            else
                Navigate(PageNavigation.Login);
        }

        /// <summary>
        /// Leaves only the first page and opens the section above it.
        /// </summary>
        public async void Navigate(PageNavigation target)
        {
            await App.AppNavigation.PopToRootAsync(false);
            switch (target)
            {
                case PageNavigation.Home:
                    await NavigationPageHelper.Instance.PushAsync(new HomePage(), false);
                    break;
                case PageNavigation.HomeGuest:
                    await NavigationPageHelper.Instance.PushAsync(new HomeGuestPage(), false);
                    break;
                default:
                    await NavigationPageHelper.Instance.PushAsync(new LoginPage(), false);
                    break;
            }
        }
    }
}
