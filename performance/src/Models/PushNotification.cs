/*
 * Push categories are numbered in steps of 10 and travel as strings. PushNotification keeps every
 * payload field as a string, and Category turns CategoryStr into the enum.
 */
namespace performance.Models
{
    /// <summary>
    /// What a push notification is about; the number travels as the "category" field.
    /// </summary>
    public enum PushNotificationCategory
    {
        Perfil = 10,
        Scorecard = 20,
        Reporte = 30,
        Juego = 40,
        Leaderboard = 50,
        Chat = 60,
        ChatGroup = 70,
        Muro = 80,
        MuroComentario = 90,
        ComunicadoNotificaion = 100
    }

    public class PushNotification
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string MessageId { get; set; }
        public string MemberId { get; set; }
        public string CategoryStr { get; set; }
        public string ChannelId { get; set; }
        public string Extra { get; set; }
        public string IconNumber { get; set; }
        public string IdData { get; set; }

        /// <summary>
        /// A null, empty or non-numeric string gives null. A number with no named member still
        /// casts, so "15" yields a category value that matches none of the names.
        /// </summary>
        public PushNotificationCategory? Category =>
            int.TryParse(CategoryStr, out int category) ? (PushNotificationCategory?)category : null;
    }
}
