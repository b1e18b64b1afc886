namespace performance.Models
{
    /// <summary>
    /// Which cell a message gets (ChatTemplateSelector). Incoming is only the selector's starting value.
    /// </summary>
    public enum ChatMessageType
    {
        Incoming,
        OutgoingMessage,
        OutgoingImage,
        IncomingMessage,
        IncomingImage
    }
}
