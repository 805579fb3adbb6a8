using System;
using Newtonsoft.Json;              // For object serialization

namespace LanroVel.Inspector
{
    /// <summary>
    ///     Class Point model representation for
    ///     measurement on Inspector.
    /// </summary>
    public class Point : Feature
    {
        /// <summary>
        /// C-S Best-Fit
        /// </summary>
        [JsonProperty(PropertyName = "C-S Best-Fit") ]
        public string CSBestFit
        {
            // The JSON key is the inspection software's field label, spaces and punctuation
            // included, so renaming the C# property is safe but changing the PropertyName string
            // breaks the mapping.
            get;
            set;
        }

        /// <summary>
        /// C-S Name
        /// </summary>
        [JsonProperty(PropertyName = "C-S Name")]
        public string CSName
        {
            get;
            set;
        }

        /// <summary>
        /// Datum Label
        /// </summary>
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel
        {
            get;
            set;
        }

        /// <summary>
        /// Fit Type
        /// </summary>
        [JsonProperty(PropertyName = "Fit Type")]
        public string FitType
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Fit Type
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Fit Type")]
        public string LocalPlaneFitType
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Max Air Pres
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Air Pres")]
        public double? LocalPlaneMaxAirPres
        {
            // Statistics are nullable so a field absent from the JSON stays null instead of
            // reading as 0, which would look like a real measured value.
            get;
            set;
        }

        /// <summary>
        /// Local Plane Max Air Temp
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Air Temp")]
        public double? LocalPlaneMaxAirTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Max Dev
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Dev")]
        public double? LocalPlaneMaxDev
        {
            // The "Local Plane" group repeats the feature-wide statistics for the local plane fit;
            // keep each pair in step when adding or removing fields.
            get;
            set;
        }

        /// <summary>
        /// Local Plane Max Piece Temp
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Piece Temp")]
        public double? LocalPlaneMaxPieceTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Max Pt RMS
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Pt RMS")]
        public double? LocalPlaneMaxPtRMS
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Max Rel Hum
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Rel Hum")]
        public double? LocalPlaneMaxRelHum
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Mean Air Pres
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Air Pres")]
        public double? LocalPlaneMeanAirPres
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Mean Air Temp
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Air Temp")]
        public double? LocalPlaneMeanAirTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Mean Dev
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Dev")]
        public double? LocalPlaneMeanDev
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Mean Piece Temp
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Piece Temp")]
        public double? LocalPlaneMeanPieceTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Mean Rel Hum
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Mean Rel Hum")]
        public double? LocalPlaneMeanRelHum
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Min Air Pres
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Air Pres")]
        public double? LocalPlaneMinAirPres
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Min Air Temp
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Air Temp")]
        public double? LocalPlaneMinAirTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Min Dev
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Dev")]
        public double? LocalPlaneMinDev
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Min Piece Temp
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Piece Temp")]
        public double? LocalPlaneMinPieceTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Min Rel Hum
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Min Rel Hum")]
        public double? LocalPlaneMinRelHum
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane No. Pts
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane No. Pts")]
        public long? LocalPlaneNoPts
        {
            // Point counts use long? rather than double?, so a JSON value with a fractional part
            // fails to deserialize here.
            get;
            set;
        }

        /// <summary>
        /// Local Plane RMS Dev
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane RMS Dev")]
        public double? LocalPlaneRMSDev
        {
            get;
            set;
        }

        /// <summary>
        /// Local Plane Rejects Outliers
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Rejects Outliers")]
        public string LocalPlaneRejectsOutliers
        {
            // Outlier rejection is carried as text, not bool, so whatever wording the software
            // sends passes through unparsed.
            get;
            set;
        }

        /// <summary>
        /// Local Plane Std Dev
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Std Dev")]
        public double? LocalPlaneStdDev
        {
            get;
            set;
        }

        /// <summary>
        /// Max Air Pres
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Pres")]
        public double? MaxAirPres
        {
            get;
            set;
        }

        /// <summary>
        /// Max Air Temp
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Temp")]
        public double? MaxAirTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Max Dev
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev")]
        public double? MaxDev
        {
            get;
            set;
        }

        /// <summary>
        /// Max Dev to Meas
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Meas")]
        public double? MaxDevToMeas
        {
            // "to Meas" and "to Nom" are separate keys from plain "Max Dev"; all three can be
            // present at once and are not derived from one another.
            get;
            set;
        }

        /// <summary>
        /// Max Dev to Nom
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Nom")]
        public double? MaxDevToNom
        {
            get;
            set;
        }

        /// <summary>
        /// Max Piece Temp
        /// </summary>
        [JsonProperty(PropertyName = "Max Piece Temp")]
        public double? MaxPieceTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Max Pt RMS
        /// </summary>
        [JsonProperty(PropertyName = "Max Pt RMS")]
        public double? MaxPtRMS
        {
            get;
            set;
        }

        /// <summary>
        /// Max Rel Hum
        /// </summary>
        [JsonProperty(PropertyName = "Max Rel Hum")]
        public double? MaxRelHum
        {
            get;
            set;
        }

        /// <summary>
        /// Mean Air Pres
        /// </summary>
        [JsonProperty(PropertyName = "Mean Air Pres")]
        public double? MeanAirPres
        {
            get;
            set;
        }

        /// <summary>
        /// Mean Air Temp
        /// </summary>
        [JsonProperty(PropertyName = "Mean Air Temp")]
        public double? MeanAirTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Mean Dev
        /// </summary>
        [JsonProperty(PropertyName = "Mean Dev")]
        public double? MeanDev
        {
            get;
            set;
        }

        /// <summary>
        /// Mean Piece Temp
        /// </summary>
        [JsonProperty(PropertyName = "Mean Piece Temp")]
        public double? MeanPieceTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Mean Rel Hum
        /// </summary>
        [JsonProperty(PropertyName = "Mean Rel Hum")]
        public double? MeanRelHum
        {
            get;
            set;
        }

        /// <summary>
        /// Meas Method
        /// </summary>
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod
        {
            get;
            set;
        }

        /// <summary>
        /// Min Air Pres
        /// </summary>
        [JsonProperty(PropertyName = "Min Air Pres")]
        public double? MinAirPres
        {
            get;
            set;
        }

        /// <summary>
        /// Min Air Temp
        /// </summary>
        [JsonProperty(PropertyName = "Min Air Temp")]
        public double? MinAirTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Min Dev
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev")]
        public double? MinDev
        {
            get;
            set;
        }

        /// <summary>
        /// Min Dev to Meas
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev to Meas")]
        public double? MinDevToMeas
        {
            get;
            set;
        }

        /// <summary>
        /// Min Dev to Nom
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev to Nom")]
        public double? MinDevToNom
        {
            get;
            set;
        }

        /// <summary>
        /// Min Piece Temp
        /// </summary>
        [JsonProperty(PropertyName = "Min Piece Temp")]
        public double? MinPieceTemp
        {
            get;
            set;
        }

        /// <summary>
        /// Min Rel Hum
        /// </summary>
        [JsonProperty(PropertyName = "Min Rel Hum")]
        public double? MinRelHum
        {
            get;
            set;
        }

        /// <summary>
        /// No. Pts
        /// </summary>
        [JsonProperty(PropertyName = "No. Pts")]
        public long? NoPts
        {
            // Null means the count was not reported; zero is a reported count of no points.
            get;
            set;
        }

        /// <summary>
        /// RMS Dev
        /// </summary>
        [JsonProperty(PropertyName = "RMS Dev")]
        public double? RMSDev
        {
            get;
            set;
        }

        /// <summary>
        /// Rejects Outliers
        /// </summary>
        [JsonProperty(PropertyName = "Rejects Outliers")]
        public string RejectsOutliers
        {
            // Kept as a string like LocalPlaneRejectsOutliers; comparing against a literal depends
            // on the exact text the software returns.
            get;
            set;
        }

        /// <summary>
        /// Std Dev
        /// </summary>
        [JsonProperty(PropertyName = "Std Dev")]
        public double? StdDev
        {
            get;
            set;
        }
    }
}
