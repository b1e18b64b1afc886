using System.Collections.Generic;
using Newtonsoft.Json;

namespace performance.Models
{
    /// <summary>
    /// Error body of the web API: {"errors":[{"code":..,"message":..}]}.
    /// </summary>
    public class TError
    {
        [JsonProperty("errors")]
        public List<ErrorItem> Errors { get; set; }
    }

    public class ErrorItem
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// Error body of the login call.
    /// </summary>
    public class ErrorLoginResponse : TError
    {
    }

    /// <summary>
    /// Error body of the PIN check.
    /// </summary>
    public class ErrorValidatePinResponse : TError
    {
    }

    /// <summary>
    /// Extra request options; each property becomes an option entry.
    /// </summary>
    public class Options
    {
    }
}
