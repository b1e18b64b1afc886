/*
 * Binds the users reply: status, then data, then a list of users. Each user carries contact
 * details and the chat groups they belong to, as GroupData entries.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class UserResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public UserResponseData Data { get; set; }
    }

    public class UserResponseData
    {
        [JsonProperty("usuarios")]
        public List<UserResponseItem> Usuarios { get; set; }
    }

    public class UserResponseItem
    {
        [JsonProperty("correo")]
        public string Correo { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        /// <summary>
        /// Unlike the chat list models, this is a plain string with no placeholder and no change
        /// notification.
        /// </summary>
        [JsonProperty("imagen")]
        public string Imagen { get; set; }
        [JsonProperty("numeroEmpleado")]
        public string NumeroEmpleado { get; set; }
        [JsonProperty("telefono")]
        public string Telefono { get; set; }
        [JsonProperty("celular")]
        public string Celular { get; set; }
        
        /// <summary>
        /// Uses the same GroupData shape as UserChatGroupsResppnse, so the group ids from both
        /// replies refer to one kind of record.
        /// </summary>
        [JsonProperty("gruposChat")]
        public List<GroupData> GruposChat { get; set; }
    }
}
