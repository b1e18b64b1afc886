/*
 * Holds chat messages in an observable collection that also carries a heading and a date-time.
 */
using performance.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace performance.ViewModels.Chat
{
    public class ChatMessageList : ObservableCollection<ChatMessage>
    {


        /// <summary>
        /// Copies the list's messages in, so later changes to the list are not reflected.
        /// </summary>
        public ChatMessageList(List<ChatMessage> list) : base(list)
        {

        }
        public string Heading { get; set; }
        public DateTime DateTime { get; set; }
    }
}
