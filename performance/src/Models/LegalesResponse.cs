/*
 * Wraps the legal documents list under data and "legales", reusing PolicesDataItem, the same item
 * shape the policies reply uses.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    public class LegalesResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public LegalesData Data { get; set; }
    }

    public class LegalesData
    {
        [JsonProperty("legales")]
        public List<PolicesDataItem> Legales { get; set; }
    }
}
