/*
 * One candidate piece row in the form. PieceDateTime stores the value as given and returns it
 * converted with ToLocalTime; null stays null.
 */
using System;

namespace MiroRel.Controller.Forms
{
    public class PieceData
    {
        public string PieceId { get; set; }

        public bool Selected { get; set; }

        public string AvailablePiece { get; set; }

        public string Name { get; set; }

        public DateTime? PieceDateTime { get { return _pieceDateTime.HasValue ? _pieceDateTime.Value.ToLocalTime() : (DateTime?)null; } set { _pieceDateTime = value; } }
        private DateTime? _pieceDateTime;

    }
}
