/*
 * Describes a cross-section measurement object with JSON-mapped statistics. It holds
 * percentage-out counts, plus and minus maximum deviations, angle and distance maxima, and the
 * settings used to compute them. Most numbers are nullable, so absent keys deserialize to null.
 * Settings such as filtering, best-fit and error compensation are kept as raw strings. The section
 * plane arrives as a nested GeometryPlane under the "Equation ABCD" key.
 */
using Newtonsoft.Json;
using System;

namespace LanroVel.Inspector
{
    public class CrossSection : MeasurementObject
    {
        /// <summary>
        /// The keys start with "%", which no C# identifier can hold, so the Percent prefix stands
        /// in for it.
        /// </summary>
        [JsonProperty(PropertyName = "% Pts Out Safe Zone")]
        public Nullable<double> PercentPtsOutSafeZone { get; set; }

        [JsonProperty(PropertyName = "% Pts Out Tol")]
        public Nullable<double> PercentPtsOutTol { get; set; }

        [JsonProperty(PropertyName = "Best-Fit")]
        public string BestFit { get; set; }

        [JsonProperty(PropertyName = "Data Alignments")]
        public string DataAlignments { get; set; }

        /// <summary>
        /// The plane equation is deserialized as a nested object, not four separate numbers.
        /// </summary>
        [JsonProperty(PropertyName = "Equation ABCD")]
        public GeometryPlane EquationABCD { get; set; }

        /// <summary>
        /// Index is a nullable long, unlike the nullable int Index in DeviationColorMapPoint.
        /// </summary>
        [JsonProperty(PropertyName = "Index")]
        public Nullable<long> Index { get; set; }

        [JsonProperty(PropertyName = "Max Ang")]
        public Nullable<double> MaxAng { get; set; }

        [JsonProperty(PropertyName = "Max Data-to-Ref Ang")]
        public Nullable<double> MaxDataToRefAng { get; set; }

        [JsonProperty(PropertyName = "Max Data-to-Ref Dist")]
        public Nullable<double> MaxDataToRefDist { get; set; }

        /// <summary>
        /// The positive and negative maximum deviations are distinct keys ("Max Dev +" and "Max Dev
        /// -"). Both are kept, so neither is derived from the other.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev +")]
        public Nullable<double> MaxDevPlus { get; set; }

        [JsonProperty(PropertyName = "Max Dev -")]
        public Nullable<double> MaxDevMinus { get; set; }

        [JsonProperty(PropertyName = "Max Dev-Vect-to-Plane Ang")]
        public Nullable<double> MaxDevVectToPlaneAng { get; set; }

        [JsonProperty(PropertyName = "Max Dist")]
        public Nullable<double> MaxDist { get; set; }

        [JsonProperty(PropertyName = "Max Pt-to-Plane Dist")]
        public Nullable<double> MaxPtToPlaneDist { get; set; }

        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        [JsonProperty(PropertyName = "Meas Submethod")]
        public string MeasSubmethod { get; set; }

        [JsonProperty(PropertyName = "Meas Vertices beyond Nom")]
        public string MeasVerticesBeyondNom { get; set; }

        /// <summary>
        /// The vertex count is the only integer statistic here besides Index.
        /// </summary>
        [JsonProperty(PropertyName = "No. Vertices")]
        public Nullable<long> NoVertices { get; set; }

        [JsonProperty(PropertyName = "Nom Method")]
        public string NomMethod { get; set; }

        [JsonProperty(PropertyName = "Offset")]
        public Nullable<double> Offset { get; set; }

        [JsonProperty(PropertyName = "RMS Dev")]
        public Nullable<double> RMSDev { get; set; }

        [JsonProperty(PropertyName = "Sampling Step")]
        public Nullable<double> SamplingStep { get; set; }

        /// <summary>
        /// Sign Filtering, Tol Filtering and Use Error Compensation are stored as text, so callers
        /// must interpret the strings.
        /// </summary>
        [JsonProperty(PropertyName = "Sign Filtering")]
        public string SignFiltering{ get; set; }

        [JsonProperty(PropertyName = "Std Dev")]
        public Nullable<double> StdDev { get; set; }

        [JsonProperty(PropertyName = "Tol Filtering")]
        public string TolFiltering { get; set; }

        [JsonProperty(PropertyName = "Use Error Compensation")]
        public string UseErrorCompensation { get; set; }
    }
}
