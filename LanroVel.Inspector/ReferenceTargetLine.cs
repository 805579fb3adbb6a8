using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The ReferenceTargetLine class.
    public class ReferenceTargetLine : ReferenceTarget
    {
        /// <summary>
        /// Gets or sets the ReferenceTargetLine.AlignDir property.
        /// </summary>
        [JsonProperty(PropertyName = "Align Dir")]
        public string AlignDir { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.Data property.
        /// </summary>
        [JsonProperty(PropertyName = "Data")]
        public string Data { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.DatumLabel property.
        /// </summary>
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.Len property.
        /// </summary>
        [JsonProperty(PropertyName = "Len")]
        public double? Len { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.LineShape property.
        /// </summary>
        [JsonProperty(PropertyName = "Line Shape")]
        public string LineShape { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.MaxPtToPlaneDist property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Pt-to-Plane Dist")]
        public double? MaxPtToPlaneDist { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.MeasMethod property.
        /// </summary>
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.Orientation property.
        /// </summary>
        [JsonProperty(PropertyName = "Orientation")]
        public IJK Orientation { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.Origin property.
        /// </summary>
        [JsonProperty(PropertyName = "Origin")]
        public XYZ Origin { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.RetractionDist property.
        /// </summary>
        [JsonProperty(PropertyName = "Retraction Dist")]
        public double? RetractionDist { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.SamplingStep property.
        /// </summary>
        [JsonProperty(PropertyName = "Sampling Step")]
        public double? SamplingStep { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTargetLine.ShankRad property.
        /// </summary>
        [JsonProperty(PropertyName = "Shank Rad")]
        public double? ShankRad { get; set; }

    } // End of the ReferenceTargetLine class.

} // End of the 'PolyWorks.Inspector' namespace.
