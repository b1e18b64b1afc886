/*
 * The JSON envelope for the ranking: a status code plus data holding a list of users, each with a
 * full name and an integer level.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    /// <summary>
    /// The ranking by qualification percentage.
    /// </summary>
    public class LeaderBoardReponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public LeaderBoardData Data { get; set; }
    }

    public class LeaderBoardData
    {
        [JsonProperty("usuarios")]
        public List<UserData> Usuarios { get; set; }
    }

    public class UserData
    {
        [JsonProperty("nombreCompleto")]
        public string NombreCompleto { get; set; }

        /// <summary>
        /// The JSON field "nivel" is read into NivelInt. The property name differs from the field
        /// name, so the attribute is what links them.
        /// </summary>
        [JsonProperty("nivel")]
        public int NivelInt { get; set; }
    }
}
