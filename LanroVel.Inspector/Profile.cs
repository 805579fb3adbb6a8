using System;
using Newtonsoft.Json;              // For object serialization

namespace LanroVel.Inspector
{
    /// <summary>
    ///     Class Profile model representation for
    ///     measurement on Inspector.
    /// </summary>
    public class Profile : MeasurementObject
    {
        /// <summary>
        /// A1 Offset
        /// </summary>
        [JsonProperty(PropertyName = "A1 Offset") ]
        public double? A1Offset
        {
            // Profile derives from MeasurementObject, not Feature, so it does not inherit whatever
            // Feature adds to Point, Polygon and Polyline.
            get;
            set;
        }

        /// <summary>
        /// A2 Offset
        /// </summary>
        [JsonProperty(PropertyName = "A2 Offset")]
        public double? A2Offset
        {
            get;
            set;
        }

        /// <summary>
        /// B1 Offset
        /// </summary>
        [JsonProperty(PropertyName = "B1 Offset")]
        public double? B1Offset
        {
            get;
            set;
        }

        /// <summary>
        /// B2 Offset
        /// </summary>
        [JsonProperty(PropertyName = "B2 Offset")]
        public double? B2Offset
        {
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
        /// Idx
        /// </summary>
        [JsonProperty(PropertyName = "Idx")]
        public long? Idx
        {
            // Nullable so a profile with no index in the JSON stays null instead of index 0.
            get;
            set;
        }

        /// <summary>
        /// Meas A Ctr
        /// </summary>
        [JsonProperty(PropertyName = "Meas A Ctr")]
        public XYZ MeasACtr
        {
            // Coordinate fields are reference types and stay null when the key is missing; check
            // before reading components.
            get;
            set;
        }

        /// <summary>
        /// Meas A Highest Pt
        /// </summary>
        [JsonProperty(PropertyName = "Meas A Highest Pt")]
        public XYZ MeasAHighestPt
        {
            get;
            set;
        }

        /// <summary>
        /// Meas A Max Curvature Pt
        /// </summary>
        [JsonProperty(PropertyName = "Meas A Max Curvature Pt")]
        public XYZ MeasAMaxCurvaturePt
        {
            get;
            set;
        }

        /// <summary>
        /// Meas A1
        /// </summary>
        [JsonProperty(PropertyName = "Meas A1")]
        public XYZ MeasA1
        {
            get;
            set;
        }

        /// <summary>
        /// Meas A2
        /// </summary>
        [JsonProperty(PropertyName = "Meas A2")]
        public XYZ MeasA2
        {
            get;
            set;
        }

        /// <summary>
        /// Meas AE
        /// </summary>
        [JsonProperty(PropertyName = "Meas AE")]
        public XYZ MeasAE
        {
            get;
            set;
        }

        /// <summary>
        /// Meas B Ctr
        /// </summary>
        [JsonProperty(PropertyName = "Meas B Ctr")]
        public XYZ MeasBCtr
        {
            get;
            set;
        }

        /// <summary>
        /// Meas B Highest Pt
        /// </summary>
        [JsonProperty(PropertyName = "Meas B Highest Pt")]
        public XYZ MeasBHighestPt
        {
            get;
            set;
        }

        /// <summary>
        /// Meas B1
        /// </summary>
        [JsonProperty(PropertyName = "Meas B1")]
        public XYZ MeasB1
        {
            get;
            set;
        }

        /// <summary>
        /// Meas B2
        /// </summary>
        [JsonProperty(PropertyName = "Meas B2")]
        public XYZ MeasB2
        {
            get;
            set;
        }

        /// <summary>
        /// Meas BE
        /// </summary>
        [JsonProperty(PropertyName = "Meas BE")]
        public XYZ MeasBE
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
        /// Meas Zone Ctr
        /// </summary>
        [JsonProperty(PropertyName = "Meas Zone Ctr")]
        public XYZ MeasZoneCtr
        {
            get;
            set;
        }

        /// <summary>
        /// Meas Zone Height
        /// </summary>
        [JsonProperty(PropertyName = "Meas Zone Height")]
        public double? MeasZoneHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Meas Zone Height IJK
        /// </summary>
        [JsonProperty(PropertyName = "Meas Zone Height IJK")]
        public IJK MeasZoneHeightIJK
        {
            // Direction vectors use IJK while positions use XYZ; keep the types apart when mapping
            // new fields.
            get;
            set;
        }

        /// <summary>
        /// Meas Zone IJK
        /// </summary>
        [JsonProperty(PropertyName = "Meas Zone IJK")]
        public IJK MeasZoneIJK
        {
            get;
            set;
        }

        /// <summary>
        /// Meas Zone Width
        /// </summary>
        [JsonProperty(PropertyName = "Meas Zone Width")]
        public double? MeasZoneWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Meas Zone Width IJK
        /// </summary>
        [JsonProperty(PropertyName = "Meas Zone Width IJK")]
        public IJK MeasZoneWidthIJK
        {
            get;
            set;
        }

        /// <summary>
        /// Nom Method
        /// </summary>
        [JsonProperty(PropertyName = "Nom Method")]
        public string NomMethod
        {
            get;
            set;
        }

        /// <summary>
        /// Object Meas Script
        /// </summary>
        [JsonProperty(PropertyName = "Object Meas Script")]
        public string ObjectMeasScript
        {
            get;
            set;
        }

        /// <summary>
        /// Type
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public string Type
        {
            // Named Type, so inside this class it hides System.Type unless qualified.
            get;
            set;
        }
    }
}
