/*
 * Stores the raw fields of a group message and derives display values each time they are read: the
 * sender's initial, whether the profile image URL is valid, the parsed date, the HH:mm time, and
 * the message kind. Every derivation calls a ChatMessage static helper, so group and one-to-one
 * messages are shown the same way. FromData builds an instance from the stored fields and lets
 * ChatMessage.Content split the raw message into the text to show plus an optional picture file
 * and post id.
 */
using System;
using performance.Helpers;

namespace performance.Models
{
    /// <summary>
    /// A group (channel) message as the realtime database keeps it (HelperMap: id, message, datetime, messagetype,
    /// status, senderuserid, senderusername, senderuserimage). Pictures and shared posts are stored as in ChatMessage.
    /// </summary>
    public class ChannelMessage
    {
        public string Id { get; set; }
        public string Message { get; set; }
        public string DateTimeStr { get; set; }
        public string MessageType { get; set; }
        public string Status { get; set; }
        public string SenderUserId { get; set; }
        public string SenderUserName { get; set; }
        public string SenderUserImage { get; set; }

        public string Imagefile { get; set; }
        public string WallPublicationId { get; set; }

        public string ContentType => MessageType;
        public string Letter => ChatMessage.FirstLetter(SenderUserName);
        public bool HasProfileImage => Helper.IsUrlValid(SenderUserImage);
        /// <summary>
        /// The date string is parsed again on every read, not cached. Time formats it on a 24-hour
        /// clock, for example 14:05.
        /// </summary>
        public DateTime DateTime => ChatMessage.ParseDate(DateTimeStr);
        public string Time => DateTime.ToString("HH:mm");
        /// <summary>
        /// The kind is recomputed from the sender id and the type on every read.
        /// </summary>
        public ChatMessageType TypeMessage => ChatMessage.Kind(SenderUserId, MessageType);

        public static ChannelMessage FromData(string id, string message, string type, string senderUserId, string senderUsername, string senderUserImage, string datetime, string status)
        {
            var m = new ChannelMessage
            {
                Id = id, MessageType = type, SenderUserId = senderUserId, SenderUserName = senderUsername,
                SenderUserImage = senderUserImage, DateTimeStr = datetime, Status = status
            };
            // Message receives what Content returns, not the raw value passed in. Imagefile and
            // WallPublicationId come from the same call.
            m.Message = ChatMessage.Content(id, message, type, out var imagefile, out var publicationId);
            m.Imagefile = imagefile;
            m.WallPublicationId = publicationId;
            return m;
        }
    }
}
