/*
 * Backs the game lobby: three read-only properties read the stored user's photo, name and level,
 * and a command created on first use opens the game page only while App.IsGameActive is true,
 * otherwise showing an alert.
 */
using System.Threading.Tasks;
using performance.Helpers;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// The game lobby: the user's photo, name and level; play opens the game while it is active.
    /// </summary>
    public class GameMainViewModel : BaseViewModel
    {
        CommandExtended _tapOnPlayGameCommand;

        /// <summary>
        /// Each get reads AppMobileSettings afresh; this class raises no change for these three.
        /// </summary>
        public string UserImage => AppMobileSettings.UserPictureUrl;
        public string UserName => AppMobileSettings.UserName;
        public int Nivel => AppMobileSettings.UserNivel;

        public CommandExtended TapOnPlayGameCommand => _tapOnPlayGameCommand ?? (_tapOnPlayGameCommand = new CommandExtended(ExecuteTapOnPlayGameCommand));

        async Task ExecuteTapOnPlayGameCommand()
        {
            if (App.IsGameActive)
                await NavigationPageHelper.Instance.PushAsync(new performance.Game.GamePage(), true);
            else
                await Application.Current.MainPage.DisplayAlert("Juego", "El juego está disponible el último día de cada mes.", "Ok");
        }
    }
}
