/*
 * Describes a caliper measurement object for Json.NET, adding to MeasurementObject the settings of
 * two tips, extraction and fit parameters, and matching pairs of measured ("Meas ...") and nominal
 * ("Nom ...") contact points and endpoints. Each attribute string is the JSON key; the C# name
 * only has to be a legal identifier. Numbers are nullable, so an absent key reads as null rather
 * than 0, and the members typed XYZ stay null when their key is missing.
 */
namespace LanroVel.Inspector
{
    public class Caliper : MeasurementObject
    {
        /// <summary>
        /// C# identifiers cannot begin with a digit, so keys starting with "1st" and "2nd" bind to
        /// properties prefixed with an underscore, while the attribute string keeps the digit form
        /// used in the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "1st Tip Dir")]
        public string _1stTipDir { get; set; }

        /// <summary>
        /// The key text "1st Tip Heigth" is matched exactly as written, so the string must stay as
        /// it is to keep binding the same JSON key; the same holds for "2nd Tip Heigth" below.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "1st Tip Heigth")]
        public double? _1stTipHeigth { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "1st Tip Rad")]
        public double? _1stTipRad { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "1st Tip Width")]
        public double? _1stTipWidth { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "2nd Tip Dir")]
        public string _2ndTipDir { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "2nd Tip Heigth")]
        public double? _2ndTipHeigth { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "2nd Tip Rad")]
        public double? _2ndTipRad { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "2nd Tip Width")]
        public double? _2ndTipWidth { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Axis Type")]
        public string AxisType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "C-S Name")]
        public string CSName { get; set; }

        /// <summary>
        /// Data is held as a single string; this class does not parse any structure inside it.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Data")]
        public string Data { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Extraction Type")]
        public string ExtractionType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Fit Depth")]
        public double? FitDepth { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Index")]
        public long? Index { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Ang")]
        public double? MaxAng { get; set; }

        /// <summary>
        /// Measured and nominal points come in parallel pairs (1st and 2nd contact point, 1st and
        /// 2nd endpoint), each read from its own key, so a record can carry a nominal point without
        /// its measured counterpart or the reverse.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas 1st Contact Pt")]
        public LanroVel.Inspector.XYZ Meas1stContactPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas 1st Endpoint")]
        public LanroVel.Inspector.XYZ Meas1stEndpoint { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas 2nd Contact Pt")]
        public LanroVel.Inspector.XYZ Meas2ndContactPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas 2nd Endpoint")]
        public LanroVel.Inspector.XYZ Meas2ndEndpoint { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom 1st Contact Pt")]
        public LanroVel.Inspector.XYZ Nom1stContactPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom 1st Endpoint")]
        public LanroVel.Inspector.XYZ Nom1stEndpoint { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom 2nd Contact Pt")]
        public LanroVel.Inspector.XYZ Nom2ndContactPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom 2nd Endpoint")]
        public LanroVel.Inspector.XYZ Nom2ndEndpoint { get; set; }

        /// <summary>
        /// Extraction type, max angle, method and retraction distance likewise each have a nominal
        /// twin; the measured and nominal values are separate keys, and nothing here keeps them
        /// equal.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom Extraction Type")]
        public string NomExtractionType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom Max Ang")]
        public double? NomMaxAng { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom Method")]
        public string NomMethod { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom Retraction Dist")]
        public double? NomRetractionDist { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Object Meas Script")]
        public string ObjectMeasScript { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Orientation")]
        public LanroVel.Inspector.IJK Orientation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Retraction Dist")]
        public double? RetractionDist { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Tip Shape")]
        public string TipShape { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Type")]
        public string Type { get; set; }
    }
}
