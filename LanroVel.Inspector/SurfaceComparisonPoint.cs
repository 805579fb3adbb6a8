/*
 * Surface comparison point results read from JSON on top of ComparisonPoint. They include
 * out-of-tolerance and out-of-safe-zone percentages, deviation extremes, offset, radius, a point
 * count and several descriptive strings. Numbers are nullable, so absent keys stay null instead of
 * becoming zero.
 */
using Newtonsoft.Json;
using System;

namespace LanroVel.Inspector
{
    public class SurfaceComparisonPoint : ComparisonPoint
    {
        /// <summary>
        /// Percentages are stored as given in the JSON, and no scaling is applied here.
        /// </summary>
        [JsonProperty(PropertyName = "% Out of Safe Zone")]
        public double? PercentOutOfSafeZone { get; set; }

        [JsonProperty(PropertyName = "% Out of Tol")]
        public double? PercentOutOfTol { get; set; }

        /// <summary>
        /// Data, EffPos, LinkedObject, MeasDir, MeasMethod, NomSurfType and RelToCmpPt are kept as
        /// raw strings, and nothing here parses them.
        /// </summary>
        [JsonProperty(PropertyName = "Data")]
        public string Data { get; set; }

        [JsonProperty(PropertyName = "Eff Pos")]
        public string EffPos { get; set; }

        [JsonProperty(PropertyName = "Linked Object")]
        public string LinkedObject { get; set; }

        [JsonProperty(PropertyName = "Max Cmp-Pt-to-Nom-Surf Ang")]
        public double? MaxCmpPtToNomSurfAng { get; set; }

        [JsonProperty(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }

        /// <summary>
        /// "Max Dev +" and "Max Dev -" differ from "Max Dev" only by the sign character, so each
        /// PropertyName must stay exact to avoid binding the wrong value.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev +")]
        public double? MaxDevPlus { get; set; }

        [JsonProperty(PropertyName = "Max Dev -")]
        public double? MaxDevMinus { get; set; }

        [JsonProperty(PropertyName = "Meas Dir")]
        public string MeasDir { get; set; }

        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        [JsonProperty(PropertyName = "Min Dev")]
        public double? MinDev { get; set; }

        /// <summary>
        /// The count is stored as long?, unlike the double? measures.
        /// </summary>
        [JsonProperty(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }

        [JsonProperty(PropertyName = "Nom Surf Type")]
        public string NomSurfType { get; set; }

        [JsonProperty(PropertyName = "Offset")]
        public double? Offset { get; set; }

        [JsonProperty(PropertyName = "Rad")]
        public double? Rad { get; set; }

        [JsonProperty(PropertyName = "Rel to Cmp Pt")]
        public string RelToCmpPt { get; set; }
    }
}
