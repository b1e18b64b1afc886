using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using performance.Models;

namespace performance.Interfaces
{
    /// <summary>
    /// Chat through the phone's realtime database (DependencyService; Android's ChatService). Each Listen call
    /// answers at once with what is there, then with each change, on the thread that made it; its result is the
    /// handle StopListening takes.
    /// </summary>
    public interface IChatService
    {
        /// <summary>The user's one-to-one conversations, each one as it is added or changes.</summary>
        object ListenConversations(string userId, Action<UserConversation> changed);

        /// <summary>A group's channel: its last message and the user's unread count; null while nothing is stored.</summary>
        object ListenChannel(string channelId, Action<UserConversation> changed);

        /// <summary>The messages of a one-to-one conversation, oldest first, then each new one.</summary>
        object ListenChatMessages(string conversationId, Action<ChatMessage> added);

        /// <summary>The messages of a group's channel, oldest first, then each new one.</summary>
        object ListenChannelMessages(string channelId, Action<ChannelMessage> added);

        void StopListening(object handle);

        /// <summary>The user's record of a one-to-one conversation; null when there is none.</summary>
        Task<UserConversation> GetConversation(string userId, string conversationId);

        /// <summary>
        /// Stores the message (its Id is set), the conversation's summary and both people's records: the sender's
        /// with nothing unread, the other's with one more unread message unless that person has it open.
        /// </summary>
        Task SendChatMessage(string conversationId, ChatMessage message, ChatUser from, ChatUser to);

        /// <summary>
        /// Stores the message (its Id is set) and the channel with its summary; the sender has nothing unread, every
        /// other member one more unread message unless that member has the channel open.
        /// </summary>
        Task SendChannelMessage(ChannelConversation channel, ChannelMessage message, IEnumerable<string> memberIds);

        /// <summary>Opening a conversation marks it active with nothing unread; leaving marks it inactive.</summary>
        Task SetConversationActive(string userId, string conversationId, bool active);

        Task SetChannelActive(string channelId, string userId, bool active);
    }
}
