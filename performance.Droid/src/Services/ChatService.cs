/*
 * Keeps one-to-one conversations and group channels in the Firebase realtime database and watches
 * them for changes. Each Listen method attaches a value or child listener to a path and returns an
 * opaque Handle, and StopListening uses that handle to detach the same listener instance from the
 * same reference. Sending first writes the message under a pushed key, then merges the
 * conversation or channel summary, then updates each participant's read state. That last step
 * reads the current state before writing it, so a participant with the conversation open stays at
 * zero unread while every other participant gets one more.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.Database;
using performance.Droid.Helper;
using performance.Interfaces;
using performance.Models;

[assembly: Xamarin.Forms.Dependency(typeof(performance.Droid.Services.ChatService))]

namespace performance.Droid.Services
{
    /// <summary>
    /// Chat on the realtime database; HelperMap writes the records and reads them back. The paths:
    ///   userConversations/{userId}/{conversationId}   the user's record of a one-to-one conversation
    ///   conversations/{conversationId}                 a one-to-one conversation's summary
    ///   conversationMessages/{conversationId}/{id}     its messages
    ///   channels/{groupId}                             a group's channel, its summary, members/{userId}/{active, unreadmessages}
    ///   channelMessages/{groupId}/{id}                 its messages
    /// </summary>
    public class ChatService : IChatService
    {
        const string UserConversations = "userConversations";
        const string Conversations = "conversations";
        const string ConversationMessages = "conversationMessages";
        const string Channels = "channels";
        const string ChannelMessages = "channelMessages";
        const string Members = "members";
        /// <summary>
        /// ActiveKey and UnreadKey are read and written directly here, beside whatever HelperMap
        /// writes, so they must match the field names in the stored records.
        /// </summary>
        const string ActiveKey = "active";
        const string UnreadKey = "unreadmessages";

        static DatabaseReference Root => FirebaseDatabase.Instance.Reference;

        /// <summary>
        /// Changed children are passed on too, so a record's callback fires again when its last
        /// message or unread count is rewritten. Existing records arrive first as added events.
        /// </summary>
        public object ListenConversations(string userId, Action<UserConversation> changed) =>
            Listen(Root.Child(UserConversations).Child(userId), new ChildListener(s => changed(HelperMap.MapToUserConversationModel(s)), true));

        /// <summary>
        /// The value listener delivers the whole channel node, including its members, each time
        /// anything under it changes.
        /// </summary>
        public object ListenChannel(string channelId, Action<UserConversation> changed) =>
            Listen(Root.Child(Channels).Child(channelId), new ValueListener(s => changed(HelperMap.MapToUserConversationModel(s, true))));

        /// <summary>
        /// Only additions are passed on. Existing messages arrive first as added events, then each
        /// new one, so edits to stored messages are never reported.
        /// </summary>
        public object ListenChatMessages(string conversationId, Action<ChatMessage> added) =>
            Listen(Root.Child(ConversationMessages).Child(conversationId), new ChildListener(s => added(HelperMap.MapToChatMessageModel(s)), false));

        public object ListenChannelMessages(string channelId, Action<ChannelMessage> added) =>
            Listen(Root.Child(ChannelMessages).Child(channelId), new ChildListener(s => added(HelperMap.MapToChannelMessageModel(s)), false));

        /// <summary>
        /// Anything that is not a Handle returned by Listen is ignored. The listener's type chooses
        /// which RemoveEventListener overload is called.
        /// </summary>
        public void StopListening(object handle)
        {
            if (handle is Handle h)
            {
                if (h.Listener is IValueEventListener value)
                    h.Reference.RemoveEventListener(value);
                else
                    h.Reference.RemoveEventListener((IChildEventListener)h.Listener);
            }
        }

        public async Task<UserConversation> GetConversation(string userId, string conversationId) =>
            HelperMap.MapToUserConversationModel(await Read(Root.Child(UserConversations).Child(userId).Child(conversationId)));

        public async Task SendChatMessage(string conversationId, ChatMessage message, ChatUser from, ChatUser to)
        {
            // Push creates a new unique child key locally. Id is set before serializing so the
            // stored message carries its own key.
            var messageRef = Root.Child(ConversationMessages).Child(conversationId).Push();
            message.Id = messageRef.Key;
            await messageRef.SetValue(HelperMap.ChatMessageModelToMap(message));

            string lastMessage = ChatMessage.Summary(message.MessageType, message.Message);
            // UpdateChildren merges only the keys given, so other fields under the conversation
            // node are kept.
            await Root.Child(Conversations).Child(conversationId).UpdateChildren(HelperMap.ChatConversationModelToDictionary(new ChatConversation
            {
                Id = conversationId, LastMessage = lastMessage, MessageType = message.MessageType, Status = message.Status,
                Timestamp = message.DateTimeStr, SenderId = from.Id, SenderName = from.Name, SenderImage = from.ImageUrl
            }));

            // Each user's record describes the other participant, so the sender's record names the
            // recipient and the recipient's names the sender.
            UserConversation Record(ChatUser other, bool active, int unread) => new UserConversation
            {
                Nombre = other.Name, LastMessage = lastMessage, Timestamp = message.DateTimeStr, MessageType = message.MessageType,
                Status = message.Status, UserId = other.Id, UserName = other.Name, UserImage = other.ImageUrl, Active = active, UnreadMessages = unread
            };
            // The sender keeps their own Active flag, and their unread count is reset to 0.
            bool mineOpen = (await GetConversation(from.Id, conversationId))?.Active ?? false;
            await Root.Child(UserConversations).Child(from.Id).Child(conversationId).UpdateChildren(HelperMap.UserConversationModelToDictionary(Record(to, mineOpen, 0)));
            var theirs = await GetConversation(to.Id, conversationId);
            bool open = theirs?.Active ?? false;
            // Example: a recipient who is not active with 2 unread is written 3; an active one is
            // written 0; with no record, theirs is null and the count becomes 1.
            await Root.Child(UserConversations).Child(to.Id).Child(conversationId)
                .UpdateChildren(HelperMap.UserConversationModelToDictionary(Record(from, open, open ? 0 : (theirs?.UnreadMessages ?? 0) + 1)));
        }

        /// <summary>
        /// Only members listed in memberIds are updated. Members stored on the channel but missing
        /// from the list keep their old state.
        /// </summary>
        public async Task SendChannelMessage(ChannelConversation channel, ChannelMessage message, IEnumerable<string> memberIds)
        {
            var messageRef = Root.Child(ChannelMessages).Child(channel.Id).Push();
            message.Id = messageRef.Key;
            await messageRef.SetValue(HelperMap.ChannelMessageModelToMap(message));

            var channelRef = Root.Child(Channels).Child(channel.Id);
            await channelRef.UpdateChildren(HelperMap.FromChannelConvToDictionary(channel));
            // Both updates merge into the same node in sequence, so where the two dictionaries
            // share keys the summary's values win.
            await channelRef.UpdateChildren(HelperMap.FromChannelConvToSummaryDictionary(channel));
            foreach (var memberId in memberIds)
            {
                var memberRef = channelRef.Child(Members).Child(memberId);
                // The sender's unread count is cleared and their active flag is left as it is.
                if (memberId == message.SenderUserId)
                {
                    await memberRef.UpdateChildren(HelperMap.FromKeyValueToDic(UnreadKey, 0));
                    continue;
                }
                var member = await Read(memberRef);
                // A missing flag gives null and counts as not open.
                bool open = member.Child(ActiveKey).GetValue(true)?.ToString() == "true";
                // A missing or unparsable count leaves unread at 0. Example: no active flag and
                // unread "4" writes active false and unread 5.
                int.TryParse(member.Child(UnreadKey).GetValue(true)?.ToString(), out int unread);
                await memberRef.UpdateChildren(HelperMap.FromKeyValueToDic(ActiveKey, open, UnreadKey, open ? 0 : unread + 1));
            }
        }

        public async Task SetConversationActive(string userId, string conversationId, bool active) =>
            await SetActive(Root.Child(UserConversations).Child(userId).Child(conversationId), active);

        public async Task SetChannelActive(string channelId, string userId, bool active) =>
            await SetActive(Root.Child(Channels).Child(channelId).Child(Members).Child(userId), active);

        /// <summary>
        /// Opening also clears the unread count; closing leaves the count untouched.
        /// </summary>
        static Task SetActive(DatabaseReference reference, bool active) =>
            reference.UpdateChildren(active ? HelperMap.FromKeyValueToDic(ActiveKey, true, UnreadKey, 0) : HelperMap.FromKeyValueToDic(ActiveKey, false));

        static Task<DataSnapshot> Read(DatabaseReference reference)
        {
            var read = new TaskCompletionSource<DataSnapshot>();
            // A single-value event fires once. TrySetResult keeps a repeated callback from
            // throwing.
            reference.AddListenerForSingleValueEvent(new ValueListener(s => read.TrySetResult(s)));
            return read.Task;
        }

        static Handle Listen(DatabaseReference reference, Java.Lang.Object listener)
        {
            // Any listener that is not a value listener is cast to a child listener, and that cast
            // throws if it is neither.
            if (listener is IValueEventListener value)
                reference.AddValueEventListener(value);
            else
                reference.AddChildEventListener((IChildEventListener)listener);
            return new Handle { Reference = reference, Listener = listener };
        }

        /// <summary>
        /// Holds the exact reference and listener instance that Listen attached, which removal
        /// needs.
        /// </summary>
        class Handle
        {
            public DatabaseReference Reference;
            public Java.Lang.Object Listener;
        }

        class ValueListener : Java.Lang.Object, IValueEventListener
        {
            readonly Action<DataSnapshot> data;
            public ValueListener(Action<DataSnapshot> data) { this.data = data; }
            public void OnDataChange(DataSnapshot snapshot) => data(snapshot);
            public void OnCancelled(DatabaseError error) { }
        }

        /// <summary>Passes on added children, and changed ones too when asked.</summary>
        class ChildListener : Java.Lang.Object, IChildEventListener
        {
            readonly Action<DataSnapshot> child;
            readonly bool changes;
            public ChildListener(Action<DataSnapshot> child, bool changes) { this.child = child; this.changes = changes; }
            public void OnChildAdded(DataSnapshot snapshot, string previousChildName) => child(snapshot);
            /// <summary>
            /// Changes are forwarded only when the listener was built with changes set to true.
            /// </summary>
            public void OnChildChanged(DataSnapshot snapshot, string previousChildName) { if (changes) child(snapshot); }
            public void OnChildMoved(DataSnapshot snapshot, string previousChildName) { }
            public void OnChildRemoved(DataSnapshot snapshot) { }
            public void OnCancelled(DatabaseError error) { }
        }
    }
}
