/*
 * Loads the people the user can chat with once, then filters them by name on every search, cancel
 * or refresh. Choosing a person closes the modal page, and only then passes the person to the
 * callback given at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// Picks the person to start a one-to-one chat with, from UserListChat, searched by name. The page is modal: a
    /// pick closes it and hands the person to the caller.
    /// </summary>
    public class NewChatConversartionViewModel : BaseViewModel
    {
        readonly Action<ChatUserData> _callBackUser;
        /// <summary>
        /// All people from the last load; it is null until the first load, which is what
        /// OnAppearing checks.
        /// </summary>
        List<ChatUserData> _users;
        ObservableCollection<ChatUserData> _list;
        object _selectedItem;
        string _searchText;
        bool _isRefreshing;
        bool _isLoading;

        CommandExtended _searchCommand;
        CommandExtended _cancelSearchCommand;
        CommandExtended _refreshCommand;

        public NewChatConversartionViewModel(Action<ChatUserData> callBackUser)
        {
            _callBackUser = callBackUser;
        }

        public ObservableCollection<ChatUserData> List { get => _list; set => SetProperty(ref _list, value); }
        /// <summary>
        /// ShowCancel depends on the text, so each change of the text notifies it too.
        /// </summary>
        public string SearchText { get => _searchText; set => SetProperty(ref _searchText, value, onChanged: () => OnPropertyChanged(nameof(ShowCancel))); }
        public bool ShowCancel => !string.IsNullOrEmpty(SearchText);
        public bool IsRefreshing { get => _isRefreshing; set => SetProperty(ref _isRefreshing, value); }
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(ref _selectedItem, value) && value is ChatUserData user)
                {
                    // The modal is closed before the callback runs, so the caller acts with the
                    // picker already gone; the selection is never reset because the page closes.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await NavigationPageHelper.Instance.PopModalAsync();
                        _callBackUser?.Invoke(user);
                    });
                }
            }
        }

        public CommandExtended OnSearchCommand => _searchCommand ?? (_searchCommand = new CommandExtended(ExecuteSearchCommand));
        public CommandExtended OnCancelSearchCommand => _cancelSearchCommand ?? (_cancelSearchCommand = new CommandExtended(ExecuteCancelSearchCommand));
        public CommandExtended RefreshCommand => _refreshCommand ?? (_refreshCommand = new CommandExtended(ExecuteRefreshCommand));

        public override async void OnAppearing()
        {
            base.OnAppearing();
            if (_users != null)
                return;
            IsLoading = true;
            await LoadUsers();
            IsLoading = false;
        }

        async Task LoadUsers()
        {
            var (_, response, _) = await SessionManager.Instance.UserListChat(AppMobileSettings.UserEmail);
            // A failed call gives an empty list rather than null, so the first load isn't repeated
            // on the next appearance.
            _users = response?.Data?.ListChat ?? new List<ChatUserData>();
            await ExecuteSearchCommand();
        }

        /// <summary>
        /// The people whose name holds the search text, all of them without one.
        /// </summary>
        async Task ExecuteSearchCommand()
        {
            // Trimmed, so spaces alone count as no search.
            string text = SearchText?.Trim();
            // Matches any part of the name, ignoring case, so "an" finds "Ana" and "Juan"; a
            // person with no Nombre shows only when there is no search text.
            List = new ObservableCollection<ChatUserData>(_users?.Where(u => string.IsNullOrEmpty(text) || (u.Nombre ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                ?? Enumerable.Empty<ChatUserData>());
        }

        async Task ExecuteCancelSearchCommand()
        {
            // Clearing the text alone doesn't filter again, so the search is run again to show
            // everyone.
            SearchText = string.Empty;
            await ExecuteSearchCommand();
        }

        async Task ExecuteRefreshCommand()
        {
            // The current search text is applied again to the reloaded people, because LoadUsers
            // ends by running the search.
            await LoadUsers();
            IsRefreshing = false;
        }
    }
}
