/*
 * Carries the results of a circle feature for Json.NET, adding to Feature two parallel sets of fit
 * statistics: one for the circle itself and one, prefixed "Local Plane", for a separate plane fit.
 * Each set has its own fit type, outlier setting and point count. Each also has Min, Mean and Max
 * values for deviation, air temperature and pressure, piece temperature and relative humidity,
 * plus RMS and standard deviation. All numbers are nullable, so a statistic that is absent or null
 * in the JSON stays null rather than 0. Only the attribute strings decide which keys bind, so the
 * C# names can change freely.
 */
namespace LanroVel.Inspector
{
    public class Circle : Feature
    {
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "C-S Best-Fit")]
        public string CSBestFit { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "C-S Name")]
        public string CSName { get; set; }

        /// <summary>
        /// The datum label is a free string; nothing in this class checks it against other objects.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Fit Type")]
        public string FitType { get; set; }

        /// <summary>
        /// Every Local Plane member mirrors a plain member further down, with the same type and the
        /// key prefixed by "Local Plane ". Reading one set never fills the other, so a record may
        /// carry circle statistics with no plane statistics, or the reverse.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Fit Type")]
        public string LocalPlaneFitType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Max Air Pres")]
        public double? LocalPlaneMaxAirPres { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Max Air Temp")]
        public double? LocalPlaneMaxAirTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Max Dev")]
        public double? LocalPlaneMaxDev { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Max Piece Temp")]
        public double? LocalPlaneMaxPieceTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Max Pt RMS")]
        public double? LocalPlaneMaxPtRMS { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Max Rel Hum")]
        public double? LocalPlaneMaxRelHum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Mean Air Pres")]
        public double? LocalPlaneMeanAirPres { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Mean Air Temp")]
        public double? LocalPlaneMeanAirTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Mean Dev")]
        public double? LocalPlaneMeanDev { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Mean Piece Temp")]
        public double? LocalPlaneMeanPieceTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Mean Rel Hum")]
        public double? LocalPlaneMeanRelHum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Min Air Pres")]
        public double? LocalPlaneMinAirPres { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Min Air Temp")]
        public double? LocalPlaneMinAirTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Min Dev")]
        public double? LocalPlaneMinDev { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Min Piece Temp")]
        public double? LocalPlaneMinPieceTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Min Rel Hum")]
        public double? LocalPlaneMinRelHum { get; set; }

        /// <summary>
        /// Point counts are nullable longs, so a missing count reads as null and stays distinct
        /// from a fit reported with 0 points.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane No. Pts")]
        public long? LocalPlaneNoPts { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane RMS Dev")]
        public double? LocalPlaneRMSDev { get; set; }

        /// <summary>
        /// Rejects-outliers settings are strings rather than bools, so the JSON text is kept
        /// unchanged in both sets.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Rejects Outliers")]
        public string LocalPlaneRejectsOutliers { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Local Plane Std Dev")]
        public double? LocalPlaneStdDev { get; set; }

        /// <summary>
        /// From here on the members describe the circle fit itself. They pair one-to-one with the
        /// Local Plane members above, except Max and Min Dev to Meas and to Nom and Meas Method,
        /// which exist only for the circle.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Air Pres")]
        public double? MaxAirPres { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Air Temp")]
        public double? MaxAirTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }

        /// <summary>
        /// Deviations to measured and to nominal use keys separate from "Max Dev", so each can be
        /// present or null on its own.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Dev to Meas")]
        public double? MaxDevToMeas { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Dev to Nom")]
        public double? MaxDevToNom { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Piece Temp")]
        public double? MaxPieceTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Pt RMS")]
        public double? MaxPtRMS { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Rel Hum")]
        public double? MaxRelHum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Mean Air Pres")]
        public double? MeanAirPres { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Mean Air Temp")]
        public double? MeanAirTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Mean Dev")]
        public double? MeanDev { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Mean Piece Temp")]
        public double? MeanPieceTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Mean Rel Hum")]
        public double? MeanRelHum { get; set; }

        /// <summary>
        /// The measurement method is a string placed in key order among the statistics, and it has
        /// no Local Plane counterpart.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Min Air Pres")]
        public double? MinAirPres { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Min Air Temp")]
        public double? MinAirTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Min Dev")]
        public double? MinDev { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Min Dev to Meas")]
        public double? MinDevToMeas { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Min Dev to Nom")]
        public double? MinDevToNom { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Min Piece Temp")]
        public double? MinPieceTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Min Rel Hum")]
        public double? MinRelHum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "RMS Dev")]
        public double? RMSDev { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Rejects Outliers")]
        public string RejectsOutliers { get; set; }

        /// <summary>
        /// Standard deviation is stored separately from RMS Dev; this class computes neither from
        /// the other or from the Min, Mean and Max values.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Std Dev")]
        public double? StdDev { get; set; }
    }
}
