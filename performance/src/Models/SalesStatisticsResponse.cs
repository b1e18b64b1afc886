using Newtonsoft.Json;

namespace performance.Models
{
    /// <summary>
    /// Answer of api/usuarios/{email}/estadisticasVentas; nothing reads its content.
    /// </summary>
    public class SalesStatisticsResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }
    }
}
