namespace performance.Models
{
    /// <summary>
    /// A one-to-one conversation node in the realtime database: a summary of its last message.
    /// </summary>
    public class ChatConversation
    {
        public string Id { get; set; }
        public string LastMessage { get; set; }
        public string MessageType { get; set; }
        public string Status { get; set; }
        public string Timestamp { get; set; }
        public string SenderId { get; set; }
        public string SenderName { get; set; }
        public string SenderImage { get; set; }
    }
}
