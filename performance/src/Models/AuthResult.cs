/*
 * Holds the fields read from an authentication JSON reply: user id, first name, surnames,
 * membership status and token, each bound to a fixed JSON key.
 */
using Newtonsoft.Json;

namespace performance.Models
{
    public class AuthResult
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        
        [JsonProperty("nombre")]
        public string Nombre { get; set; }
        
        [JsonProperty("apellidos")]
        public string Apellidos { get; set; }
        
        [JsonProperty("membresia_estatus")]
        public string MembresiaStatus { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
