/*
 * Binds the recognitions reply under data and "resultados", reusing FilosofiaResponseDataItem for
 * each entry.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class ReconocimientosResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public ReconocimientosResponData Data { get; set; }
    }

    public class ReconocimientosResponData
    {
        [JsonProperty("resultados")]
        public List<FilosofiaResponseDataItem> Resultados { get; set; }
    }
}
