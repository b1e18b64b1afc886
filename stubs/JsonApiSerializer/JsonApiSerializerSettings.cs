// Stand-in for the JsonApiSerializer package: the app's server sends and takes plain JSON (inventory/E-api.md §2.6), so these are the plain Newtonsoft settings with no JSON:API conversion.
using Newtonsoft.Json;

namespace JsonApiSerializer
{
    public class JsonApiSerializerSettings : JsonSerializerSettings
    {
    }
}
