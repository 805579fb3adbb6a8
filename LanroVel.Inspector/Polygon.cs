using System;
using Newtonsoft.Json;              // For object serialization

namespace LanroVel.Inspector
{
    /// <summary>
    ///     Class Polygon model representation for
    ///     measurement on Inspector.
    /// </summary>
    public class Polygon : Feature
    {
        /// <summary>
        /// Datum Label
        /// </summary>
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel
        {
            // Same key set as Point minus the C-S fields; the JSON labels must match Point's
            // exactly for the shared statistics to bind.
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
            // Nullable so a missing JSON field is distinguishable from a measured zero.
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
            // long? count; a fractional JSON number here fails deserialization rather than
            // rounding.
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
            // Text, not bool, so the raw value from the software is preserved.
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
            // Kept apart from "Max Dev"; the software reports these as distinct fields.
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
            // Null means not reported; zero means a reported empty count.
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
