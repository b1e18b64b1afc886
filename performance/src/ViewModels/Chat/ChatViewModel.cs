/*
 * Drives one group chat. Appearing subscribes to the channel's live messages and marks the channel
 * active, and disappearing undoes both with the same listener token. Incoming messages are added
 * on the main thread and raise NotifyScrollToBottom. LoadGroup fetches the member ids once and
 * fills in a missing group name. Send relies on it to address every member, then pushes a
 * notification to the group's topic. The text, gallery and camera commands all end in Send, and
 * ShareViewModel also calls Send directly on a new instance that never appears.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Interfaces;
using performance.Models;
using performance.Services;
using performance.Views;
using performance.Views.Chat;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace performance.ViewModels.Chat
{
    /// <summary>
    /// A group's chat (ChatPage): the channel's messages in order, sending text and pictures to every member (the
    /// members come from ChatGroups), the members page, and the pictures and wall posts in the messages.
    /// </summary>
    public class ChatViewModel : BaseViewModel
    {
        /// <summary>
        /// Must be set, by the constructor or the property, before the page appears or a message is
        /// sent, because every channel call reads its Id.
        /// </summary>
        UserConversation _conversation;
        ObservableCollection<ChannelMessage> _channelMessageList = new ObservableCollection<ChannelMessage>();
        object _selectedItem;
        string _messageText;
        bool _isMessagesRefreshing;
        /// <summary>
        /// Null until ChatGroups succeeds with a matching group; once it is non-null, LoadGroup
        /// stops asking again.
        /// </summary>
        List<string> _memberIds;
        /// <summary>
        /// Token returned by ListenChannelMessages and handed back to StopListening; each Listen
        /// replaces it.
        /// </summary>
        object _listening;

        CommandExtended _refreshMessagesCommand;
        CommandExtended _groupMembersCommand;
        CommandExtended _pickPictureCommand;
        CommandExtended _takePictureCommand;
        CommandExtended _sendCommand;
        Command<string> _showWallPublicationCommand;
        Command<ChannelMessage> _tapOnImageCommand;

        /// <summary>
        /// Raised with true after every received message, so the page can scroll to the newest one.
        /// </summary>
        public event Action<bool> NotifyScrollToBottom;

        public ChatViewModel()
        {
        }

        public ChatViewModel(UserConversation conversation)
        {
            _conversation = conversation;
        }

        public Page CurrentPage { get; set; }

        public UserConversation Conversation { get => _conversation; set => SetProperty(ref _conversation, value); }
        public ObservableCollection<ChannelMessage> ChannelMessageList { get => _channelMessageList; set => SetProperty(ref _channelMessageList, value); }
        public object SelectedItem { get => _selectedItem; set => SetProperty(ref _selectedItem, value); }
        public string MessageText { get => _messageText; set => SetProperty(ref _messageText, value); }
        public bool IsMessagesRefreshing { get => _isMessagesRefreshing; set => SetProperty(ref _isMessagesRefreshing, value); }
        public bool ShowBackButton => true;

        public CommandExtended RefreshMessagesCommand => _refreshMessagesCommand ?? (_refreshMessagesCommand = new CommandExtended(ExecuteRefreshMessagesCommand));
        public CommandExtended OnGroupMembers => _groupMembersCommand ?? (_groupMembersCommand = new CommandExtended(ExecuteGroupMembersCommand));
        public CommandExtended OnPickPictureCommand => _pickPictureCommand ?? (_pickPictureCommand = new CommandExtended(ExecutePickPictureCommand));
        public CommandExtended OnTakePictureCommand => _takePictureCommand ?? (_takePictureCommand = new CommandExtended(ExecuteTakePictureCommand));
        public CommandExtended OnSendChannelMessage => _sendCommand ?? (_sendCommand = new CommandExtended(ExecuteSendCommand));
        public Command<string> ShowWallPublicationCommand => _showWallPublicationCommand ?? (_showWallPublicationCommand = new Command<string>(async id => await ShowWallPublication(id)));
        public Command<ChannelMessage> OnTapOnImageCommand => _tapOnImageCommand ?? (_tapOnImageCommand = new Command<ChannelMessage>(async m => await ShowPicture(m?.Imagefile)));

        static IChatService Chat => DependencyService.Get<IChatService>();

        /// <summary>
        /// Listens to the channel and marks it open for the user, so nothing counts as unread while it shows.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            // Listening starts before LoadGroup is awaited, so messages appear without waiting for
            // the member list.
            Listen();
            await Chat.SetChannelActive(Conversation.Id, AppMobileSettings.UserID, true);
            await LoadGroup();
        }

        public override async void OnDisappearing()
        {
            base.OnDisappearing();
            Chat.StopListening(_listening);
            await Chat.SetChannelActive(Conversation.Id, AppMobileSettings.UserID, false);
        }

        void Listen()
        {
            // The list holds only what the current subscription delivers, so it starts empty for
            // each new one, whether on appearing again or on refresh.
            ChannelMessageList.Clear();
            // The callback is moved onto the main thread because the collection is bound to the
            // page's list.
            _listening = Chat.ListenChannelMessages(Conversation.Id, m => Device.BeginInvokeOnMainThread(() =>
            {
                ChannelMessageList.Add(m);
                NotifyScrollToBottom?.Invoke(true);
            }));
        }

        /// <summary>
        /// The group's name (a push brings only its id) and its members, from ChatGroups.
        /// </summary>
        async Task LoadGroup()
        {
            // Once the members are known the group isn't fetched again; a failed or unmatched
            // fetch leaves the field null, so the next call retries.
            if (_memberIds != null)
                return;
            var (isSuccess, response, _) = await SessionManager.Instance.ChatGroups();
            // Group ids are compared as strings because the conversation keeps its id as text.
            var group = response?.Data?.GroupsChat?.FirstOrDefault(g => g.Id.ToString() == Conversation.Id);
            if (!isSuccess || group == null)
                return;
            _memberIds = group.Usuarios?.Select(u => u.Id).ToList() ?? new List<string>();
            // The whole Conversation is replaced, not just its name, so the property setter
            // reports the new value to the page; a name that is already set is kept.
            if (string.IsNullOrEmpty(Conversation.Nombre))
                Conversation = new UserConversation { Id = Conversation.Id, Nombre = group.Nombre, IsChannel = true };
        }

        /// <summary>
        /// Sends a message of the type (ChatMessage.TextType, ImageType or WallPublishType) to the group, then the
        /// push (category 70) to the group's topic.
        /// </summary>
        public async Task Send(string type, string message)
        {
            await LoadGroup();
            var sent = new ChannelMessage
            {
                Message = message, MessageType = type, DateTimeStr = ChatMessage.Now(), Status = "enviado",
                SenderUserId = AppMobileSettings.UserID, SenderUserName = AppMobileSettings.UserName, SenderUserImage = AppMobileSettings.UserPictureUrl
            };
            // One summary serves both as the channel's last message and as the push text, so the
            // two always read the same.
            string summary = ChatMessage.Summary(type, message);
            var channel = new ChannelConversation
            {
                Id = Conversation.Id, Name = Conversation.Nombre, LastMessage = summary, MessageType = type, SenderId = sent.SenderUserId,
                SenderName = sent.SenderUserName, SenderImage = sent.SenderUserImage, Timestamp = sent.DateTimeStr
            };
            // Without a member list, because the group was not found, the message is still passed
            // on with no member ids.
            await Chat.SendChannelMessage(channel, sent, _memberIds ?? new List<string>());
            // The topic is "topic_" followed by the channel id, so channel 12 is pushed to
            // "topic_12".
            await PushNotificationService.SendChannelNotificationToChannelAsync(AppMobileSettings.UserName, summary, sent.Id, AppMobileSettings.UserID, Conversation.Id, "topic_" + Conversation.Id);
        }

        async Task ExecuteSendCommand()
        {
            if (string.IsNullOrWhiteSpace(MessageText))
                return;
            string text = MessageText;
            // The box is cleared before the send is awaited, so it empties at once, and a repeated
            // tap in the meantime finds blank text and does nothing.
            MessageText = string.Empty;
            await Send(ChatMessage.TextType, text);
        }

        async Task ExecutePickPictureCommand()
        {
            await SendPicture(await CrossMedia.Current.PickPhotoAsync());
        }

        async Task ExecuteTakePictureCommand()
        {
            await SendPicture(await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()));
        }

        /// <summary>
        /// The picture itself travels in the message, so every member can open it.
        /// </summary>
        async Task SendPicture(MediaFile file)
        {
            // A null file, as from a cancelled pick or capture, sends nothing; otherwise the whole
            // file is read into memory and sent as Base64 text.
            if (file != null)
                await Send(ChatMessage.ImageType, Convert.ToBase64String(File.ReadAllBytes(file.Path)));
        }

        async Task ExecuteRefreshMessagesCommand()
        {
            // The old subscription is stopped before a new one starts, otherwise both would add
            // each message.
            Chat.StopListening(_listening);
            Listen();
            // The spinner is turned off right away, and messages keep arriving through the new
            // listener afterwards.
            IsMessagesRefreshing = false;
        }

        async Task ExecuteGroupMembersCommand()
        {
            await NavigationPageHelper.Instance.PushModalAsync(new ConversationMembersPage(Conversation), true);
        }

        public static async Task ShowWallPublication(string id)
        {
            // An id that yields no wall data opens nothing.
            var data = await Helper.GetWallDataFromId(id);
            if (data != null)
                await NavigationPageHelper.Instance.GoToWallDetailPage(data, false);
        }

        public static async Task ShowPicture(string imagefile)
        {
            // A message without an image file, or a null message from the tap command, opens
            // nothing.
            if (!string.IsNullOrEmpty(imagefile))
                await NavigationPageHelper.Instance.PushModalAsync(new ImageViewPage(imagefile), true);
        }
    }
}
