/*
 * Binds the chat-list reply: status, then data, then the list of chat users. Each user derives
 * from BaseItemList and raises change notifications for its name, initial and image, so bound
 * views update.
 */
using Newtonsoft.Json;
using performance.Helpers;
using System.Collections.Generic;

namespace performance.Models
{
    public class UserListChatResppnse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public ListChatData Data { get; set; }
    }

    public class ListChatData
    {
        [JsonProperty("listaChat")]
        public List<ChatUserData> ListChat { get; set; }
    }

    public class ChatUserData : BaseItemList
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// A changed name also notifies Letter, because Letter is computed from the name and has no
        /// stored value.
        /// </summary>
        [JsonProperty("nombre")]
        public string Nombre { get { return _nombre; } set { if (_nombre != value) { _nombre = value; OnPropertyChanged("Nombre"); OnPropertyChanged("Letter"); } } }

        [JsonProperty("correo")]
        public string Correo { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }

        /// <summary>
        /// A changed image notifies HasWebProfileImage as well. Unlike GroupUserData, a blank value
        /// is returned as it is.
        /// </summary>
        [JsonProperty("imagen")]
        public string Imagen { get { return _imagen; } set { if (_imagen != value) { _imagen = value; OnPropertyChanged("Imagen"); OnPropertyChanged( "HasWebProfileImage"); } } }

        public bool HasWebProfileImage => performance.Helpers.Helper.IsUrlValid(Imagen);

        private string _nombre = "";
        private string _imagen = "";

        /// <summary>
        /// Returns null or "" unchanged when the name is empty; otherwise it returns the first
        /// character in upper case, so "luis" gives "L".
        /// </summary>
        public string Letter => string.IsNullOrEmpty(Nombre) ? Nombre : Nombre.Substring(0, 1).ToUpper();
    }
}
