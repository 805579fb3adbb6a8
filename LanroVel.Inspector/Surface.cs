/*
 * Surface feature statistics read from JSON on top of Feature. They cover the minimum, mean and
 * maximum of air pressure, air temperature, piece temperature and relative humidity, along with
 * deviation figures, a point count and the measurement method. Every number is nullable, so a key
 * missing from the payload leaves its property null instead of zero.
 */
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class Surface : Feature
    {
        /// <summary>
        /// Each PropertyName is the exact JSON key, spaces included. A key that stops matching
        /// leaves its property null without raising an error.
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Pres")]
        public double? MaxAirPres { get; set; }
        [JsonProperty(PropertyName = "Max Air Temp")]
        public double? MaxAirTemp { get; set; }
        [JsonProperty(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }
        /// <summary>
        /// "Max Dev to Nom" is a separate key from "Max Dev". It has a Min partner but no Mean one.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Nom")]
        public double? MaxDevToNom { get; set; }
        [JsonProperty(PropertyName = "Max Piece Temp")]
        public double? MaxPieceTemp { get; set; }
        /// <summary>
        /// "Max Pt RMS" has no Min or Mean partner in this class.
        /// </summary>
        [JsonProperty(PropertyName = "Max Pt RMS")]
        public double? MaxPtRMS { get; set; }
        [JsonProperty(PropertyName = "Max Rel Hum")]
        public double? MaxRelHum { get; set; }
        [JsonProperty(PropertyName = "Mean Air Pres")]
        public double? MeanAirPres { get; set; }
        [JsonProperty(PropertyName = "Mean Air Temp")]
        public double? MeanAirTemp { get; set; }
        [JsonProperty(PropertyName = "Mean Dev")]
        public double? MeanDev { get; set; }
        [JsonProperty(PropertyName = "Mean Piece Temp")]
        public double? MeanPieceTemp { get; set; }
        [JsonProperty(PropertyName = "Mean Rel Hum")]
        public double? MeanRelHum { get; set; }
        /// <summary>
        /// The only string value here; it is kept as sent.
        /// </summary>
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }
        [JsonProperty(PropertyName = "Min Air Pres")]
        public double? MinAirPres { get; set; }
        [JsonProperty(PropertyName = "Min Air Temp")]
        public double? MinAirTemp { get; set; }
        [JsonProperty(PropertyName = "Min Dev")]
        public double? MinDev { get; set; }
        [JsonProperty(PropertyName = "Min Dev to Nom")]
        public double? MinDevToNom { get; set; }
        [JsonProperty(PropertyName = "Min Piece Temp")]
        public double? MinPieceTemp { get; set; }
        [JsonProperty(PropertyName = "Min Rel Hum")]
        public double? MinRelHum { get; set; }
        /// <summary>
        /// The point count is an integer type, unlike the double? statistics around it.
        /// </summary>
        [JsonProperty(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }        
        /// <summary>
        /// RMS Dev and Std Dev come as single values, not as min/mean/max triples.
        /// </summary>
        [JsonProperty(PropertyName = "RMS Dev")]
        public double? RMSDev { get; set; }     
        [JsonProperty(PropertyName = "Std Dev")]
        public double? StdDev { get; set; }
    }
}
