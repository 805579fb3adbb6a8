/*
 * Holds a cone feature's fit and measurement statistics as Json.NET reads or writes them. Each
 * property is bound by JsonProperty to a key whose spaces or dots a C# name cannot carry. The
 * values form two parallel groups: keys prefixed "Local Plane", and the same kind of statistics
 * without the prefix. Each group gives min, mean and max for deviation, air pressure, air
 * temperature, piece temperature and relative humidity. Numbers are nullable, so a key that is
 * missing or null in the JSON leaves null, never a misleading zero.
 */
using Newtonsoft.Json;
using System;

namespace LanroVel.Inspector
{
    public class Cone : Feature
    {
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }

        /// <summary>
        /// Fit Type is kept as a plain string, not an enum, so any string value in the JSON is
        /// stored unchecked.
        /// </summary>
        [JsonProperty(PropertyName = "Fit Type")]
        public string FitType { get; set; }

        [JsonProperty(PropertyName = "Local Plane Fit Type")]
        public string LocalPlaneFitType { get; set; }

        /// <summary>
        /// The Local Plane group is stored apart from the unprefixed group further down, and each
        /// property is filled only from its own key.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Air Pres")]
        public Nullable<double> LocalPlaneMaxAirPres { get; set; }

        [JsonProperty(PropertyName = "Local Plane Max Air Temp")]
        public Nullable<double> LocalPlaneMaxAirTemp { get; set; }

        [JsonProperty(PropertyName = "Local Plane Max Dev")]
        public Nullable<double> LocalPlaneMaxDev { get; set; }

        [JsonProperty(PropertyName = "Local Plane Max Piece Temp")]
        public Nullable<double> LocalPlaneMaxPieceTemp { get; set; }

        /// <summary>
        /// Pt RMS appears only as a maximum in this group. There is no min or mean key for it.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Max Pt RMS")]
        public Nullable<double> LocalPlaneMaxPtRMS { get; set; }

        [JsonProperty(PropertyName = "Local Plane Max Rel Hum")]
        public Nullable<double> LocalPlaneMaxRelHum { get; set; }

        [JsonProperty(PropertyName = "Local Plane Mean Air Pres")]
        public Nullable<double> LocalPlaneMeanAirPres { get; set; }

        [JsonProperty(PropertyName = "Local Plane Mean Air Temp")]
        public Nullable<double> LocalPlaneMeanAirTemp { get; set; }

        [JsonProperty(PropertyName = "Local Plane Mean Dev")]
        public Nullable<double> LocalPlaneMeanDev { get; set; }

        [JsonProperty(PropertyName = "Local Plane Mean Piece Temp")]
        public Nullable<double> LocalPlaneMeanPieceTemp { get; set; }

        [JsonProperty(PropertyName = "Local Plane Mean Rel Hum")]
        public Nullable<double> LocalPlaneMeanRelHum { get; set; }

        [JsonProperty(PropertyName = "Local Plane Min Air Pres")]
        public Nullable<double> LocalPlaneMinAirPres { get; set; }

        [JsonProperty(PropertyName = "Local Plane Min Air Temp")]
        public Nullable<double> LocalPlaneMinAirTemp { get; set; }

        [JsonProperty(PropertyName = "Local Plane Min Dev")]
        public Nullable<double> LocalPlaneMinDev { get; set; }

        [JsonProperty(PropertyName = "Local Plane Min Piece Temp")]
        public Nullable<double> LocalPlaneMinPieceTemp { get; set; }

        [JsonProperty(PropertyName = "Local Plane Min Rel Hum")]
        public Nullable<double> LocalPlaneMinRelHum { get; set; }

        /// <summary>
        /// The local plane point count is the only integer in this group; all the other numeric
        /// local plane values are doubles.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane No. Pts")]
        public Nullable<long> LocalPlaneNoPts { get; set; }

        /// <summary>
        /// RMS Dev and Std Dev come from separate keys, and neither is derived from the other here.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane RMS Dev")]
        public Nullable<double> LocalPlaneRMSDev { get; set; }

        /// <summary>
        /// Rejects Outliers is a string rather than a bool, so callers must interpret the stored
        /// text themselves.
        /// </summary>
        [JsonProperty(PropertyName = "Local Plane Rejects Outliers")]
        public string LocalPlaneRejectsOutliers { get; set; }

        [JsonProperty(PropertyName = "Local Plane Std Dev")]
        public Nullable<double> LocalPlaneStdDev { get; set; }

        /// <summary>
        /// The unprefixed group starts here. Besides the local plane measures, it adds Max and Min
        /// Dev to Meas and to Nom, which have no local plane counterpart.
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Pres")]
        public Nullable<double> MaxAirPres { get; set; }

        [JsonProperty(PropertyName = "Max Air Temp")]
        public Nullable<double> MaxAirTemp { get; set; }

        [JsonProperty(PropertyName = "Max Dev")]
        public Nullable<double> MaxDev { get; set; }

        /// <summary>
        /// Deviation to the measured and to the nominal geometry are two separate keys, each with
        /// its own max and min.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Meas")]
        public Nullable<double> MaxDevToMeas { get; set; }

        [JsonProperty(PropertyName = "Max Dev to Nom")]
        public Nullable<double> MaxDevToNom { get; set; }

        [JsonProperty(PropertyName = "Max Piece Temp")]
        public Nullable<double> MaxPieceTemp { get; set; }

        [JsonProperty(PropertyName = "Max Pt RMS")]
        public Nullable<double> MaxPtRMS { get; set; }

        [JsonProperty(PropertyName = "Max Rel Hum")]
        public Nullable<double> MaxRelHum { get; set; }

        [JsonProperty(PropertyName = "Mean Air Pres")]
        public Nullable<double> MeanAirPres { get; set; }

        [JsonProperty(PropertyName = "Mean Air Temp")]
        public Nullable<double> MeanAirTemp { get; set; }

        [JsonProperty(PropertyName = "Mean Dev")]
        public Nullable<double> MeanDev { get; set; }

        [JsonProperty(PropertyName = "Mean Piece Temp")]
        public Nullable<double> MeanPieceTemp { get; set; }

        [JsonProperty(PropertyName = "Mean Rel Hum")]
        public Nullable<double> MeanRelHum { get; set; }

        /// <summary>
        /// Meas Method is the only non-statistic string in the unprefixed group.
        /// </summary>
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        [JsonProperty(PropertyName = "Min Air Pres")]
        public Nullable<double> MinAirPres { get; set; }

        [JsonProperty(PropertyName = "Min Air Temp")]
        public Nullable<double> MinAirTemp { get; set; }

        [JsonProperty(PropertyName = "Min Dev")]
        public Nullable<double> MinDev { get; set; }

        [JsonProperty(PropertyName = "Min Dev to Meas")]
        public Nullable<double> MinDevToMeas { get; set; }

        [JsonProperty(PropertyName = "Min Dev to Nom")]
        public Nullable<double> MinDevToNom { get; set; }

        [JsonProperty(PropertyName = "Min Piece Temp")]
        public Nullable<double> MinPieceTemp { get; set; }

        [JsonProperty(PropertyName = "Min Rel Hum")]
        public Nullable<double> MinRelHum { get; set; }

        /// <summary>
        /// The "No. Pts" key contains a dot, which is why the explicit JsonProperty name is needed;
        /// it has the same long type as LocalPlaneNoPts.
        /// </summary>
        [JsonProperty(PropertyName = "No. Pts")]
        public Nullable<long> NoPts { get; set; }

        [JsonProperty(PropertyName = "RMS Dev")]
        public Nullable<double> RMSDev { get; set; }

        /// <summary>
        /// Like its local plane twin, Rejects Outliers is kept as text.
        /// </summary>
        [JsonProperty(PropertyName = "Rejects Outliers")]
        public string RejectsOutliers { get; set; }

        [JsonProperty(PropertyName = "Std Dev")]
        public Nullable<double> StdDev { get; set; }
    }
}
