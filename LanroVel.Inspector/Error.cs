/*
 * Plain Id and Message pair whose JsonProperty names pin the JSON keys, so renaming a C# property
 * leaves the wire format unchanged.
 */
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class Error
    {

        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "Message")]
        public string Message { get; set; }
    }
}
