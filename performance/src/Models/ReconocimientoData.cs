using Newtonsoft.Json;
using System.Collections.Generic;

namespace performance.Models
{
    /// <summary>
    /// A recognition as posted on the wall: the post with its recognition type and recipient.
    /// </summary>
    public class ReconocimientoData : WallData
    {
    }

    public class ReconocimientosByUserResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("data")]
        public ReconocimientosByUserData Data { get; set; }
    }

    public class ReconocimientosByUserData
    {
        [JsonProperty("reconocimientos")]
        public List<ReconocimientoData> Reconocimientos { get; set; }
    }
}
