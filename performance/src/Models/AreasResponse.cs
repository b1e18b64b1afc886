using Newtonsoft.Json;

namespace performance.Models
{
    /// <summary>
    /// Answer of api/areas; nothing reads its content.
    /// </summary>
    public class AreasResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }
    }
}
