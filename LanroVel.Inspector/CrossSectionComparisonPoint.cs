/*
 * Adds the cross-section name and a Data string to ComparisonPoint, both mapped from JSON keys.
 */
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class CrossSectionComparisonPoint : ComparisonPoint
    {
        [JsonProperty(PropertyName = "C-S Name")]
        public string CSName { get; set; }

        [JsonProperty(PropertyName = "Data")]
        public string Data { get; set; }
    }
}
