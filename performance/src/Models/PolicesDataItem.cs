/*
 * One document entry with id, name, description, image and file. PolicesData and LegalesData both
 * use it for their lists.
 */
using Newtonsoft.Json;

namespace performance.Models
{
    public class PolicesDataItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }

        [JsonProperty("archivo")]
        public string Archivo { get; set; }
    }
}
