/*
 * Common reply shape with result, response flag, message and status, which AuthenticateResponse
 * extends.
 */
using System;
using Newtonsoft.Json;

namespace performance.Models
{
  public class ServiceResponse
  {
    /// <summary>
    /// Typed as Object, so Json.NET fills it with a JToken such as a JObject, a JArray or a
    /// primitive value.
    /// </summary>
    [JsonProperty("result")]
    public Object Result { get; set; }

    [JsonProperty("response")]
    public Boolean Response { get; set; }
    [JsonProperty("message")]
    public String Message { get; set; }
    [JsonProperty("status")]
    public int Status { get; set; }
  }
}
