/*
 * Vector feature results read from JSON on top of Feature, in two parallel groups: one whose keys
 * start with "Local Plane" and one without the prefix. Each group has a fit type, an
 * outlier-rejection flag, a point count, RMS and standard deviation, max point RMS, and the
 * minimum, mean and maximum of deviation, air pressure, air temperature, piece temperature and
 * relative humidity. Only the unprefixed group adds deviation-to-measured and deviation-to-nominal
 * extremes and a measurement method. Every number is nullable, so an absent key leaves null
 * instead of zero.
 */
using Newtonsoft.Json;
using System;

namespace LanroVel.Inspector
{
    public class Vector : Feature
    {
        /// <summary>
        /// Keys contain hyphens and spaces, so each property names its JSON key explicitly. The
        /// coordinate-system name, the best-fit setting and the datum label are all kept as plain
        /// strings.
        /// </summary>
        [JsonProperty(PropertyName = "C-S Best-Fit")]
        public string CSBestFit { get; set; }
        [JsonProperty(PropertyName = "C-S Name")]
        public string CSName { get; set; }
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }
        /// <summary>
        /// Properties follow the alphabetical order of their JSON keys, which puts the unprefixed
        /// FitType before the whole Local Plane block.
        /// </summary>
        [JsonProperty(PropertyName = "Fit Type")]
        public string FitType { get; set; }
        /// <summary>
        /// The Local Plane block mirrors the unprefixed one below it, key for key, except for the
        /// To Meas and To Nom extremes and Meas Method. When a key is added to one group, the other
        /// group may need the same key.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Fit Type")]
        public string LocalPlaneFitType { get; set; }
        [JsonProperty(PropertyName = "Local Plane Max Air Pres")]
        public double? LocalPlaneMaxAirPres { get; set; }
        [JsonProperty(PropertyName = "Local Plane Max Air Temp")]
        public double? LocalPlaneMaxAirTemp { get; set; }
        [JsonProperty(PropertyName = "Local Plane Max Dev")]
        public double? LocalPlaneMaxDev { get; set; }
        [JsonProperty(PropertyName = "Local Plane Max Piece Temp")]
        public double? LocalPlaneMaxPieceTemp { get; set; }
        [JsonProperty(PropertyName = "Local Plane Max Pt RMS")]
        public double? LocalPlaneMaxPtRMS { get; set; }
        [JsonProperty(PropertyName = "Local Plane Max Rel Hum")]
        public double? LocalPlaneMaxRelHum { get; set; }
        [JsonProperty(PropertyName = "Local Plane Mean Air Pres")]
        public double? LocalPlaneMeanAirPres { get; set; }
        [JsonProperty(PropertyName = "Local Plane Mean Air Temp")]
        public double? LocalPlaneMeanAirTemp { get; set; }
        [JsonProperty(PropertyName = "Local Plane Mean Dev")]
        public double? LocalPlaneMeanDev { get; set; }
        [JsonProperty(PropertyName = "Local Plane Mean Piece Temp")]
        public double? LocalPlaneMeanPieceTemp { get; set; }
        [JsonProperty(PropertyName = "Local Plane Mean Rel Hum")]
        public double? LocalPlaneMeanRelHum { get; set; }
        [JsonProperty(PropertyName = "Local Plane Min Air Pres")]
        public double? LocalPlaneMinAirPres { get; set; }
        [JsonProperty(PropertyName = "Local Plane Min Air Temp")]
        public double? LocalPlaneMinAirTemp { get; set; }
        [JsonProperty(PropertyName = "Local Plane Min Dev")]
        public double? LocalPlaneMinDev { get; set; }
        [JsonProperty(PropertyName = "Local Plane Min Piece Temp")]
        public double? LocalPlaneMinPieceTemp { get; set; }
        [JsonProperty(PropertyName = "Local Plane Min Rel Hum")]
        public double? LocalPlaneMinRelHum { get; set; }
        /// <summary>
        /// Point counts in both groups are long?, not double?.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane No. Pts")]
        public long? LocalPlaneNoPts { get; set; }        
        [JsonProperty(PropertyName = "Local Plane RMS Dev")]
        public double? LocalPlaneRMSDev { get; set; }
        /// <summary>
        /// Rejects Outliers is a string in both groups. No bool conversion happens here, so compare
        /// the text as sent.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Rejects Outliers")]
        public string LocalPlaneRejectsOutliers { get; set; }
        [JsonProperty(PropertyName = "Local Plane Std Dev")]
        public double? LocalPlaneStdDev { get; set; }
        [JsonProperty(PropertyName = "Max Air Pres")]
        public double? MaxAirPres { get; set; }
        [JsonProperty(PropertyName = "Max Air Temp")]
        public double? MaxAirTemp { get; set; }
        [JsonProperty(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }
        /// <summary>
        /// The To Meas and To Nom extremes exist only in the unprefixed group and have no Local
        /// Plane counterparts.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Meas")]
        public double? MaxDevToMeas { get; set; }
        [JsonProperty(PropertyName = "Max Dev to Nom")]
        public double? MaxDevToNom { get; set; }
        [JsonProperty(PropertyName = "Max Piece Temp")]
        public double? MaxPieceTemp { get; set; }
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
        /// Meas Method also has no Local Plane counterpart.
        /// </summary>
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }
        [JsonProperty(PropertyName = "Min Air Pres")]
        public double? MinAirPres { get; set; }
        [JsonProperty(PropertyName = "Min Air Temp")]
        public double? MinAirTemp { get; set; }
        [JsonProperty(PropertyName = "Min Dev")]
        public double? MinDev { get; set; }
        [JsonProperty(PropertyName = "Min Dev to Meas")]
        public double? MinDevToMeas { get; set; }
        [JsonProperty(PropertyName = "Min Dev to Nom")]
        public double? MinDevToNom { get; set; }
        [JsonProperty(PropertyName = "Min Piece Temp")]
        public double? MinPieceTemp { get; set; }
        [JsonProperty(PropertyName = "Min Rel Hum")]
        public double? MinRelHum { get; set; }
        [JsonProperty(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }        
        [JsonProperty(PropertyName = "RMS Dev")]
        public double? RMSDev { get; set; }
        /// <summary>
        /// This is the unprefixed counterpart of LocalPlaneRejectsOutliers and is also kept as raw
        /// text.
        /// </summary>
        [JsonProperty(PropertyName = "Rejects Outliers")]
        public string RejectsOutliers { get; set; }        
        [JsonProperty(PropertyName = "Std Dev")]
        public double? StdDev { get; set; }

    }
}
