using System;

namespace performance.Models
{
    /// <summary>
    /// One row of a user's conversation list. For a one-to-one chat it is the user's own record (key = conversation
    /// id) and UserId/UserName/UserImage are the other person; for a group, Id is the group's id and Active and
    /// UnreadMessages are the user's own (HelperMap reads them from the channel's members).
    /// </summary>
    public class UserConversation
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
        public string LastMessage { get; set; }
        public string Timestamp { get; set; }
        public string MessageType { get; set; }
        public string Status { get; set; }
        public string UserId { get; set; }
        public string UserEmail { get; set; }
        public string UserName { get; set; }
        public string UserImage { get; set; }
        /// <summary>True while the user has the conversation open; nothing is unread then.</summary>
        public bool Active { get; set; }
        public int UnreadMessages { get; set; }
        /// <summary>A group's channel (ChatPage) rather than a one-to-one chat (Chat11Page).</summary>
        public bool IsChannel { get; set; }

        public bool HasUnreadMessages => UnreadMessages > 0;
        public string Time
        {
            get
            {
                var date = ChatMessage.ParseDate(Timestamp);
                return date == DateTime.MinValue ? "" : date.Date == DateTime.Today ? date.ToString("HH:mm") : date.ToString("dd/MM/yyyy");
            }
        }

        public static UserConversation FromData(string nombre, string id, string lastmessage, string messagetype, string userid, string username, string userimage, string timestamp, string status, bool active, int unreadMessages)
        {
            return new UserConversation
            {
                Nombre = nombre, Id = id, LastMessage = lastmessage, MessageType = messagetype, UserId = userid, UserName = username,
                UserImage = userimage, Timestamp = timestamp, Status = status, Active = active, UnreadMessages = unreadMessages
            };
        }
    }
}
