/*
 * Per-piece summary read from JSON on top of SummaryBasePiece: approval status, timestamp, piece
 * name, the linked and source piece template names, and user-defined properties. Each key contains
 * spaces, so the PropertyName strings must match the payload exactly.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class SummaryPiece : SummaryBasePiece
    {
        [JsonProperty(PropertyName = "Approval Status")]
        public string ApprovalStatus { get; set; }
        /// <summary>
        /// Because the type is nullable, a missing or null "Date Time" key leaves it null instead
        /// of DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "Date Time")]
        public DateTime? DateTime { get; set; }
        [JsonProperty(PropertyName = "Linked Piece Template Name")]
        public string LinkedPieceTemplateName { get; set; }
        [JsonProperty(PropertyName = "Piece Name")]
        public string PieceName { get; set; }
        [JsonProperty(PropertyName = "Source Piece Template Name")]
        public string SourcePieceTemplateName { get; set; }
        /// <summary>
        /// Stays null when the key is absent, because no constructor here creates an empty list.
        /// </summary>
        [JsonProperty(PropertyName = "User Properties")]
        public List<CustomProperty> UserProperties { get; set; }
    }
}
