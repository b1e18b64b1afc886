/*
 * Extends the shared reply shape of result, response, message and status with a single token
 * field.
 */
using Newtonsoft.Json;

namespace performance.Models
{
  public class AuthenticateResponse : ServiceResponse
  {
    [JsonProperty("token")]
    public string Token { get; set; }
  }
}
