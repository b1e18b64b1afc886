/*
 * Describes the chat-groups JSON reply as a nesting of status, then data, then a list of groups,
 * each with its member list. Members derive from BaseItemList so that views can follow changes
 * through OnPropertyChanged.
 */
using Newtonsoft.Json;
using performance.Helpers;
using System.Collections.Generic;

namespace performance.Models
{
    public class ChatGroupsResppnse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public ChatGroupsData Data { get; set; }
    }

    public class ChatGroupsData
    {
        [JsonProperty("gruposChat")]
        public List<GroupChat> GroupsChat { get; set; }
    }

    public class GroupChat
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        /// <summary>
        /// Bound to the key "Usuarios", which starts with a capital, unlike the other keys in this
        /// file.
        /// </summary>
        [JsonProperty("Usuarios")]
        public List<GroupUserData> Usuarios { get; set; }

    }

    public class GroupUserData : BaseItemList
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// A change to the name also resets Letter to its first character in upper case, so "ana"
        /// gives "A". An equal value raises no notification and leaves Letter as it was.
        /// </summary>
        [JsonProperty("nombre")]
        public string Nombre { get { return _nombre; } set { if (_nombre != value) { _nombre = value; OnPropertyChanged("Nombre"); Letter = Nombre?.Substring(0, 1)?.ToUpper(); } } }

        /// <summary>
        /// A null or blank stored value reads back as "foto". HasWebProfileImage therefore judges
        /// that placeholder, not an empty string.
        /// </summary>
        [JsonProperty("imagen")]
        public string Imagen { get { return string.IsNullOrWhiteSpace(_imagen) ? "foto" : _imagen; } set { if (_imagen != value) { _imagen = value; OnPropertyChanged("Imagen"); OnPropertyChanged("HasWebProfileImage"); } } }

        /// <summary>
        /// Raises a notification on every assignment, with no check for an equal value.
        /// </summary>
        public string Letter { get { return _letter; } set { _letter = value; OnPropertyChanged("Letter"); } }

        public bool HasWebProfileImage => performance.Helpers.Helper.IsUrlValid(Imagen);

        private string _nombre = "";
        private string _imagen = "";
        private string _letter = "";
    }
}
