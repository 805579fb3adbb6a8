using Newtonsoft.Json;

namespace LanroVel.Inspector
{    
    /// <summary>
    /// Base class for geometric features, adding to MeasurementObject the keys shared by Ellipse,
    /// Plane and Pattern. The alignment fields and Object Meas Script are plain strings passed
    /// through unchanged. Type is redeclared separately on FlushGap, which does not derive from
    /// this class.
    /// </summary>
    public class Feature:MeasurementObject
    {
        /// <summary>
        /// Property Feature Data Alignments
        /// </summary>


        [JsonProperty(PropertyName = "Feature Data Alignments")]
        public string FeatureDataAlignments { get; set; }


        /// <summary>
        /// Property Feature Points Data Alignments
        /// </summary>


        [JsonProperty(PropertyName = "Feature Points Data Alignments")]
        public string FeaturePointsDataAlignments { get; set; }


        /// <summary>
        /// Property Object Meas Script
        /// </summary>


        [JsonProperty(PropertyName = "Object Meas Script")]
        public string ObjectMeasScript { get; set; }


        /// <summary>
        /// Property Type
        /// </summary>


        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

    }
}
