/*
 * Trimmed-edge comparison point results read from JSON on top of ComparisonPoint. It carries the
 * same percentage, deviation, offset, radius and count values as the surface comparison point,
 * adds an edge direction and a 3D distance sign, and has no "Meas Dir". All numbers are nullable,
 * so absent keys stay null.
 */
using Newtonsoft.Json;
using System;

namespace LanroVel.Inspector
{
    public class TrimmedEdgeComparisonPoint : ComparisonPoint
    {
        /// <summary>
        /// Percentages are stored as given, and no scaling happens here.
        /// </summary>
        [JsonProperty(PropertyName = "% Out of Safe Zone")]
        public double? PercentOutOfSafeZone { get; set; }

        [JsonProperty(PropertyName = "% Out of Tol")]
        public double? PercentOutOfTol { get; set; }

        /// <summary>
        /// The C# name starts with an underscore because an identifier cannot begin with a digit;
        /// JsonProperty keeps the JSON key "3D Dist Sign".
        /// </summary>
        [JsonProperty(PropertyName = "3D Dist Sign")]
        public string _3DDistSign { get; set; }

        [JsonProperty(PropertyName = "Data")]
        public string Data { get; set; }

        /// <summary>
        /// Edge direction is a nested IJK object, not a string.
        /// </summary>
        [JsonProperty(PropertyName = "Edge IJK")]
        public IJK EdgeIJK { get; set; }

        [JsonProperty(PropertyName = "Eff Pos")]
        public string EffPos { get; set; }

        [JsonProperty(PropertyName = "Linked Object")]
        public string LinkedObject { get; set; }

        [JsonProperty(PropertyName = "Max Cmp-Pt-to-Nom-Surf Ang")]
        public double? MaxCmpPtToNomSurfAng { get; set; }

        [JsonProperty(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }

        /// <summary>
        /// "Max Dev +" and "Max Dev -" differ from "Max Dev" only by the sign, so these
        /// PropertyName strings must stay exact.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev +")]
        public double? MaxDevPlus { get; set; }

        [JsonProperty(PropertyName = "Max Dev -")]
        public double? MaxDevMinus { get; set; }

        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        [JsonProperty(PropertyName = "Min Dev")]
        public double? MinDev { get; set; }

        /// <summary>
        /// The count is an integer type, unlike the double? measures.
        /// </summary>
        [JsonProperty(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }

        [JsonProperty(PropertyName = "Nom Surf Type")]
        public string NomSurfType { get; set; }

        [JsonProperty(PropertyName = "Offset")]
        public double? Offset { get; set; }

        [JsonProperty(PropertyName = "Rad")]
        public double? Rad { get; set; }

        /// <summary>
        /// Like Data, EffPos, LinkedObject, MeasMethod and NomSurfType, this is a raw string that
        /// is not parsed here.
        /// </summary>
        [JsonProperty(PropertyName = "Rel to Cmp Pt")]
        public string RelToCmpPt { get; set; }

    }
}
