/*
 * Adds two strings to Feature, naming a feature and a reference feature as text rather than nested
 * objects.
 */
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class Distance : Feature
    {
        [JsonProperty(PropertyName = "Feature")]
        public string Feature { get; set; }

        [JsonProperty(PropertyName = "Ref Feature")]
        public string RefFeature { get; set; }
    }
}
