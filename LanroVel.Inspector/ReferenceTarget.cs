using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The ReferenceTarget class.
    public class ReferenceTarget : Resource
    {
        /// <summary>
        /// Gets or sets the ReferenceTarget.ConstrainedDist property.
        /// </summary>
        [JsonProperty(PropertyName = "Constrained Dist")]
        public double? ConstrainedDist { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.ConstrainedDistAllDir property.
        /// </summary>
        [JsonProperty(PropertyName = "Constrained Dist All Dir")]
        public string ConstrainedDistAllDir { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.MatchedPt property.
        /// </summary>
        [JsonProperty(PropertyName = "Matched Pt")]
        public XYZ MatchedPt { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.Name property.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.SurfDist property.
        /// </summary>
        [JsonProperty(PropertyName = "Surf Dist")]
        public double? SurfDist { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.Tol property.
        /// </summary>
        [JsonProperty(PropertyName = "Tol")]
        public double? Tol { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.TrueDist property.
        /// </summary>
        [JsonProperty(PropertyName = "True Dist")]
        public double? TrueDist { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.Type property.
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.XDist property.
        /// </summary>
        [JsonProperty(PropertyName = "X Dist")]
        public double? XDist { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.YDist property.
        /// </summary>
        [JsonProperty(PropertyName = "Y Dist")]
        public double? YDist { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceTarget.ZDist property.
        /// </summary>
        [JsonProperty(PropertyName = "Z Dist")]
        public double? ZDist { get; set; }

    } // End of the ReferenceTarget class.

} // End of the 'PolyWorks.Inspector' namespace.
