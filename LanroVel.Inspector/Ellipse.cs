using Newtonsoft.Json;

namespace LanroVel.Inspector
{



    public class Ellipse:Feature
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
        /// Property Local Plane Fit Type
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Fit Type")]
        public string LocalPlaneFitType { get; set; }


        /// <summary>
        /// Property Local Plane Max Air Pres
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Max Air Pres")]
        public double? LocalPlaneMaxAirPres { get; set; }


        /// <summary>
        /// Property Local Plane Max Air Temp
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Max Air Temp")]
        public double? LocalPlaneMaxAirTemp { get; set; }


        /// <summary>
        /// Property Local Plane Max Dev
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Max Dev")]
        public double? LocalPlaneMaxDev { get; set; }


        /// <summary>
        /// Property Local Plane Max Piece Temp
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Max Piece Temp")]
        public double? LocalPlaneMaxPieceTemp { get; set; }


        /// <summary>
        /// Property Local Plane Max Pt RMS
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Max Pt RMS")]
        public double? LocalPlaneMaxPtRMS { get; set; }


        /// <summary>
        /// Property Local Plane Max Rel Hum
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Max Rel Hum")]
        public double? LocalPlaneMaxRelHum { get; set; }


        /// <summary>
        /// Property Local Plane Mean Air Pres
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Mean Air Pres")]
        public double? LocalPlaneMeanAirPres { get; set; }


        /// <summary>
        /// Property Local Plane Mean Air Temp
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Mean Air Temp")]
        public double? LocalPlaneMeanAirTemp { get; set; }


        /// <summary>
        /// Property Local Plane Mean Dev
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Mean Dev")]
        public double? LocalPlaneMeanDev { get; set; }


        /// <summary>
        /// Property Local Plane Mean Piece Temp
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Mean Piece Temp")]
        public double? LocalPlaneMeanPieceTemp { get; set; }


        /// <summary>
        /// Property Local Plane Mean Rel Hum
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Mean Rel Hum")]
        public double? LocalPlaneMeanRelHum { get; set; }


        /// <summary>
        /// Property Local Plane Min Air Pres
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Min Air Pres")]
        public double? LocalPlaneMinAirPres { get; set; }


        /// <summary>
        /// Property Local Plane Min Air Temp
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Min Air Temp")]
        public double? LocalPlaneMinAirTemp { get; set; }


        /// <summary>
        /// Property Local Plane Min Dev
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Min Dev")]
        public double? LocalPlaneMinDev { get; set; }


        /// <summary>
        /// Property Local Plane Min Piece Temp
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Min Piece Temp")]
        public double? LocalPlaneMinPieceTemp { get; set; }


        /// <summary>
        /// Property Local Plane Min Rel Hum
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Min Rel Hum")]
        public double? LocalPlaneMinRelHum { get; set; }


        /// <summary>
        /// Property Local Plane No. Pts
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane No. Pts")]
        public long? LocalPlaneNoPts { get; set; }


        /// <summary>
        /// Property Local Plane RMS Dev
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane RMS Dev")]
        public double? LocalPlaneRMSDev { get; set; }


        /// <summary>
        /// Property Local Plane Rejects Outliers
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Rejects Outliers")]
        public string LocalPlaneRejectsOutliers { get; set; }


        /// <summary>
        /// Property Local Plane Std Dev
        /// </summary>


        [JsonProperty(PropertyName = "Local Plane Std Dev")]
        public double? LocalPlaneStdDev { get; set; }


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
