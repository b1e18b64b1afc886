using System.Threading.Tasks;
using performance.Helpers;
using performance.Views;

namespace performance.ViewModels
{
    /// <summary>
    /// The signed-in home menu. The entries that BaseViewModel opens are bound there; this adds
    /// news, profile, leaderboard, scorecard and the game lobby.
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        bool _isInternetAvailable = App.IsInternetAvailable;
        bool _isGameActive = App.IsGameActive;
        bool _homeReached;

        CommandExtended _openNewsCommand;
        CommandExtended _openProfileCommand;
        CommandExtended _openLeaderBoardCommand;
        CommandExtended _openScoreCardCommand;
        CommandExtended _openGameCommand;

        public bool IsInternetAvailable
        {
            get => _isInternetAvailable;
            set => SetProperty(ref _isInternetAvailable, value);
        }

        /// <summary>
        /// The game entry is shown only while App.IsGameActive (last day of the month).
        /// </summary>
        public bool IsGameActive
        {
            get => _isGameActive;
            set => SetProperty(ref _isGameActive, value);
        }

        public CommandExtended OnOpenNewsCommand => _openNewsCommand ?? (_openNewsCommand = new CommandExtended(ExecuteOpenNewsCommand));
        public CommandExtended OnOpenProfileCommand => _openProfileCommand ?? (_openProfileCommand = new CommandExtended(ExecuteOpenProfileCommand));
        public CommandExtended OnOpenLeaderBoardCommand => _openLeaderBoardCommand ?? (_openLeaderBoardCommand = new CommandExtended(ExecuteOpenLeaderBoardCommand));
        public CommandExtended OnOpenScoreCardCommand => _openScoreCardCommand ?? (_openScoreCardCommand = new CommandExtended(ExecuteOpenScoreCardCommand));
        public CommandExtended OnOpenGameCommand => _openGameCommand ?? (_openGameCommand = new CommandExtended(ExecuteOpenGameCommand));

        /// <summary>
        /// Also run by App.ReloadHomeData. The first time a signed-in user reaches home it replays
        /// a push saved while the app was closed, joins the chat-group topics and checks the store
        /// version.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            IsInternetAvailable = App.IsInternetAvailable;
            IsGameActive = App.IsGameActive;

            if (_homeReached)
                return;

            _homeReached = true;
            App.LoadFromPushNotification();
            App.ReceivePushNotifFromCharGroupList();
            App.GetVersionAsync();
        }

        async Task ExecuteOpenNewsCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new NewsPage(), true);
        }

        async Task ExecuteOpenProfileCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new MePage(), true);
        }

        async Task ExecuteOpenLeaderBoardCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new LeaderBoardPage(), true);
        }

        async Task ExecuteOpenScoreCardCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new ScoreCardPage(), true);
        }

        async Task ExecuteOpenGameCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new Views.Game.GameMainPage(), true);
        }
    }
}
