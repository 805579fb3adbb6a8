/*
 * Surface reference target point read from JSON on top of ReferenceTarget: a nominal point and
 * normal, depth, radius and retraction distance, plus strings for alignment direction, data, datum
 * label, measurement method and point type.
 */
using Newtonsoft.Json;
using System;

namespace LanroVel.Inspector
{
    public class SurfaceReferenceTargetPoint : ReferenceTarget
    {
        [JsonProperty(PropertyName = "Align Dir")]
        public string AlignDir { get; set; }
        [JsonProperty(PropertyName = "Data")]
        public string Data { get; set; }
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }
        [JsonProperty(PropertyName = "Depth")]
        public double? Depth { get; set; }
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }
        /// <summary>
        /// Nominal point and normal are nested objects, XYZ and IJK, each read from its own JSON
        /// object under these keys.
        /// </summary>
        [JsonProperty(PropertyName = "Nom Pt")]
        public XYZ NomPt { get; set; }
        [JsonProperty(PropertyName = "Normal")]
        public IJK Normal { get; set; }
        [JsonProperty(PropertyName = "Pt Type")]
        public string PtType { get; set; }
        /// <summary>
        /// Rad, Depth and RetractionDist are nullable doubles; the rest stay strings.
        /// </summary>
        [JsonProperty(PropertyName = "Rad")]
        public double? Rad { get; set; }
        [JsonProperty(PropertyName = "Retraction Dist")]
        public double? RetractionDist { get; set; }

    }
}
