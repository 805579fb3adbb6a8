/*
 * Holds a dimension's JSON-mapped values: nominal and measured numbers, a Deviation, tolerance,
 * pass/fail test strings and datum references. Numeric and date fields are nullable, so keys that
 * are absent or null stay null. The one method picks which control name to report, preferring the
 * internal one.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization.Json;
using System.Net.Http.Headers;

namespace LanroVel.Inspector
{
    public class Dimension : Resource
    {
        /// <summary>
        /// The tolerance percentage is a nullable int, while the other numbers here are doubles.
        /// </summary>
        [JsonProperty(PropertyName = "% Tol")]
        public Nullable<int> PercentTol { get; set; }

        [JsonProperty(PropertyName = "Char Name")]
        public string CharName { get; set; }

        [JsonProperty(PropertyName = "Char No.")]
        public string CharNo { get; set; }

        [JsonProperty(PropertyName = "Composite")]
        public string Composite { get; set; }

        [JsonProperty(PropertyName = "Control")]
        public string Control { get; set; }

        [JsonProperty(PropertyName = "Control Internal")]
        public string ControlInternal { get; set; }

        /// <summary>
        /// No initializer is given, so this list is null when the key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "Custom Properties")]
        public List<CustomProperty> CustomProperties { get; set; }

        [JsonProperty(PropertyName = "DRF")]
        public string DRF { get; set; }

        [JsonProperty(PropertyName = "Datum Features")]
        public string DatumFeatures { get; set; }

        /// <summary>
        /// Dev is a nested Deviation (value plus flag), whereas Meas and Nom are plain nullable
        /// doubles.
        /// </summary>
        [JsonProperty(PropertyName = "Dev")]
        public Deviation Dev { get; set; }

        [JsonProperty(PropertyName = "Dim CSys")]
        public string DimCSys { get; set; }

        [JsonProperty(PropertyName = "Dim Data Align")]
        public string DimDataAlign { get; set; }

        [JsonProperty(PropertyName = "Ind Feature")]
        public string IndFeature { get; set; }

        [JsonProperty(PropertyName = "Mat Cond Mod")]
        public string MatCondMod { get; set; }

        [JsonProperty(PropertyName = "Meas")]
        public Nullable<double> Meas { get; set; }

        /// <summary>
        /// The timestamp is parsed by Json.NET's date handling into a nullable DateTime, so a
        /// missing key leaves null.
        /// </summary>
        [JsonProperty(PropertyName = "Meas Date and Time")]
        public Nullable<DateTime> MeasDateAndTime { get; set; }

        [JsonProperty(PropertyName = "Nom")]
        public Nullable<double> Nom { get; set; }

        [JsonProperty(PropertyName = "Note")]
        public string Note { get; set; }

        [JsonProperty(PropertyName = "Object Name")]
        public string ObjectName { get; set; }

        [JsonProperty(PropertyName = "Out Tol")]
        public Nullable<double> OutTol { get; set; }

        [JsonProperty(PropertyName = "TZ Size")]
        public Nullable<double> TZSize { get; set; }

        [JsonProperty(PropertyName = "Test")]
        public string Test { get; set; }

        [JsonProperty(PropertyName = "Tol")]
        public GeometryControlTolerance Tol { get; set; }

        [JsonProperty(PropertyName = "Warn Test")]
        public string WarnTest { get; set; }

        /// <summary>
        /// Returns ControlInternal unless it is null or empty, and otherwise returns Control, which
        /// may itself be null. For example, ControlInternal "" with Control "Flatness" returns
        /// "Flatness".
        /// </summary>
        public string GetPreferredControlName()
        {
            if (string.IsNullOrEmpty(this.ControlInternal))
            {
                return this.Control;
            }

            return this.ControlInternal;
        }
    }
}
