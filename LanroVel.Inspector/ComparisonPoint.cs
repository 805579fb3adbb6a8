/*
 * Holds one comparison point for Json.NET, adding to MeasurementObject a nominal position, surface
 * and mean-data directions, filtering settings and deviation statistics. Numeric members are
 * nullable, so values absent from the JSON stay null rather than 0.
 */
namespace LanroVel.Inspector
{
    public class ComparisonPoint : MeasurementObject
    {
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Index")]
        public long? Index { get; set; }

        /// <summary>
        /// The max angle and max distance are nullable doubles read from their own keys; null means
        /// the key was absent, not a limit of 0.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Data-Pt-to-Nom-Surf Ang")]
        public double? MaxDataPtToNomSurfAng { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Max Dist")]
        public double? MaxDist { get; set; }

        /// <summary>
        /// Uses IJK and XYZ without the namespace prefix; both resolve to the same
        /// LanroVel.Inspector types as elsewhere.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Mean Data IJK")]
        public IJK MeanDataIJK { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Nom")]
        public XYZ Nom { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Object Meas Script")]
        public string ObjectMeasScript { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "RMS Dev")]
        public double? RMSDev { get; set; }

        /// <summary>
        /// Sign and tolerance filtering are raw strings, so the JSON text is stored unchanged
        /// rather than mapped to a fixed set.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Sign Filtering")]
        public string SignFiltering { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Std Dev")]
        public double? StdDev { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Surf IJK")]
        public IJK SurfIJK { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Tol Filtering")]
        public string TolFiltering { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Type")]
        public string Type { get; set; }
    }
}
