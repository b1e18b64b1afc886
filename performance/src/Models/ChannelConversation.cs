namespace performance.Models
{
    /// <summary>
    /// A group's channel node in the realtime database: the group and a summary of its last message.
    /// </summary>
    public class ChannelConversation
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string StatusId { get; set; }
        public string LastMessage { get; set; }
        public string MessageType { get; set; }
        public string SenderId { get; set; }
        public string SenderName { get; set; }
        public string SenderImage { get; set; }
        public string Timestamp { get; set; }
    }
}
