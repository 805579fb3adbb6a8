using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    using System;


    /// <summary>
    /// Plane feature. It uses the same spaced JSON keys and nullable statistics as Ellipse, without
    /// the Local Plane group. Min, mean and max triples for deviation, air pressure, air
    /// temperature, piece temperature and relative humidity are taken exactly as sent. Nothing here
    /// checks that they are ordered from min to max or that any value is present. No. Pts is long?
    /// so it can hold a large count and stays null when absent, distinct from a count of zero. The
    /// to-Meas and to-Nom deviations are separate keys from Max Dev and Min Dev. Fit Type, Meas
    /// Method and Rejects Outliers are strings passed through without parsing. Datum Label is
    /// declared on each feature type that carries one rather than on Feature, so a new feature type
    /// that needs it must declare it under the same key.
    /// </summary>
    public class Plane:Feature
    {
        /// <summary>
        /// Property Datum Label
        /// </summary>


        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }


        /// <summary>
        /// Property Fit Type
        /// </summary>


        [JsonProperty(PropertyName = "Fit Type")]
        public string FitType { get; set; }


        /// <summary>
        /// Property Max Air Pres
        /// </summary>


        [JsonProperty(PropertyName = "Max Air Pres")]
        public double? MaxAirPres { get; set; }


        /// <summary>
        /// Property Max Air Temp
        /// </summary>


        [JsonProperty(PropertyName = "Max Air Temp")]
        public double? MaxAirTemp { get; set; }


        /// <summary>
        /// Property Max Dev
        /// </summary>


        [JsonProperty(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }


        /// <summary>
        /// Property Max Dev to Meas
        /// </summary>


        [JsonProperty(PropertyName = "Max Dev to Meas")]
        public double? MaxDevToMeas { get; set; }


        /// <summary>
        /// Property Max Dev to Nom
        /// </summary>


        [JsonProperty(PropertyName = "Max Dev to Nom")]
        public double? MaxDevToNom { get; set; }


        /// <summary>
        /// Property Max Piece Temp
        /// </summary>


        [JsonProperty(PropertyName = "Max Piece Temp")]
        public double? MaxPieceTemp { get; set; }


        /// <summary>
        /// Property Max Pt RMS
        /// </summary>


        [JsonProperty(PropertyName = "Max Pt RMS")]
        public double? MaxPtRMS { get; set; }


        /// <summary>
        /// Property Max Rel Hum
        /// </summary>


        [JsonProperty(PropertyName = "Max Rel Hum")]
        public double? MaxRelHum { get; set; }


        /// <summary>
        /// Property Mean Air Pres
        /// </summary>


        [JsonProperty(PropertyName = "Mean Air Pres")]
        public double? MeanAirPres { get; set; }


        /// <summary>
        /// Property Mean Air Temp
        /// </summary>


        [JsonProperty(PropertyName = "Mean Air Temp")]
        public double? MeanAirTemp { get; set; }


        /// <summary>
        /// Property Mean Dev
        /// </summary>


        [JsonProperty(PropertyName = "Mean Dev")]
        public double? MeanDev { get; set; }


        /// <summary>
        /// Property Mean Piece Temp
        /// </summary>


        [JsonProperty(PropertyName = "Mean Piece Temp")]
        public double? MeanPieceTemp { get; set; }


        /// <summary>
        /// Property Mean Rel Hum
        /// </summary>


        [JsonProperty(PropertyName = "Mean Rel Hum")]
        public double? MeanRelHum { get; set; }


        /// <summary>
        /// Property Meas Method
        /// </summary>


        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }


        /// <summary>
        /// Property Min Air Pres
        /// </summary>


        [JsonProperty(PropertyName = "Min Air Pres")]
        public double? MinAirPres { get; set; }


        /// <summary>
        /// Property Min Air Temp
        /// </summary>


        [JsonProperty(PropertyName = "Min Air Temp")]
        public double? MinAirTemp { get; set; }


        /// <summary>
        /// Property Min Dev
        /// </summary>


        [JsonProperty(PropertyName = "Min Dev")]
        public double? MinDev { get; set; }


        /// <summary>
        /// Property Min Dev to Meas
        /// </summary>


        [JsonProperty(PropertyName = "Min Dev to Meas")]
        public double? MinDevToMeas { get; set; }


        /// <summary>
        /// Property Min Dev to Nom
        /// </summary>


        [JsonProperty(PropertyName = "Min Dev to Nom")]
        public double? MinDevToNom { get; set; }


        /// <summary>
        /// Property Min Piece Temp
        /// </summary>


        [JsonProperty(PropertyName = "Min Piece Temp")]
        public double? MinPieceTemp { get; set; }


        /// <summary>
        /// Property Min Rel Hum
        /// </summary>


        [JsonProperty(PropertyName = "Min Rel Hum")]
        public double? MinRelHum { get; set; }


        /// <summary>
        /// Property No. Pts
        /// </summary>


        [JsonProperty(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }


        /// <summary>
        /// Property RMS Dev
        /// </summary>


        [JsonProperty(PropertyName = "RMS Dev")]
        public double? RMSDev { get; set; }


        /// <summary>
        /// Property Rejects Outliers
        /// </summary>


        [JsonProperty(PropertyName = "Rejects Outliers")]
        public string RejectsOutliers { get; set; }


        /// <summary>
        /// Property Std Dev
        /// </summary>


        [JsonProperty(PropertyName = "Std Dev")]
        public double? StdDev { get; set; }

    }
}
