using Newtonsoft.Json;

namespace LanroVel.Inspector
{
	using System;

    /// <summary>
    /// Flush-and-gap measurement between two sides, A and B. Each side has two points, 1 and 2,
    /// each with an offset and a from-nominal setting, plus a measured centre point (AC or BC).
    /// Per-side statistics use the suffix A or B, so every change to one side must be matched on
    /// the other to keep the pair symmetrical. Zone geometry is a centre point, separate flush, gap
    /// and zone direction vectors, and a width and a height. Idx is long? and stays null when
    /// absent. This class derives directly from MeasurementObject, not Feature, so it declares its
    /// own Type, Meas Method and Object Meas Script under the same JSON keys that Feature uses.
    /// Auto-Extend and the from-Nominal fields are strings taken as sent.
    /// </summary>
    public class FlushGap:MeasurementObject
    {
        /// <summary>
        /// Property A1 Offset
        /// </summary>


        [JsonProperty(PropertyName = "A1 Offset")]
        public double? A1Offset { get; set; }


        /// <summary>
        /// Property A1 from Nominal
        /// </summary>


        [JsonProperty(PropertyName = "A1 from Nominal")]
        public string A1FromNominal { get; set; }


        /// <summary>
        /// Property A2 Offset
        /// </summary>


        [JsonProperty(PropertyName = "A2 Offset")]
        public double? A2Offset { get; set; }


        /// <summary>
        /// Property A2 from Nominal
        /// </summary>


        [JsonProperty(PropertyName = "A2 from Nominal")]
        public string A2FromNominal { get; set; }


        /// <summary>
        /// Property Auto-Extend A
        /// </summary>


        [JsonProperty(PropertyName = "Auto-Extend A")]
        public string AutoExtendA { get; set; }


        /// <summary>
        /// Property Auto-Extend B
        /// </summary>


        [JsonProperty(PropertyName = "Auto-Extend B")]
        public string AutoExtendB { get; set; }


        /// <summary>
        /// Property B1 Offset
        /// </summary>


        [JsonProperty(PropertyName = "B1 Offset")]
        public double? B1Offset { get; set; }


        /// <summary>
        /// Property B1 from Nominal
        /// </summary>


        [JsonProperty(PropertyName = "B1 from Nominal")]
        public string B1FromNominal { get; set; }


        /// <summary>
        /// Property B2 Offset
        /// </summary>


        [JsonProperty(PropertyName = "B2 Offset")]
        public double? B2Offset { get; set; }


        /// <summary>
        /// Property B2 from Nominal
        /// </summary>


        [JsonProperty(PropertyName = "B2 from Nominal")]
        public string B2FromNominal { get; set; }


        /// <summary>
        /// Property C-S Name
        /// </summary>


        [JsonProperty(PropertyName = "C-S Name")]
        public string CSName { get; set; }


        /// <summary>
        /// Property Idx
        /// </summary>


        [JsonProperty(PropertyName = "Idx")]
        public long? Idx { get; set; }


        /// <summary>
        /// Property Max Dev A
        /// </summary>


        [JsonProperty(PropertyName = "Max Dev A")]
        public double? MaxDevA { get; set; }


        /// <summary>
        /// Property Max Dev B
        /// </summary>


        [JsonProperty(PropertyName = "Max Dev B")]
        public double? MaxDevB { get; set; }


        /// <summary>
        /// Property Mean Dev A
        /// </summary>


        [JsonProperty(PropertyName = "Mean Dev A")]
        public double? MeanDevA { get; set; }


        /// <summary>
        /// Property Mean Dev B
        /// </summary>


        [JsonProperty(PropertyName = "Mean Dev B")]
        public double? MeanDevB { get; set; }


        /// <summary>
        /// Property Meas A1
        /// </summary>


        [JsonProperty(PropertyName = "Meas A1")]
        public XYZ MeasA1 { get; set; }


        /// <summary>
        /// Property Meas A2
        /// </summary>


        [JsonProperty(PropertyName = "Meas A2")]
        public XYZ MeasA2 { get; set; }


        /// <summary>
        /// Property Meas AC
        /// </summary>


        [JsonProperty(PropertyName = "Meas AC")]
        public XYZ MeasAC { get; set; }


        /// <summary>
        /// Property Meas B1
        /// </summary>


        [JsonProperty(PropertyName = "Meas B1")]
        public XYZ MeasB1 { get; set; }


        /// <summary>
        /// Property Meas B2
        /// </summary>


        [JsonProperty(PropertyName = "Meas B2")]
        public XYZ MeasB2 { get; set; }


        /// <summary>
        /// Property Meas BC
        /// </summary>


        [JsonProperty(PropertyName = "Meas BC")]
        public XYZ MeasBC { get; set; }


        /// <summary>
        /// Property Meas Method
        /// </summary>


        [JsonProperty(PropertyName = "Meas Method")]
        public string MeasMethod { get; set; }


        /// <summary>
        /// Property Meas Zone Ctr
        /// </summary>


        [JsonProperty(PropertyName = "Meas Zone Ctr")]
        public XYZ MeasZoneCtr { get; set; }


        /// <summary>
        /// Property Meas Zone Flush IJK
        /// </summary>


        [JsonProperty(PropertyName = "Meas Zone Flush IJK")]
        public IJK MeasZoneFlushIJK { get; set; }


        /// <summary>
        /// Property Meas Zone Gap IJK
        /// </summary>


        [JsonProperty(PropertyName = "Meas Zone Gap IJK")]
        public IJK MeasZoneGapIJK { get; set; }


        /// <summary>
        /// Property Meas Zone Height
        /// </summary>


        [JsonProperty(PropertyName = "Meas Zone Height")]
        public double? MeasZoneHeight { get; set; }


        /// <summary>
        /// Property Meas Zone IJK
        /// </summary>


        [JsonProperty(PropertyName = "Meas Zone IJK")]
        public IJK MeasZoneIJK { get; set; }


        /// <summary>
        /// Property Meas Zone Width
        /// </summary>


        [JsonProperty(PropertyName = "Meas Zone Width")]
        public double? MeasZoneWidth { get; set; }


        /// <summary>
        /// Property Min Dev A
        /// </summary>


        [JsonProperty(PropertyName = "Min Dev A")]
        public double? MinDevA { get; set; }


        /// <summary>
        /// Property Min Dev B
        /// </summary>


        [JsonProperty(PropertyName = "Min Dev B")]
        public double? MinDevB { get; set; }


        /// <summary>
        /// Property No. Pts A
        /// </summary>


        [JsonProperty(PropertyName = "No. Pts A")]
        public long? NoPtsA { get; set; }


        /// <summary>
        /// Property No. Pts B
        /// </summary>


        [JsonProperty(PropertyName = "No. Pts B")]
        public long? NoPtsB { get; set; }


        /// <summary>
        /// Property Nom Method
        /// </summary>


        [JsonProperty(PropertyName = "Nom Method")]
        public string NomMethod { get; set; }


        /// <summary>
        /// Property Object Meas Script
        /// </summary>


        [JsonProperty(PropertyName = "Object Meas Script")]
        public string ObjectMeasScript { get; set; }


        /// <summary>
        /// Property RMS Dev A
        /// </summary>


        [JsonProperty(PropertyName = "RMS Dev A")]
        public double? RMSDevA { get; set; }


        /// <summary>
        /// Property RMS Dev B
        /// </summary>


        [JsonProperty(PropertyName = "RMS Dev B")]
        public double? RMSDevB { get; set; }


        /// <summary>
        /// Property Std Dev A
        /// </summary>


        [JsonProperty(PropertyName = "Std Dev A")]
        public double? StdDevA { get; set; }


        /// <summary>
        /// Property Std Dev B
        /// </summary>


        [JsonProperty(PropertyName = "Std Dev B")]
        public double? StdDevB { get; set; }


        /// <summary>
        /// Property Type
        /// </summary>


        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

    }
}
