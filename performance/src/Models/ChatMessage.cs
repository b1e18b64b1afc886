using System;
using System.Globalization;
using System.IO;
using performance.Helpers;

namespace performance.Models
{
    /// <summary>
    /// A one-to-one message as the realtime database keeps it (HelperMap: id, message, type, status, datetime,
    /// senderuser). The stored message of a picture is the picture itself (base64) and that of a shared wall post is
    /// the post's id; FromData turns them into Imagefile and WallPublicationId for the cells.
    /// </summary>
    public class ChatMessage
    {
        public const string TextType = "Text";
        public const string ImageType = "Image";
        public const string WallPublishType = "WallPublish";
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public string Id { get; set; }
        public string Message { get; set; }
        public string MessageType { get; set; }
        public string Status { get; set; }
        public string DateTimeStr { get; set; }
        public string SenderUser { get; set; }

        public string Imagefile { get; set; }
        public string WallPublicationId { get; set; }
        /// <summary>The sender's name and picture; the view model sets them from the conversation.</summary>
        public string UserName { get; set; }
        public string UserImage { get; set; }

        public string ContentType => MessageType;
        public string Letter => FirstLetter(UserName);
        public bool HasProfileImage => Helper.IsUrlValid(UserImage);
        public DateTime DateTime => ParseDate(DateTimeStr);
        public string Time => DateTime.ToString("HH:mm");
        public ChatMessageType TypeMessage => Kind(SenderUser, MessageType);

        public static ChatMessage FromData(string id, string message, string type, string senderuser, string datetime, string status)
        {
            var m = new ChatMessage { Id = id, MessageType = type, SenderUser = senderuser, DateTimeStr = datetime, Status = status };
            m.Message = Content(id, message, type, out var imagefile, out var publicationId);
            m.Imagefile = imagefile;
            m.WallPublicationId = publicationId;
            return m;
        }

        public static string Now() => System.DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);

        public static DateTime ParseDate(string value) =>
            System.DateTime.TryParseExact(value, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : System.DateTime.MinValue;

        public static string FirstLetter(string name) => string.IsNullOrEmpty(name) ? "" : name.Substring(0, 1).ToUpper();

        /// <summary>
        /// What a conversation's summary says of a message: the text, or a word for a picture or a shared post.
        /// </summary>
        public static string Summary(string type, string message) =>
            type == ImageType ? "Imagen" : type == WallPublishType ? "Publicación compartida" : message;

        /// <summary>
        /// Outgoing when the current user sent it; a picture gets the image cell.
        /// </summary>
        public static ChatMessageType Kind(string senderId, string type)
        {
            bool image = type == ImageType;
            if (senderId == AppMobileSettings.UserID)
                return image ? ChatMessageType.OutgoingImage : ChatMessageType.OutgoingMessage;
            return image ? ChatMessageType.IncomingImage : ChatMessageType.IncomingMessage;
        }

        /// <summary>
        /// The text a cell shows for a stored message: a picture is written to a file (once per message id) and
        /// leaves no text; a shared post leaves its id.
        /// </summary>
        public static string Content(string id, string message, string type, out string imagefile, out string wallPublicationId)
        {
            imagefile = wallPublicationId = null;
            if (type == ImageType)
            {
                imagefile = Path.Combine(Path.GetTempPath(), "chat" + id + ".jpg");
                if (!File.Exists(imagefile))
                    File.WriteAllBytes(imagefile, Convert.FromBase64String(message ?? ""));
                return "";
            }
            if (type == WallPublishType)
            {
                wallPublicationId = message;
                return Summary(type, message);
            }
            return message;
        }
    }
}
