using Newtonsoft.Json;

namespace performance.Models
{
    /// <summary>
    /// Store versions of the app, one per platform ("x.y.z").
    /// </summary>
    public class VersionResponse
    {
        [JsonProperty("androidVersion")]
        public string AndroidVersion { get; set; }

        [JsonProperty("iosVersion")]
        public string IosVersion { get; set; }
    }
}
