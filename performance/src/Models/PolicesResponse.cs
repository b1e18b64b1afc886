/*
 * Wraps the policies list under data and the "politicas" key, with PolicesDataItem as the element
 * type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class PolicesResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public PolicesData Data { get; set; }
    }

    public class PolicesData
    {
        [JsonProperty("politicas")]
        public List<PolicesDataItem> Resultados { get; set; }
    }
}
