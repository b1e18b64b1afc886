/*
 * Binds the user's chat-groups reply: status, then data, then a list of group ids and names.
 * GroupData is also the element type of UserResponseItem.GruposChat.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class UserChatGroupsResppnse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public GroupsChatData Data { get; set; }
    }

    public class GroupsChatData
    {
        [JsonProperty("gruposChat")]
        public List<GroupData> GruposChat { get; set; }
    }

    public class GroupData
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }
    }
}
