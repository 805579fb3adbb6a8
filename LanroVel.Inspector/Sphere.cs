using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The Sphere class. Represents a constructed sphere.
    public class Sphere : Feature
    {
        /// <summary>
        /// Gets or sets the Sphere.DatumLabel property.
        /// </summary>
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.FitType property.
        /// </summary>
        [JsonProperty(PropertyName = "Fit Type")]
        public string FitType { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MaxAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Pres")]
        public double? MaxAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MaxAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Air Temp")]
        public double? MaxAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MaxDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev")]
        public double? MaxDev { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MaxDevToMeas property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Meas")]
        public double? MaxDevToMeas { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MaxDevToNom property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Dev to Nom")]
        public double? MaxDevToNom { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MaxPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Piece Temp")]
        public double? MaxPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MaxPtRMS property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Pt RMS")]
        public double? MaxPtRMS { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MaxRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Max Rel Hum")]
        public double? MaxRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MeanAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Air Pres")]
        public double? MeanAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MeanAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Air Temp")]
        public double? MeanAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MeanDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Dev")]
        public double? MeanDev { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MeanPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Piece Temp")]
        public double? MeanPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MeanRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Mean Rel Hum")]
        public double? MeanRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MeasMethod property.
        /// </summary>
        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MinAirPres property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Air Pres")]
        public double? MinAirPres { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MinAirTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Air Temp")]
        public double? MinAirTemp { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MinDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev")]
        public double? MinDev { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MinDevToMeas property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev to Meas")]
        public double? MinDevToMeas { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MinDevToNom property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Dev to Nom")]
        public double? MinDevToNom { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MinPieceTemp property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Piece Temp")]
        public double? MinPieceTemp { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.MinRelHum property.
        /// </summary>
        [JsonProperty(PropertyName = "Min Rel Hum")]
        public double? MinRelHum { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.NoPts property.
        /// </summary>
        [JsonProperty(PropertyName = "No. Pts")]
        public long? NoPts { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.RMSDev property.
        /// </summary>
        [JsonProperty(PropertyName = "RMS Dev")]
        public double? RMSDev { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.RejectsOutliers property.
        /// </summary>
        [JsonProperty(PropertyName = "Rejects Outliers")]
        public string RejectsOutliers { get; set; }

        /// <summary>
        /// Gets or sets the Sphere.StdDev property.
        /// </summary>
        [JsonProperty(PropertyName = "Std Dev")]
        public double? StdDev { get; set; }

    } // End of the Sphere class.

} // End of the 'PolyWorks.Inspector' namespace.
