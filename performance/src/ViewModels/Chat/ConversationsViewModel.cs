using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Interfaces;
using performance.Models;
using performance.Services;
using performance.Views.Chat;
using Xamarin.Forms;

namespace performance.ViewModels.Chat
{
    /// <summary>
    /// The user's conversations, newest first: the one-to-one chats stored for the user and the user's groups
    /// (UserChatGroups) with their channels, each with its last message and unread count.
    /// </summary>
    public class ConversationsViewModel : BaseViewModel
    {
        readonly List<object> _listening = new List<object>();
        ObservableCollection<UserConversation> _list = new ObservableCollection<UserConversation>();
        object _selectedItem;
        bool _isLoading;
        CommandExtended _newChatCommand;

        public ObservableCollection<UserConversation> List { get => _list; set => SetProperty(ref _list, value); }
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
        public bool ShowBackButton => true;

        /// <summary>
        /// Opens the chat tapped: a group's in ChatPage, a one-to-one in Chat11Page.
        /// </summary>
        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(ref _selectedItem, value) && value is UserConversation conversation)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        SelectedItem = null;
                        await NavigationPageHelper.Instance.PushAsync(conversation.IsChannel ? (Page)new ChatPage(conversation) : new Chat11Page(conversation), true);
                    });
                }
            }
        }

        public CommandExtended OnNewChatCommand => _newChatCommand ?? (_newChatCommand = new CommandExtended(ExecuteNewChatCommand));

        static IChatService Chat => DependencyService.Get<IChatService>();

        public override async void OnAppearing()
        {
            base.OnAppearing();
            List.Clear();
            _listening.Add(Chat.ListenConversations(AppMobileSettings.UserID, c => Device.BeginInvokeOnMainThread(() => Show(c))));
            IsLoading = true;
            var (_, response, _) = await SessionManager.Instance.UserChatGroups(AppMobileSettings.UserEmail);
            foreach (var group in response?.Data?.GruposChat ?? new List<GroupData>())
            {
                Show(new UserConversation { Id = group.Id.ToString(), Nombre = group.Nombre, IsChannel = true });
                _listening.Add(Chat.ListenChannel(group.Id.ToString(), c => Device.BeginInvokeOnMainThread(() =>
                {
                    if (c == null)
                        return;
                    c.Nombre = c.Nombre ?? group.Nombre;
                    c.IsChannel = true;
                    Show(c);
                })));
            }
            IsLoading = false;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            _listening.ForEach(Chat.StopListening);
            _listening.Clear();
        }

        /// <summary>
        /// Puts the conversation in its place, newest first; a one-to-one chat shows once something was said in it.
        /// </summary>
        void Show(UserConversation conversation)
        {
            if (!conversation.IsChannel && string.IsNullOrEmpty(conversation.LastMessage))
                return;
            var old = List.FirstOrDefault(c => c.Id == conversation.Id);
            if (old != null)
                List.Remove(old);
            int index = List.TakeWhile(c => string.CompareOrdinal(c.Timestamp ?? "", conversation.Timestamp ?? "") >= 0).Count();
            List.Insert(index, conversation);
        }

        /// <summary>
        /// Picks someone from the user list, then opens the chat with that person.
        /// </summary>
        async Task ExecuteNewChatCommand()
        {
            await NavigationPageHelper.Instance.PushModalAsync(new NewChatConversartionPage(async user =>
                await NavigationPageHelper.Instance.PushAsync(new Chat11Page(Chat11ViewModel.WithUser(user)), true)), true);
        }
    }
}
