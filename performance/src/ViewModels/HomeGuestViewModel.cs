/*
 * Drives the guest home screen: commands created on first use push the settings page (built with
 * false), the news page or the game page, and one ends the guest session. That last path finds the
 * InitializePage on the navigation stack and has its view model reopen the login screen.
 */
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Views;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// The guest home: settings, news, back to the login screen, and the game.
    /// </summary>
    public class HomeGuestViewModel : BaseViewModel
    {
        /// <summary>
        /// Captured once when the view model is built; afterwards it changes only through the
        /// setter.
        /// </summary>
        bool _isInternetAvailable = App.IsInternetAvailable;

        CommandExtended _settingsCommand;
        CommandExtended _newsCommand;
        CommandExtended _haveAccountCommand;
        CommandExtended _gameCommand;

        public bool IsInternetAvailable
        {
            get => _isInternetAvailable;
            set => SetProperty(ref _isInternetAvailable, value);
        }

        public CommandExtended OnSettingsCommand => _settingsCommand ?? (_settingsCommand = new CommandExtended(ExecuteSettingsCommand));
        public CommandExtended OnNewsCommand => _newsCommand ?? (_newsCommand = new CommandExtended(ExecuteNewsCommand));
        public CommandExtended OnHaveAccountCommand => _haveAccountCommand ?? (_haveAccountCommand = new CommandExtended(ExecuteHaveAccountCommand));
        public CommandExtended OnGameCommand => _gameCommand ?? (_gameCommand = new CommandExtended(ExecuteGameCommand));

        async Task ExecuteSettingsCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new SettingsPage(false), true);
        }

        async Task ExecuteNewsCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new NewsPage(), true);
        }

        /// <summary>
        /// Leaves the guest session; the first page opens the login screen, as on log out.
        /// </summary>
        async Task ExecuteHaveAccountCommand()
        {
            // Cleared before navigating, so a later start of InitializeViewModel no longer sends
            // the user to the guest home.
            AppMobileSettings.IsLogInGuest = false;
            // When no InitializePage is on the stack, or its binding context is not an
            // InitializeViewModel, the null checks leave clearing the flag as the only effect.
            var initializePage = App.AppNavigation.NavigationStack.OfType<InitializePage>().FirstOrDefault();
            (initializePage?.BindingContext as InitializeViewModel)?.Navigate(PageNavigation.Login);
        }

        /// <summary>
        /// The game is open only on the day App.CheckGameActivation allows.
        /// </summary>
        async Task ExecuteGameCommand()
        {
            if (App.IsGameActive)
                await NavigationPageHelper.Instance.PushAsync(new performance.Game.GamePage(), true);
            else
                await Application.Current.MainPage.DisplayAlert("Juego", "El juego está disponible el último día de cada mes.", "Ok");
        }
    }
}
