/*
 * The view model for a one-to-one chat. The conversation id is built from the two user ids in
 * ordinal order, so both people compute the same id. OnAppearing fills in a missing name from the
 * stored conversation, starts a message listener through IChatService, and marks the conversation
 * active. OnDisappearing stops the listener and marks it inactive. Incoming messages are handed to
 * the main thread, filed into per-day groups, and followed by NotifyScrollToBottom. Sending stores
 * the message through the service first and then pushes a notification to the other person's
 * topic.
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
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace performance.ViewModels.Chat
{
    /// <summary>
    /// A one-to-one chat (Chat11Page): the messages grouped by day, sending text and pictures, and the pictures and
    /// wall posts in the messages. Both people share one conversation id, made from their two user ids.
    /// </summary>
    public class Chat11ViewModel : BaseViewModel
    {
        UserConversation _conversation;
        ObservableCollection<ChatMessageList> _channelMessageList = new ObservableCollection<ChatMessageList>();
        object _selectedItem;
        string _messageText;
        bool _isMessagesRefreshing;
        /// <summary>
        /// This is the handle returned by ListenChatMessages, kept only so it can be passed back to
        /// StopListening.
        /// </summary>
        object _listening;

        CommandExtended _refreshMessagesCommand;
        CommandExtended _pickPictureCommand;
        CommandExtended _takePictureCommand;
        CommandExtended _sendCommand;
        Command<string> _showWallPublicationCommand;
        Command<ChatMessage> _tapOnImageCommand;

        public event Action<bool> NotifyScrollToBottom;

        /// <summary>
        /// UserId is the other person; Id, when not given, is made from both ids.
        /// </summary>
        public Chat11ViewModel(UserConversation userConversation)
        {
            _conversation = userConversation;
            // An id that is already set is kept. The passed UserConversation object itself is
            // modified.
            _conversation.Id = _conversation.Id ?? ConversationIdFor(AppMobileSettings.UserID, _conversation.UserId);
        }

        public Chat11ViewModel(string userid) : this(new UserConversation { UserId = userid })
        {
        }

        public static string ConversationIdFor(string userId, string otherUserId) =>
            string.CompareOrdinal(userId, otherUserId) <= 0 ? userId + "_" + otherUserId : otherUserId + "_" + userId;

        /// <summary>
        /// A conversation with someone from the chat user list (UserListChat).
        /// </summary>
        public static UserConversation WithUser(ChatUserData user) => new UserConversation
        {
            UserId = user.Id.ToString(), UserName = user.Nombre, Nombre = user.Nombre, UserImage = user.Imagen, UserEmail = user.Correo
        };

        public UserConversation Conversation { get => _conversation; set => SetProperty(ref _conversation, value); }
        public ObservableCollection<ChatMessageList> ChannelMessageList { get => _channelMessageList; set => SetProperty(ref _channelMessageList, value); }
        public object SelectedItem { get => _selectedItem; set => SetProperty(ref _selectedItem, value); }
        public string MessageText { get => _messageText; set => SetProperty(ref _messageText, value); }
        public bool IsMessagesRefreshing { get => _isMessagesRefreshing; set => SetProperty(ref _isMessagesRefreshing, value); }
        /// <summary>
        /// The back button always shows.
        /// </summary>
        public bool ShowBackButton => true;

        public CommandExtended RefreshMessagesCommand => _refreshMessagesCommand ?? (_refreshMessagesCommand = new CommandExtended(ExecuteRefreshMessagesCommand));
        public CommandExtended OnPickPictureCommand => _pickPictureCommand ?? (_pickPictureCommand = new CommandExtended(ExecutePickPictureCommand));
        public CommandExtended OnTakePictureCommand => _takePictureCommand ?? (_takePictureCommand = new CommandExtended(ExecuteTakePictureCommand));
        public CommandExtended OnSendChannelMessage => _sendCommand ?? (_sendCommand = new CommandExtended(ExecuteSendCommand));
        public Command<string> ShowWallPublicationCommand => _showWallPublicationCommand ?? (_showWallPublicationCommand = new Command<string>(async id => await ChatViewModel.ShowWallPublication(id)));
        /// <summary>
        /// A null message passes a null file to ShowPicture.
        /// </summary>
        public Command<ChatMessage> OnTapOnImageCommand => _tapOnImageCommand ?? (_tapOnImageCommand = new Command<ChatMessage>(async m => await ChatViewModel.ShowPicture(m?.Imagefile)));

        /// <summary>
        /// The service is resolved from DependencyService on every access.
        /// </summary>
        static IChatService Chat => DependencyService.Get<IChatService>();

        /// <summary>
        /// Opened with only the other person's id (a push), the name and picture come from the user's stored record.
        /// The conversation is marked open, so nothing counts as unread while it shows.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            // The stored record is fetched only when Nombre is empty. If the lookup returns null,
            // the current conversation is kept.
            if (string.IsNullOrEmpty(Conversation.Nombre))
                Conversation = await Chat.GetConversation(AppMobileSettings.UserID, Conversation.Id) ?? Conversation;
            // The listener starts after the name is loaded, because Add copies Conversation's name
            // and picture onto incoming messages.
            Listen();
            await Chat.SetConversationActive(AppMobileSettings.UserID, Conversation.Id, true);
        }

        public override async void OnDisappearing()
        {
            base.OnDisappearing();
            // The listener is stopped before the conversation is marked inactive.
            Chat.StopListening(_listening);
            await Chat.SetConversationActive(AppMobileSettings.UserID, Conversation.Id, false);
        }

        void Listen()
        {
            // The list is cleared so that a new listener, for example after a refresh, fills an
            // empty list and does not add to the old groups.
            ChannelMessageList.Clear();
            // The callback may arrive off the UI thread. The collection drives the bound list, so
            // it is changed only on the main thread.
            _listening = Chat.ListenChatMessages(Conversation.Id, m => Device.BeginInvokeOnMainThread(() => Add(m)));
        }

        /// <summary>
        /// Adds the message to its day's group, opening a group for a new day.
        /// </summary>
        void Add(ChatMessage message)
        {
            // Messages from the other person get the conversation's name and picture. The user's
            // own messages are left as they are.
            if (message.SenderUser == Conversation.UserId)
            {
                message.UserName = Conversation.UserName ?? Conversation.Nombre;
                message.UserImage = Conversation.UserImage;
            }
            var day = message.DateTime.Date;
            // Groups are matched by calendar date, searching from the end. A new group is always
            // appended last, so the groups keep arrival order and are never re-sorted.
            var group = ChannelMessageList.LastOrDefault(g => g.DateTime == day);
            if (group == null)
                ChannelMessageList.Add(new ChatMessageList(new List<ChatMessage> { message }) { DateTime = day, Heading = Heading(day) });
            else
                group.Add(message);
            NotifyScrollToBottom?.Invoke(true);
        }

        static string Heading(DateTime day) =>
            day == DateTime.Today ? "Hoy" : day == DateTime.Today.AddDays(-1) ? "Ayer" : day.ToString("dd/MM/yyyy");

        /// <summary>
        /// Sends a message of the type (ChatMessage.TextType, ImageType or WallPublishType), then the push
        /// (category 60) to the other person's topic.
        /// </summary>
        public async Task Send(string type, string message)
        {
            var sent = new ChatMessage { Message = message, MessageType = type, DateTimeStr = ChatMessage.Now(), Status = "enviado", SenderUser = AppMobileSettings.UserID };
            var from = new ChatUser { Id = AppMobileSettings.UserID, Name = AppMobileSettings.UserName, ImageUrl = AppMobileSettings.UserPictureUrl };
            // The recipient's name prefers UserName and falls back to Nombre, the same rule Add
            // uses.
            var to = new ChatUser { Id = Conversation.UserId, Name = Conversation.UserName ?? Conversation.Nombre, ImageUrl = Conversation.UserImage };
            await Chat.SendChatMessage(Conversation.Id, sent, from, to);
            // The push is sent only after SendChatMessage completes. If that call throws, no push
            // goes out, and the command's catch logs the error. The topic is "topic_user_"
            // followed by the other person's id.
            await PushNotificationService.SendChatNotificationToChannelAsync(AppMobileSettings.UserName, ChatMessage.Summary(type, message), sent.Id, AppMobileSettings.UserID, "topic_user_" + Conversation.UserId);
        }

        async Task ExecuteSendCommand()
        {
            // Empty or whitespace-only text sends nothing.
            if (string.IsNullOrWhiteSpace(MessageText))
                return;
            string text = MessageText;
            // The box is cleared before sending so it empties at once. The text survives in the
            // local variable.
            MessageText = string.Empty;
            await Send(ChatMessage.TextType, text);
        }

        async Task ExecutePickPictureCommand()
        {
            // PickPhotoAsync returns null when the user cancels, and SendPicture skips null.
            await SendPicture(await CrossMedia.Current.PickPhotoAsync());
        }

        async Task ExecuteTakePictureCommand()
        {
            await SendPicture(await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()));
        }

        async Task SendPicture(MediaFile file)
        {
            if (file != null)
                await Send(ChatMessage.ImageType, Convert.ToBase64String(File.ReadAllBytes(file.Path)));
        }

        async Task ExecuteRefreshMessagesCommand()
        {
            // The old listener is stopped first so that only one listener feeds the list.
            Chat.StopListening(_listening);
            Listen();
            // The flag is cleared right away, which ends the refresh spinner without waiting for
            // messages to arrive.
            IsMessagesRefreshing = false;
        }
    }
}
