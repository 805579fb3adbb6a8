/*
 * Describes one point of a deviation color map annotation. It holds the attach point, the measured
 * and nominal positions, the XYZ and distance deviations, the out-of-tolerance amounts, a color
 * and an index. Every value is nullable or a reference, so absent keys stay null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace LanroVel.Inspector
{
    public class DeviationColorMapPoint : ColorMapPointAnnotation
    {
        [JsonProperty(PropertyName = "Attach Pt")]
        public XYZ AttachPt { get; set; }

        /// <summary>
        /// Color is a list of nullable ints, so individual components may be null and the list
        /// length is whatever the JSON supplies.
        /// </summary>
        [JsonProperty(PropertyName = "Color")]
        public List<Nullable<int>> Color { get; set; }

        [JsonProperty(PropertyName = "Dev")]
        public XYZ Dev { get; set; }

        /// <summary>
        /// The distance deviation carries a flag alongside its value through Deviation, while the
        /// XYZ deviation is a plain XYZ.
        /// </summary>
        [JsonProperty(PropertyName = "Dist")]
        public Deviation Dist { get; set; }

        [JsonProperty(PropertyName = "Index")]
        public Nullable<int> Index { get; set; }

        [JsonProperty(PropertyName = "Meas")]
        public XYZ Meas { get; set; }

        [JsonProperty(PropertyName = "Nom")]
        public XYZ Nom { get; set; }

        [JsonProperty(PropertyName = "Out Tol Dist")]
        public Nullable<double> OutTolDist { get; set; }

        [JsonProperty(PropertyName = "Out Tol XYZ")]
        public XYZ OutTolXYZ { get; set; }
    }
}
