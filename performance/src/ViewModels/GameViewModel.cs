/*
 * Shows the game page from the app's local files next to the signed-in user's leaderboard.
 * Appearing loads the scores. A score reported by the page is saved and the leaderboard is fetched
 * again, which also refreshes the best score kept in AppMobileSettings.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Interfaces;
using performance.Models;
using performance.Services;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// The signed-in game: the local game page, the user's best score and the game leaderboard;
    /// each score the page reports is saved and the leaderboard reloaded.
    /// </summary>
    public class GameViewModel : BaseViewModel
    {
        List<GameScoreData> _items;
        bool _isLoadingScores;
        bool _showErrorTextMessage;
        string _errorTextMessage;
        /// <summary>
        /// Starts from the stored best score, so a value shows before the server answers.
        /// </summary>
        string _highestScore = AppMobileSettings.HighestScore;
        CommandExtended _loadAgainFromServerCommand;
        Command _saveScoreCommand;

        /// <summary>
        /// Joins the platform's base path with index.html; without an IBaseUrl service it is just
        /// "index.html".
        /// </summary>
        public string UrlSource => Path.Combine(DependencyService.Get<IBaseUrl>()?.Get() ?? string.Empty, "index.html");

        public bool ShowScores => true;

        public bool HasProfileImage => Helper.IsUrlValid(AppMobileSettings.UserPictureUrl);

        public string ProfileImage => AppMobileSettings.UserPictureUrl;

        public string NombreApellidosCurrent => AppMobileSettings.UserName;

        /// <summary>
        /// The name's first letter, upper-cased, so "ana" gives "A"; an empty or null name gives
        /// null.
        /// </summary>
        public string FirstLetterCurrent => string.IsNullOrEmpty(NombreApellidosCurrent) ? null : NombreApellidosCurrent.Substring(0, 1).ToUpper();

        public string HighestScore { get => _highestScore; set => SetProperty(ref _highestScore, value); }

        public bool IsLoadingScores { get => _isLoadingScores; set => SetProperty(ref _isLoadingScores, value); }

        public List<GameScoreData> Items { get => _items; set => SetProperty(ref _items, value); }

        public bool ShowErrorTextMessage { get => _showErrorTextMessage; set => SetProperty(ref _showErrorTextMessage, value); }

        public string ErrorTextMessage { get => _errorTextMessage; set => SetProperty(ref _errorTextMessage, value); }

        public CommandExtended LoadAgainFromServerCommand => _loadAgainFromServerCommand ?? (_loadAgainFromServerCommand = new CommandExtended(LoadScores));

        /// <summary>
        /// The page's script may report from another thread, so the save runs on the main one.
        /// </summary>
        public Command OnSaveScoreCommand => _saveScoreCommand ?? (_saveScoreCommand = new Command<string>(score => Device.BeginInvokeOnMainThread(async () => await SaveScore(score))));

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited; the loading state is reported through IsLoadingScores.
            LoadScores();
        }

        public async Task LoadScores()
        {
            IsLoadingScores = true;
            var (isSuccess, response, _) = await SessionManager.Instance.GetGameLeaderBoardData(AppMobileSettings.UserEmail);
            if (isSuccess && response?.Data != null)
            {
                Items = response.Data.Usuarios;
                // Formatted to five digits, so 420 becomes "00420", and stored back so the next
                // start shows it.
                HighestScore = AppMobileSettings.HighestScore = response.Data.MejorPuntaje.ToString("00000");
            }
            // The message is chosen every time but shown only when the call failed; a success
            // without data shows no error and keeps the old items.
            ErrorTextMessage = App.IsInternetAvailable ? Resources.ErrorOnGetServerData : Resources.NoInternetAvailableString;
            ShowErrorTextMessage = !isSuccess;
            IsLoadingScores = false;
        }

        public async Task SaveScore(string score)
        {
            // The save result isn't checked; the reload shows whatever the server now holds.
            await SessionManager.Instance.SaveGameScore(AppMobileSettings.UserEmail, score);
            await LoadScores();
        }
    }
}
