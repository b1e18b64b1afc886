/*
 * Chooses how each chat list item is drawn. OnSelectTemplate reads the message kind from a
 * ChannelMessage or a ChatMessage, then maps the outgoing and incoming text and image kinds to the
 * four template properties.
 */
using performance.Models;
using Xamarin.Forms;

namespace performance.Views.Chat
{
    public class ChatTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OutgoingMessageTemplate { get; set; }

        public DataTemplate OutgoingImageTemplate { get; set; }

        public DataTemplate IncomingMessageTemplate { get; set; }

        public DataTemplate IncomingImageTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items that are neither a ChannelMessage nor a ChatMessage keep this starting value.
            ChatMessageType type = ChatMessageType.Incoming;

			if (item is ChannelMessage)
			{
                type = (item as ChannelMessage).TypeMessage;
			}
			else if (item is ChatMessage)
            {
				type = (item as ChatMessage).TypeMessage;
			}
			

			DataTemplate template = OutgoingMessageTemplate;

			switch (type)
            {
                case ChatMessageType.OutgoingMessage:
					template = OutgoingMessageTemplate;
                    break;

                case ChatMessageType.OutgoingImage:
					template = OutgoingImageTemplate;
					break;

				case ChatMessageType.IncomingMessage:
					template = IncomingMessageTemplate;
					break;

				case ChatMessageType.IncomingImage:
					template = IncomingImageTemplate;
					break;

                // Any type not matched by the four cases above, such as the starting Incoming
                // value if it is distinct from them, gets the outgoing message template.
                default:
					template = OutgoingMessageTemplate;
					break;
            }

			return template;
        }

    }
}
