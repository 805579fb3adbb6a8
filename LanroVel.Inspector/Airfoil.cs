/*
 * Carries one airfoil record as Json.NET reads and writes it, on top of the members inherited from
 * MeasurementObject. Each property's JsonProperty string, not its C# name, is the JSON key, so
 * keys that hold spaces and hyphens, such as "C-S Name" or "Meas LE Circle Ctr", map onto legal
 * identifiers. Renaming a property leaves the JSON unaffected, but editing the string changes
 * which key it binds. Numeric members are nullable, so a key that is missing or null reads as null
 * rather than 0, and the string, XYZ and IJK members likewise stay null when their key is absent.
 */
namespace LanroVel.Inspector
{
    public class Airfoil : MeasurementObject
    {
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "C-S Name")]
        public string CSName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Datum IJK")]
        public LanroVel.Inspector.IJK DatumIJK { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Edges")]
        public string Edges { get; set; }

        /// <summary>
        /// Idx is a nullable 64-bit integer, unlike the doubles around it, so whole-number values
        /// up to long's range are kept exactly.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Idx")]
        public long? Idx { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "LE Shape")]
        public string LEShape { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Ctrd")]
        public LanroVel.Inspector.XYZ MeasCtrd { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas LE Circle Ctr")]
        public LanroVel.Inspector.XYZ MeasLECircleCtr { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas LE Pt")]
        public LanroVel.Inspector.XYZ MeasLEPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas LE Tg Pt")]
        public LanroVel.Inspector.XYZ MeasLETgPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Max Thk Pt")]
        public LanroVel.Inspector.XYZ MeasMaxThkPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas SEC Ctr")]
        public LanroVel.Inspector.XYZ MeasSECCtr { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Stacking Pt")]
        public LanroVel.Inspector.XYZ MeasStackingPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas TE Circle Ctr")]
        public LanroVel.Inspector.XYZ MeasTECircleCtr { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas TE Pt")]
        public LanroVel.Inspector.XYZ MeasTEPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas TE Tg Pt")]
        public LanroVel.Inspector.XYZ MeasTETgPt { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Zone Ctr")]
        public LanroVel.Inspector.XYZ MeasZoneCtr { get; set; }

        /// <summary>
        /// Zone height and width are plain numbers, each paired with an IJK member under its own
        /// key ("Meas Zone Height IJK", "Meas Zone Width IJK"); the two are read independently, so
        /// one may be present while its partner is null.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Zone Height")]
        public double? MeasZoneHeight { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Zone Height IJK")]
        public LanroVel.Inspector.IJK MeasZoneHeightIJK { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Zone IJK")]
        public LanroVel.Inspector.IJK MeasZoneIJK { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Zone Width")]
        public double? MeasZoneWidth { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Meas Zone Width IJK")]
        public LanroVel.Inspector.IJK MeasZoneWidthIJK { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom Method")]
        public string NomMethod { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Object Meas Script")]
        public string ObjectMeasScript { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "TE Shape")]
        public string TEShape { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Type")]
        public string Type { get; set; }
    }
}
