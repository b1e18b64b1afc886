/*
 * Despite its name, this is a flat recommendation item with no status wrapper. Its description
 * binds to the "descripcion" key.
 */
using Newtonsoft.Json;

namespace performance.Models
{
    public class RecomendationsReponse
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("descripcion")]
        public string Decripcion { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }

        [JsonProperty("orden")]
        public int Orden { get; set; }
    }
}
