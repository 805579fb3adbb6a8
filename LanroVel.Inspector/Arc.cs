/*
 * Holds the results of an arc fit as Json.NET maps them, adding these keys to the members of
 * Feature. Most values are fit statistics in Min, Mean and Max families: deviation, air
 * temperature and pressure, piece temperature and relative humidity, plus RMS and standard
 * deviation. Each is a nullable double, so a statistic the source omits stays null instead of
 * reading as 0. The key in each attribute is what binds the data, so the C# names may change but
 * the strings may not.
 */
namespace LanroVel.Inspector
{
    public class Arc : Feature
    {
        /// <summary>
        /// The best-fit and fit-type settings are kept as raw strings, so any text the source sends
        /// is stored unchanged rather than checked against a fixed set.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "C-S Best-Fit")]
        public string CSBestFit { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "C-S Name")]
        public string CSName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Fit Type")]
        public string FitType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Air Pres")]
        public double? MaxAirPres { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Air Temp")]
        public double? MaxAirTemp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }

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

        /// <summary>
        /// The point count is a nullable long; null means the key was missing, which is different
        /// from a fit reported with 0 points.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "RMS Dev")]
        public double? RMSDev { get; set; }

        /// <summary>
        /// This is a string rather than a bool, so whatever text the JSON holds is kept as is and
        /// no true/false conversion happens.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Rejects Outliers")]
        public string RejectsOutliers { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Std Dev")]
        public double? StdDev { get; set; }
    }
}
