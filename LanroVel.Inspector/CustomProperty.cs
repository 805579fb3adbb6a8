/*
 * Holds one name/value pair of strings from JSON; Dimension keeps a list of these.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Web;

namespace LanroVel.Inspector
{
    public class CustomProperty
    {
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Value")]
        public string Value{ get; set; }
    }
}
