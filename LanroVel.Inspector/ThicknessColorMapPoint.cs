/*
 * Thickness color map point read from JSON on top of ColorMapPointAnnotation. It holds nominal,
 * measured, deviation and out-of-tolerance thickness, an index, a color, and four positions held
 * as XYZ objects.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LanroVel.Inspector
{
    public class ThicknessColorMapPoint : ColorMapPointAnnotation
    {
        /// <summary>
        /// AttachPt, MeasPt, MeasOppPt and MeasThkXYZ are nested XYZ objects whose coordinates are
        /// each nullable.
        /// </summary>
        [JsonProperty(PropertyName = "Attach Pt")]
        public XYZ AttachPt { get; set; }
        /// <summary>
        /// Each entry may be null, and neither the count nor the range is checked here.
        /// </summary>
        [JsonProperty(PropertyName = "Color")]
        public List<int?> Color { get; set; }
        /// <summary>
        /// Nom Thk, Meas Thk, Dev Thk and Out Tol Thk are stored separately, and this class derives
        /// none of them from the others.
        /// </summary>
        [JsonProperty(PropertyName = "Dev Thk")]
        public double? DevThk { get; set; }
        [JsonProperty(PropertyName = "Index")]
        public int? Index { get; set; }
        [JsonProperty(PropertyName = "Meas Opp Pt")]
        public XYZ MeasOppPt { get; set; }
        [JsonProperty(PropertyName = "Meas Pt")]
        public XYZ MeasPt { get; set; }
        [JsonProperty(PropertyName = "Meas Thk")]
        public double? MeasThk { get; set; }
        [JsonProperty(PropertyName = "Meas Thk XYZ")]
        public XYZ MeasThkXYZ { get; set; }
        [JsonProperty(PropertyName = "Nom Thk")]
        public double? NomThk { get; set; }
        [JsonProperty(PropertyName = "Out Tol Thk")]
        public double? OutTolThk { get; set; }

    }
}
