/*
 * Maps two paged or status-wrapped JSON replies. The wall reply reads its items from "datos" and
 * its page count from "paginas", not from the "data" key used elsewhere.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class ComunicadosReponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public ComunicadosData Data { get; set; }
    }

    public class WallReponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("datos")]
        public List<WallData> Data { get; set; }

        /// <summary>
        /// The page count as the server reports it; nothing here derives it from the number of
        /// items.
        /// </summary>
        [JsonProperty("paginas")]
        public int Paginas { get; set; }
    }
}
