/*
 * Loads and shows the members of one chat conversation. Each time the page appears, it looks up
 * the group named after the conversation through the session manager and fills the bound
 * collection with the first matching group's users. It then sets a participant-count label, and a
 * loading flag brackets the whole lookup.
 */
using performance.Models;
using performance.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace performance.ViewModels.Chat
{
    public class ConversationMembersViewModel : BaseViewModel
    {
        UserConversation _userConversation;
        ObservableCollection<GroupUserData> _list;
        bool _loading;
        string _participantes = "Participentes";
        public ConversationMembersViewModel(UserConversation userConversation)
        {
            _userConversation = userConversation;
        }
        #region OverridesMethod
        /// <summary>
        /// Every appearance reloads the list.
        /// </summary>
        public async override void OnAppearing()
        {
            base.OnAppearing();
            await LoadDataAsync();
        }
        #endregion
        #region BindingProperties
        public bool ShowBackButton => true;
        public object SelectedItem { get; set; }
        public string Participantes 
        {   
            get => _participantes;
            set
            {
                if (_participantes != value)
                {
                    _participantes = value;
                    OnPropertyChanged(nameof(Participantes));
                }
            }
        }
        public bool IsLoading
        {
            get => _loading;
            set
            {
                if (_loading != value)
                {
                    _loading = value;
                    OnPropertyChanged(nameof(IsLoading));
                }
            }
        }
        public ObservableCollection<GroupUserData> List
        {
            get => _list;
            set
            {
                _list = value;
                OnPropertyChanged(nameof(List));
            }
        }
        #endregion
        #region Methods
        async System.Threading.Tasks.Task LoadDataAsync()
        {
            Participantes = "Participantes";
            IsLoading = true;
            try
            {
                // Clearing and then nulling raises a change notice, so the view shows no members
                // while the request runs.
                List?.Clear();
                List = null;
                var response = await SessionManager.Instance.ChatGroupByName(_userConversation.Nombre);
                // The list is filled only for a successful call with status 200 and at least one
                // group. Any other reply leaves List null.
                if (response.Item1 && response.Item2 != null && response.Item2.Status == 200 && response.Item2.Data != null && response.Item2.Data.GroupsChat != null && response.Item2.Data.GroupsChat.Count > 0)
                {
                    // If the first group's user list is null, the collection constructor throws.
                    // The catch below then leaves List null.
                    List = new ObservableCollection<GroupUserData>(response.Item2.Data.GroupsChat.FirstOrDefault()?.Usuarios);
                }
            }
            catch(Exception) { }
            // Three users give "3 Participantes". A null or empty list gives "Sin Participante".
            if (List?.Count > 1)
                Participantes = $"{List.Count} Participantes";
            else if (List?.Count == 1)
                Participantes = $"1 Participante";
            else
                Participantes = $"Sin Participante";
            // This runs even after a swallowed exception, so the loading flag is always reset.
            IsLoading = false;
        }
        #endregion
    }
}
