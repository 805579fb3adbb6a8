/*
 * Adds a bound-object name, a nominal XYZ point and a point-type string to ReferenceTarget.
 */
using Newtonsoft.Json;
using System;

namespace LanroVel.Inspector
{
    public class CrossSectionReferenceTarget : ReferenceTarget
    {
        [JsonProperty(PropertyName = "Bound Object")]
        public string BoundObject { get; set; }

        /// <summary>
        /// The nominal point is a nested XYZ object rather than three numbers.
        /// </summary>
        [JsonProperty(PropertyName = "Nom Pt")]
        public XYZ NomPt { get; set; }
    
        [JsonProperty(PropertyName = "Pt Type")]
        public string PtType { get; set; }
    }
}
