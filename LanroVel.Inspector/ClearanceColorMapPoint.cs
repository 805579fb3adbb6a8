/*
 * Holds one clearance color-map point for Json.NET, adding point positions, a clearance value, a
 * color and an index to ColorMapPointAnnotation.
 */
using System.Collections.Generic;

namespace LanroVel.Inspector
{
    public class ClearanceColorMapPoint : ColorMapPointAnnotation
    {
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Attach Pt")]
        public LanroVel.Inspector.XYZ AttachPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Clearance")]
        public double? Clearance { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Clearance XYZ")]
        public LanroVel.Inspector.XYZ ClearanceXYZ { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Closest Pt")]
        public LanroVel.Inspector.XYZ ClosestPt { get; set; }

        /// <summary>
        /// Color is a list of nullable ints whose length is whatever the JSON array holds, and
        /// individual entries may be null.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Color")]
        public List<int?> Color { get; set; }

        /// <summary>
        /// Index is an int here rather than a long, so a JSON value outside int's range cannot be
        /// read into it.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Index")]
        public int? Index { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Pt")]
        public LanroVel.Inspector.XYZ Pt { get; set; }
    }
}
