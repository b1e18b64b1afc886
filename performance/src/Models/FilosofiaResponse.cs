/*
 * Binds the philosophy JSON reply: status, then data holding a token, mission and vision texts
 * with their images, and a list of values. FilosofiaResponseDataItem is a separate item shape that
 * the recognitions reply also uses for its results.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class FilosofiaResponseDataItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }

        /// <summary>
        /// The property name is lowercase but still binds to the "imagen" key through the
        /// attribute.
        /// </summary>
        [JsonProperty("imagen")]
        public string imagen { get; set; }

        [JsonProperty("orden")]
        public int Orden { get; set; }
    }

    public class FilosofiaResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public FilosofiaResponseData Data { get; set; }
    }

    public class FilosofiaResponseData
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("mision")]
        public string Mision { get; set; }
        [JsonProperty("mision_imagen")]
        public string MisionImagen { get; set; }

        [JsonProperty("vision")]
        public string Vision { get; set; }

        [JsonProperty("vision_imagen")]
        public string VisionImagen { get; set; }

        [JsonProperty("valores")]
        public List<FilosofiaResponseDataValoresItem> Valores { get; set; }
    }

    public class FilosofiaResponseDataValoresItem
    {
        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }

        /// <summary>
        /// Carries no JsonProperty, so Json.NET matches it by its own name and leaves it null when
        /// the JSON has no such key.
        /// </summary>
        public string BackGroundImagen { get; set; }
    }
}
