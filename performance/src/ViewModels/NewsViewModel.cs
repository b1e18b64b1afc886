/*
 * Fetches the news when created and on refresh, sorted by Orden ascending, and opens a detail page
 * for the selected item. The outcome of a load decides which of three states shows: the list, an
 * error message or an empty notice.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.Views;

namespace performance.ViewModels
{
    /// <summary>
    /// The news list in its order; pull or "Cargar de nuevo" reloads it, a selected item opens.
    /// </summary>
    public class NewsViewModel : BaseViewModel
    {
        /// <summary>
        /// Never null: it starts empty, and a successful load with no data sets an empty list, so
        /// IsEmptyList can read Count.
        /// </summary>
        List<Noticia> _list = new List<Noticia>();
        Noticia _selectedItem;
        bool _isRefreshing;
        bool _isLoading;
        bool _showingErrorTextMessage;
        string _errorTextMessage;
        CommandExtended _refreshCommand;

        public NewsViewModel()
        {
            // Set before the load starts, so the empty notice doesn't show while waiting.
            IsLoading = true;
            LoadData();
        }

        public bool IsNotGuest => !AppMobileSettings.IsLogInGuest;

        public List<Noticia> List { get => _list; set => SetProperty(ref _list, value); }

        public bool IsRefreshing { get => _isRefreshing; set => SetProperty(ref _isRefreshing, value); }

        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        public string ErrorTextMessage { get => _errorTextMessage; set => SetProperty(ref _errorTextMessage, value); }

        public bool ShowingErrorTextMessage { get => _showingErrorTextMessage; set => SetProperty(ref _showingErrorTextMessage, value); }

        public bool ShowingList => !ShowingErrorTextMessage;

        public bool IsEmptyList => !IsLoading && !ShowingErrorTextMessage && List.Count == 0;

        /// <summary>
        /// The list has no tap handler, so the selection is cleared here for the same item to open again.
        /// </summary>
        public Noticia SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Setting null back through the property passes SetProperty but is skipped by the
                // null check.
                if (SetProperty(ref _selectedItem, value) && value != null)
                {
                    // The push isn't awaited, so the selection is cleared straight away.
                    NavigationPageHelper.Instance.PushAsync(new NewsDetailsPage(value), true);
                    SelectedItem = null;
                }
            }
        }

        public CommandExtended RefreshCommand => _refreshCommand ?? (_refreshCommand = new CommandExtended(LoadData));

        public async Task LoadData()
        {
            var (isSuccess, response, _) = await SessionManager.Instance.GetNewsList();
            // On failure the previous list stays, hidden behind the error message.
            if (isSuccess)
                List = response?.Data?.Noticias?.OrderBy(n => n.Orden).ToList() ?? new List<Noticia>();
            ErrorTextMessage = App.IsInternetAvailable ? Resources.ErrorOnGetServerData : Resources.NoInternetAvailableString;
            ShowingErrorTextMessage = !isSuccess;
            IsRefreshing = false;
            IsLoading = false;
            // ShowingList and IsEmptyList are computed, so they are notified by hand after the
            // flags they read have changed.
            OnPropertyChanged(nameof(ShowingList));
            OnPropertyChanged(nameof(IsEmptyList));
        }
    }
}
