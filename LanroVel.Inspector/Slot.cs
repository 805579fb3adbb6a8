using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The Slot class.
    public class Slot : Feature
    {
        /// <summary>
        /// Gets or sets the Slot.CSBestFit property.
        /// </summary>
        [JsonProperty(PropertyName = "C-S Best-Fit")]
        public string CSBestFit { get; set; }

        /// <summary>
        /// Gets or sets the Slot.CSName property.
        /// </summary>
        [JsonProperty(PropertyName = "C-S Name")]
        public string CSName { get; set; }

        /// <summary>
        /// Gets or sets the Slot.DatumLabel property.
        /// </summary>
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }

        /// <summary>
        /// Gets or sets the Slot.FitType property.
        /// </summary>
        [JsonProperty(PropertyName = "Fit Type")]
        public string FitType { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneFitType property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Fit Type")]
        public string LocalPlaneFitType { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMaxAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Air Pres")]
        public double? LocalPlaneMaxAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMaxAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Air Temp")]
        public double? LocalPlaneMaxAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMaxDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Dev")]
        public double? LocalPlaneMaxDev { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMaxPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Piece Temp")]
        public double? LocalPlaneMaxPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMaxPtRMS property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Pt RMS")]
        public double? LocalPlaneMaxPtRMS { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMaxRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Rel Hum")]
        public double? LocalPlaneMaxRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMeanAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Air Pres")]
        public double? LocalPlaneMeanAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMeanAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Air Temp")]
        public double? LocalPlaneMeanAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMeanDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Dev")]
        public double? LocalPlaneMeanDev { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMeanPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Piece Temp")]
        public double? LocalPlaneMeanPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMeanRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Rel Hum")]
        public double? LocalPlaneMeanRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMinAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Air Pres")]
        public double? LocalPlaneMinAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMinAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Air Temp")]
        public double? LocalPlaneMinAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMinDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Dev")]
        public double? LocalPlaneMinDev { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMinPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Piece Temp")]
        public double? LocalPlaneMinPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneMinRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Rel Hum")]
        public double? LocalPlaneMinRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneNoPts property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane No. Pts")]
        public long? LocalPlaneNoPts { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneRMSDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane RMS Dev")]
        public double? LocalPlaneRMSDev { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneRejectsOutliers property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Rejects Outliers")]
        public string LocalPlaneRejectsOutliers { get; set; }

        /// <summary>
        /// Gets or sets the Slot.LocalPlaneStdDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Std Dev")]
        public double? LocalPlaneStdDev { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MaxAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Pres")]
        public double? MaxAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MaxAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Temp")]
        public double? MaxAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MaxDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MaxDevToMeas property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Meas")]
        public double? MaxDevToMeas { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MaxDevToNom property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Nom")]
        public double? MaxDevToNom { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MaxPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Piece Temp")]
        public double? MaxPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MaxPtRMS property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Pt RMS")]
        public double? MaxPtRMS { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MaxRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Rel Hum")]
        public double? MaxRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MeanAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Air Pres")]
        public double? MeanAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MeanAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Air Temp")]
        public double? MeanAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MeanDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Dev")]
        public double? MeanDev { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MeanPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Piece Temp")]
        public double? MeanPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MeanRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Rel Hum")]
        public double? MeanRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MeasMethod property.
        /// </summary>
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MinAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Air Pres")]
        public double? MinAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MinAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Air Temp")]
        public double? MinAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MinDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev")]
        public double? MinDev { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MinDevToMeas property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev to Meas")]
        public double? MinDevToMeas { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MinDevToNom property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev to Nom")]
        public double? MinDevToNom { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MinPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Piece Temp")]
        public double? MinPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Slot.MinRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Rel Hum")]
        public double? MinRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Slot.NoPts property.
        /// </summary>
        [JsonProperty(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }

        /// <summary>
        /// Gets or sets the Slot.RMSDev property.
        /// </summary>
        [JsonProperty(PropertyName = "RMS Dev")]
        public double? RMSDev { get; set; }

        /// <summary>
        /// Gets or sets the Slot.RejectsOutliers property.
        /// </summary>
        [JsonProperty(PropertyName = "Rejects Outliers")]
        public string RejectsOutliers { get; set; }

        /// <summary>
        /// Gets or sets the Slot.StdDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Std Dev")]
        public double? StdDev { get; set; }

    } // End of the Slot class.

} // End of the 'PolyWorks.Inspector' namespace.
