using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IMOpenAPI;

namespace LanroVel.Inspector
{
    // The Rectangle class.
    public class Rectangle : Feature
    {
        /// <summary>
        /// Gets or sets the Rectangle.DatumLabel property.
        /// </summary>
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.FitType property.
        /// </summary>
        [JsonProperty(PropertyName = "Fit Type")]
        public string FitType { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneFitType property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Fit Type")]
        public string LocalPlaneFitType { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMaxAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Air Pres")]
        public double? LocalPlaneMaxAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMaxAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Air Temp")]
        public double? LocalPlaneMaxAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMaxDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Dev")]
        public double? LocalPlaneMaxDev { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMaxPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Piece Temp")]
        public double? LocalPlaneMaxPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMaxPtRMS property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Pt RMS")]
        public double? LocalPlaneMaxPtRMS { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMaxRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Rel Hum")]
        public double? LocalPlaneMaxRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMeanAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Air Pres")]
        public double? LocalPlaneMeanAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMeanAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Air Temp")]
        public double? LocalPlaneMeanAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMeanDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Dev")]
        public double? LocalPlaneMeanDev { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMeanPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Piece Temp")]
        public double? LocalPlaneMeanPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMeanRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Rel Hum")]
        public double? LocalPlaneMeanRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMinAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Air Pres")]
        public double? LocalPlaneMinAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMinAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Air Temp")]
        public double? LocalPlaneMinAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMinDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Dev")]
        public double? LocalPlaneMinDev { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMinPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Piece Temp")]
        public double? LocalPlaneMinPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneMinRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Rel Hum")]
        public double? LocalPlaneMinRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneNoPts property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane No. Pts")]
        public long? LocalPlaneNoPts { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneRMSDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane RMS Dev")]
        public double? LocalPlaneRMSDev { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneRejectsOutliers property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Rejects Outliers")]
        public string LocalPlaneRejectsOutliers { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.LocalPlaneStdDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Std Dev")]
        public double? LocalPlaneStdDev { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MaxAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Pres")]
        public double? MaxAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MaxAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Temp")]
        public double? MaxAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MaxDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MaxDevToMeas property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Meas")]
        public double? MaxDevToMeas { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MaxDevToNom property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Nom")]
        public double? MaxDevToNom { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MaxPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Piece Temp")]
        public double? MaxPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MaxPtRMS property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Pt RMS")]
        public double? MaxPtRMS { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MaxRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Rel Hum")]
        public double? MaxRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MeanAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Air Pres")]
        public double? MeanAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MeanAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Air Temp")]
        public double? MeanAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MeanDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Dev")]
        public double? MeanDev { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MeanPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Piece Temp")]
        public double? MeanPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MeanRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Rel Hum")]
        public double? MeanRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MeasMethod property.
        /// </summary>
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MinAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Air Pres")]
        public double? MinAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MinAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Air Temp")]
        public double? MinAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MinDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev")]
        public double? MinDev { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MinDevToMeas property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev to Meas")]
        public double? MinDevToMeas { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MinDevToNom property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev to Nom")]
        public double? MinDevToNom { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MinPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Piece Temp")]
        public double? MinPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.MinRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Rel Hum")]
        public double? MinRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.NoPts property.
        /// </summary>
        [JsonProperty(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.RMSDev property.
        /// </summary>
        [JsonProperty(PropertyName = "RMS Dev")]
        public double? RMSDev { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.RejectsOutliers property.
        /// </summary>
        [JsonProperty(PropertyName = "Rejects Outliers")]
        public string RejectsOutliers { get; set; }

        /// <summary>
        /// Gets or sets the Rectangle.StdDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Std Dev")]
        public double? StdDev { get; set; }

    } // End of the Rectangle class.

} // End of the 'PolyWorks.Inspector' namespace.
