/*
 * A 3D point whose X, Y and Z are each nullable, so a partial JSON object leaves the missing
 * coordinates null.
 */
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class XYZ
    {
        [JsonProperty(PropertyName = "X")]
        public double? X { get; set; }
        [JsonProperty(PropertyName = "Y")]
        public double? Y { get; set; }
        [JsonProperty(PropertyName = "Z")]
        public double? Z { get; set; }

    }
}
