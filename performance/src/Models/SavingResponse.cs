/*
 * Binds the savings reply as a two-level tree: status, then data, then a list of benefits under
 * "beneficios", each holding its own list of detail entries. Both levels carry an "orden" value
 * from the server, but nothing here sorts by it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class SavingResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public SavingData Data { get; set; }
    }

    public class SavingData
    {
        /// <summary>
        /// Read from the "beneficios" key, although the property is named Resultados.
        /// </summary>
        [JsonProperty("beneficios")]
        public List<SavingDataItem> Resultados { get; set; }
    }

    public class SavingDataItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("orden")]
        public int Orden { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }

        /// <summary>
        /// Null when the key is absent, and empty when the JSON sends an empty array.
        /// </summary>
        [JsonProperty("detalles")]
        public List<SavingDetailsDataItem> Detalles { get; set; }
    }

    public class SavingDetailsDataItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Bound to "idAhorro"; this model does not check it against the Id of the enclosing item.
        /// </summary>
        [JsonProperty("idAhorro")]
        public int IdAhorro { get; set; }

        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }

        [JsonProperty("imagen")]
        public string Imagen { get; set; }

        /// <summary>
        /// The validity text is kept as sent; it is not parsed as a date.
        /// </summary>
        [JsonProperty("vigencia")]
        public string Vigencia { get; set; }

        [JsonProperty("contacto")]
        public string Contacto { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("orden")]
        public int Orden { get; set; }
    }
}
