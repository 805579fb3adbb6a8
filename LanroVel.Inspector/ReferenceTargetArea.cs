using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The ReferenceTargetArea class.
    public class ReferenceTargetArea : ReferenceTarget
    {
        /// <summary>
        /// Gets or sets the ReferenceTargetArea.AlignDir property.
        /// </summary>
        [JsonProperty(PropertyName = "Align Dir")]
        public string AlignDir { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetArea.Data property.
        /// </summary>
        [JsonProperty(PropertyName = "Data")]
        public string Data { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetArea.DatumLabel property.
        /// </summary>
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetArea.MeasMethod property.
        /// </summary>
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetArea.RetractionDist property.
        /// </summary>
        [JsonProperty(PropertyName = "Retraction Dist")]
        public double? RetractionDist { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetArea.Shape property.
        /// </summary>
        [JsonProperty(PropertyName = "Shape")]
        public string Shape { get; set; }

    } // End of the ReferenceTargetArea class.

} // End of the 'PolyWorks.Inspector' namespace.
