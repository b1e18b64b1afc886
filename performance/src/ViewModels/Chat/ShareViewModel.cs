/*
 * Builds one list of the user's chat groups followed by the people they can chat with, lets the
 * user toggle rows, and shows the chosen names in ShareWith. Publishing sends the post's id as a
 * wall-publish message to each chosen row in turn. A group goes through a new ChatViewModel and a
 * person through a Chat11ViewModel, and then the page goes back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using Xamarin.Forms;

namespace performance.ViewModels.Chat
{
    /// <summary>
    /// Shares a wall post into chats: the user's groups (UserChatGroups) and the people to chat with (UserListChat);
    /// each one selected gets a "WallPublish" message carrying the post's id.
    /// </summary>
    public class ShareViewModel : BaseViewModel
    {
        readonly WallData _publication;
        /// <summary>
        /// Kept so that publishing can find the full person data again from a row's Id, which is
        /// the person's Correo.
        /// </summary>
        List<ChatUserData> _users = new List<ChatUserData>();
        ObservableCollection<ShareItem> _list;
        object _selectedItem;
        string _shareWith;
        bool _isLoading;
        CommandExtended _publishCommand;

        public ShareViewModel(WallData pub)
        {
            _publication = pub;
        }

        public ObservableCollection<ShareItem> List { get => _list; set => SetProperty(ref _list, value); }
        public string ShareWith { get => _shareWith; set => SetProperty(ref _shareWith, value); }
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        /// <summary>
        /// Tapping a row selects or unselects it; the selection is then cleared so the row can be tapped again.
        /// </summary>
        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(ref _selectedItem, value) && value is ShareItem item)
                {
                    item.IsSelected = !item.IsSelected;
                    // Rebuilt from all selected rows in list order; for example, a group "Ventas"
                    // and a person "Ana" give "Ventas, Ana".
                    ShareWith = string.Join(", ", List.Where(i => i.IsSelected).Select(i => i.Name));
                    // Deferred so the list finishes its own selection first; the null assignment
                    // passes SetProperty but isn't a ShareItem, so nothing toggles.
                    Device.BeginInvokeOnMainThread(() => SelectedItem = null);
                }
            }
        }

        public CommandExtended OnPublishCommand => _publishCommand ?? (_publishCommand = new CommandExtended(ExecutePublishCommand));

        public override async void OnAppearing()
        {
            base.OnAppearing();
            // The lists load only on the first appearance, so later appearances keep the user's
            // selection.
            if (List != null)
                return;
            IsLoading = true;
            var (_, groups, _) = await SessionManager.Instance.UserChatGroups(AppMobileSettings.UserEmail);
            var (_, users, _) = await SessionManager.Instance.UserListChat(AppMobileSettings.UserEmail);
            // A failure of either call isn't reported; a missing result just contributes no rows.
            _users = users?.Data?.ListChat ?? new List<ChatUserData>();
            var items = (groups?.Data?.GruposChat ?? new List<GroupData>()).Select(g => new ShareItem { Id = g.Id.ToString(), Name = g.Nombre, IsGroup = true })
                .Concat(_users.Select(u => new ShareItem { Id = u.Correo, Name = u.Nombre, Image = u.Imagen }));
            List = new ObservableCollection<ShareItem>(items);
            IsLoading = false;
        }

        async Task ExecutePublishCommand()
        {
            var selected = List?.Where(i => i.IsSelected).ToList();
            // With nothing selected the command does nothing and the page stays open.
            if (selected == null || selected.Count == 0)
                return;
            IsLoading = true;
            // Sends run one after another, and the page is popped only after the last one.
            foreach (var item in selected)
            {
                if (item.IsGroup)
                    await new ChatViewModel(new UserConversation { Id = item.Id, Nombre = item.Name, IsChannel = true }).Send(ChatMessage.WallPublishType, _publication.Id);
                else
                    await new Chat11ViewModel(Chat11ViewModel.WithUser(_users.First(u => u.Correo == item.Id))).Send(ChatMessage.WallPublishType, _publication.Id);
            }
            IsLoading = false;
            await NavigationPageHelper.Instance.PopAsync();
        }
    }
}
