/*
 * Backs a leaderboard screen: it fetches the board from SessionManager, ranks users by level,
 * exposes the top three through First, Second and Third and the rest through Items, and reports
 * failures through ErrorTextMessage and ShowErrorTextMessage. Each bindable setter raises a change
 * notification only when the value really changes. Loading starts in the constructor and runs
 * again on each later OnAppearing or when LoadAgainFromServerCommand fires, and a flag keeps two
 * loads from overlapping. For signed-in users, the current user's name and level are copied from
 * AppMobileSettings once, at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;

namespace performance.ViewModels
{
    public class LeaderBoardGuestViewModel : BaseViewModel
    {
        private string _nombreApellidosNivel1;
        private string _nombreApellidosNivel2;
        private string _nombreApellidosNivel3;
        private string _errorTextMessage = string.Empty;
        private bool _showErrorTextMessage;
        /// <summary>
        /// True until the first OnAppearing, so that first call skips the load the constructor has
        /// already started.
        /// </summary>
        private bool _loadingOnInit = true;
        private ObservableCollection<UserData> _items = new ObservableCollection<UserData>();
        /// <summary>
        /// Set while a load runs and for one second after it ends; any LoadingData call in that
        /// window returns without fetching.
        /// </summary>
        private bool _LoadingData;
        private string _nombreApellidosCurrent;
        private int _nivelCurrent;
        private CommandExtended _loadAgainFromServerCommand;

        public LeaderBoardGuestViewModel()
        {
            // Guests keep a null name and level 0, so FirstLetterCurrent stays null for them.
            if (ShowUserInfo)
            {
                NombreApellidosCurrent = AppMobileSettings.UserName;
                NivelCurrent = AppMobileSettings.UserNivel;
            }
            // Not awaited, so the constructor returns while the fetch is still running; results
            // reach the view later through property change notifications.
            LoadingData();
        }

        public string NombreApellidosNivel1
        {
            get => _nombreApellidosNivel1;
            set
            {
                if (_nombreApellidosNivel1 != value)
                {
                    _nombreApellidosNivel1 = value;
                    OnPropertyChanged(nameof(NombreApellidosNivel1));
                }
            }
        }

        public string NombreApellidosNivel2
        {
            get => _nombreApellidosNivel2;
            set
            {
                if (_nombreApellidosNivel2 != value)
                {
                    _nombreApellidosNivel2 = value;
                    OnPropertyChanged(nameof(NombreApellidosNivel2));
                }
            }
        }

        public string NombreApellidosNivel3
        {
            get => _nombreApellidosNivel3;
            set
            {
                if (_nombreApellidosNivel3 != value)
                {
                    _nombreApellidosNivel3 = value;
                    OnPropertyChanged(nameof(NombreApellidosNivel3));
                }
            }
        }

        public bool ShowErrorTextMessage
        {
            get => _showErrorTextMessage;
            set
            {
                if (_showErrorTextMessage != value)
                {
                    _showErrorTextMessage = value;
                    OnPropertyChanged(nameof(ShowErrorTextMessage));
                }
            }
        }

        public string ErrorTextMessage
        {
            get => _errorTextMessage;
            set
            {
                if (_errorTextMessage != value)
                {
                    _errorTextMessage = value;
                    OnPropertyChanged(nameof(ErrorTextMessage));
                }
            }
        }

        private UserData _first;
        public UserData First
        {
            get => _first;
            set
            {
                if (_first != value)
                {
                    _first = value;
                    OnPropertyChanged(nameof(First));
                }
            }
        }

        private UserData _second;
        public UserData Second
        {
            get => _second;
            set
            {
                if (_second != value)
                {
                    _second = value;
                    OnPropertyChanged(nameof(Second));
                }
            }
        }

        private UserData _third;
        public UserData Third
        {
            get => _third;
            set
            {
                if (_third != value)
                {
                    _third = value;
                    OnPropertyChanged(nameof(Third));
                }
            }
        }

        public bool HasProfileImage => Helper.IsUrlValid(AppMobileSettings.UserPictureUrl);

        public string ProfileImage => AppMobileSettings.UserPictureUrl;

        /// <summary>
        /// The signed-in user's own row; a guest has none.
        /// </summary>
        public bool ShowUserInfo => !AppMobileSettings.IsLogInGuest;

        /// <summary>
        /// A zero height collapses the current user's row for guests, while Auto sizes it to its
        /// content.
        /// </summary>
        public Xamarin.Forms.GridLength HeightUser => ShowUserInfo ? Xamarin.Forms.GridLength.Auto : new Xamarin.Forms.GridLength(0);

        /// <summary>
        /// A null name gives null through the null-conditional operators; for "maria" the result is
        /// "M".
        /// </summary>
        public string FirstLetterCurrent => NombreApellidosCurrent?.Substring(0, 1)?.ToUpper();

        public string NombreApellidosCurrent
        {
            get => _nombreApellidosCurrent;
            set
            {
                if (_nombreApellidosCurrent != value)
                {
                    _nombreApellidosCurrent = value;
                    OnPropertyChanged(nameof(NombreApellidosCurrent));
                    // FirstLetterCurrent is computed from this name and has no setter, so its
                    // notification has to be raised here.
                    OnPropertyChanged(nameof(FirstLetterCurrent));
                }
            }
        }

        public int NivelCurrent
        {
            get => _nivelCurrent;
            set
            {
                if (_nivelCurrent != value)
                {
                    _nivelCurrent = value;
                    OnPropertyChanged(nameof(NivelCurrent));
                }
            }
        }

        public ObservableCollection<UserData> Items
        {
            get => _items;
            set
            {
                if (_items != value)
                {
                    _items = value;
                    OnPropertyChanged(nameof(Items));
                }
            }
        }

        /// <summary>
        /// Built lazily on first access and reused after that, so the view always binds to the same
        /// command instance.
        /// </summary>
        public CommandExtended LoadAgainFromServerCommand =>
         _loadAgainFromServerCommand ?? (_loadAgainFromServerCommand = new CommandExtended(ExecuteLoadAgainFromServerCommand));

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Only the first appearance is skipped; every later one reloads from the server.
            if(!_loadingOnInit)
                LoadingData();

            _loadingOnInit = false;
        }

        private async Task LoadingData()
        {
            if (App.IsInternetAvailable)
            {
                // The overlap check sits inside the internet check, so with no connection the
                // error message is shown even while a load is in progress.
                if (_LoadingData)
                    return;

                _LoadingData = true;

                IsBusy = true;

                try
                {
                    var (success, response, _) = await SessionManager.Instance.GetLeaderBoardData();
                    if (success)
                    {
                        ShowErrorTextMessage = false;
                        // Sorts by level, highest first, and the sort is stable, so ties keep the
                        // server's order. For example, levels 5, 9, 7, 3 give 9, 7, 5, 3: First is
                        // 9, Second is 7, Third is 5 and Items holds only 3.
                        var users = response?.Data?.Usuarios?.OrderByDescending(u => u.NivelInt)?.ToList();
                        // If users is null, users?.Count is null and the comparison is false, so
                        // every podium slot becomes null.
                        First = users?.Count > 0 ? users[0] : null;
                        Second = users?.Count > 1 ? users[1] : null;
                        Third = users?.Count > 2 ? users[2] : null;

                        // The podium users are taken out so the list shows only fourth place
                        // onward. If fewer than three users came back, a podium slot is empty and
                        // removing it finds nothing.
                        users?.Remove(First);
                        users?.Remove(Second);
                        users?.Remove(Third);

                        // Items is replaced with a new collection, so the view gets one Items
                        // change instead of one event per element. A null users list makes this
                        // constructor throw, and the catch below then shows the server error.
                        Items = new ObservableCollection<UserData>(users);
                    }
                    else
                    {
                        ErrorTextMessage = Resources.ErrorOnGetServerData;
                        ShowErrorTextMessage = true;
                    }
                }
                catch (Exception)
                {
                    ErrorTextMessage = Resources.ErrorOnGetServerData;
                    ShowErrorTextMessage = true;
                }

                // IsBusy is cleared before the one-second delay, so the busy indicator hides at
                // once while repeated triggers are still ignored until _LoadingData is reset.
                IsBusy = false;
                await Task.Delay(TimeSpan.FromSeconds(1));
                _LoadingData = false;
            }
            else
            {
                // Without a connection, the podium and Items keep whatever the last successful
                // load put there.
                ErrorTextMessage = Resources.NoInternetAvailableString;
                ShowErrorTextMessage = true;
            }
        }

        private async Task ExecuteLoadAgainFromServerCommand()
        {
            await LoadingData();
        }
    }
}
