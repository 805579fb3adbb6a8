using Newtonsoft.Json;
using System;

namespace LanroVel.Inspector
{
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// A measured piece. Its name is held under the key "Piece Name", not "Name".
    /// </summary>
    public class Piece : PieceBase
    {
        /// <summary>
        /// Property Approval Status
        /// </summary>


        [JsonProperty(PropertyName = "Approval Status")]
        public string ApprovalStatus { get; set; }


        /// <summary>
        /// Property Date Time
        /// </summary>


        [JsonProperty(PropertyName = "Date Time")]
        public DateTime? DateTime { get; set; }


        /// <summary>
        /// Property Linked Piece Template Name
        /// </summary>


        [JsonProperty(PropertyName = "Linked Piece Template Name")]
        public string LinkedPieceTemplateName { get; set; }


        /// <summary>
        /// Property Piece Name
        /// </summary>


        [JsonProperty(PropertyName = "Piece Name")]
        public string PieceName { get; set; }


        /// <summary>
        /// Property Source Piece Template Name
        /// </summary>


        [JsonProperty(PropertyName = "Source Piece Template Name")]
        public string SourcePieceTemplateName { get; set; }


        /// <summary>
        /// Property User Properties
        /// </summary>


        [JsonProperty(PropertyName = "User Properties")]
        public List<CustomProperty> UserProperties { get; set; }
        /// <summary>
        /// Base runs first and sets FilterForName to "Name". This body then replaces it with the
        /// JSON key of PieceName, so filters match "Piece Name". GetProperty is given a literal
        /// name, so renaming PieceName makes it return null and the constructor throw.
        /// </summary>
        public Piece() : base()
        {
            var attributes = (JsonPropertyAttribute[])this.GetType().GetProperty("PieceName").GetCustomAttributes(typeof(JsonPropertyAttribute), true);
            if (attributes.Length > 0)
            {
                var attr = attributes[0];
                this.FilterForName = attr.PropertyName;
            }
        }
    }
}
