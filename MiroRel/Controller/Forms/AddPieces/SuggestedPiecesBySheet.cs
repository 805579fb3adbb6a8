/*
 * Builds the list of pieces offered for new reports from the pieces in the workbook context, each
 * with a suggested name, an optional date and a selection flag. GetSuggestedNames reads the pieces
 * through GetPieces and drops templates. When a sheet is chosen, it filters and preselects the
 * rows against the sheet assignments before sorting them.
 */
using LanroVel.Inspector;
using MiroRel.Logic.UI.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiroRel.Controller.Forms.AddPieces
{
    public class SuggestedPiecesBySheet
    {
        public IMultiPiecesReportLogic Logic { get; set; }

        public SuggestedPiecesBySheet(IMultiPiecesReportLogic logic)
        {
            Logic = logic;
        }

        /// <summary>
        /// sheetPieces is read only when selectedChoice is non-null.
        /// </summary>
        public NewPiecesData GetSuggestedNames(List<PiecesPerSheet> sheetPieces, PiecesPerSheet selectedChoice = null)
        {
            NewPiecesData newPieces = new NewPiecesData();
            var pieces = GetPieces();
            foreach (PieceBase piece in pieces)
            {
                // The match is exact and case-sensitive.
                if (piece.SchemaType == "PieceTemplate")
                {
                    continue;
                }
                PieceData pieceData = new PieceData
                {
                    PieceId = piece.Id,
                    AvailablePiece = piece.BaseName,
                    Name = GetSuggestedName(piece.BaseName),
                    PieceDateTime = GetDateTime(piece),
                    Selected = true
                };

                // With a chosen sheet, only pieces not already on that sheet are listed.
                if (selectedChoice != null)
                {
                    var pieceById = selectedChoice.Pieces.FirstOrDefault(e => e.Id == pieceData.PieceId);
                    if (pieceById == null)
                    {
                        // Pieces already used on any sheet start unselected.
                        foreach (PiecesPerSheet choice in sheetPieces)
                        {
                            // The match is by BaseName, not Id, so another piece with the same
                            // base name on any sheet also clears the selection.
                            if (choice.Pieces.FirstOrDefault(f => f.BaseName == pieceData.AvailablePiece) != null)
                            {
                                pieceData.Selected = false;
                            }
                        }
                        newPieces.Pieces.Add(pieceData);
                    }

                }
                else
                {
                    newPieces.Pieces.Add(pieceData);
                }
            }
            // Newest first; undated pieces last.
            newPieces.Pieces = newPieces.Pieces.OrderByDescending(e => e.PieceDateTime).ToList();
            return newPieces;
        }
        /// <summary>
        /// Only Piece instances carry a date, so other PieceBase kinds sort as undated.
        /// </summary>
        private DateTime? GetDateTime(PieceBase piece)
        {
            if (piece is Piece)
            {
                return (piece as Piece).DateTime;
            }
            return null;
        }

        private List<PieceBase> GetPieces()
        {
            return Logic.ReportWorkbook.Context.Pieces;
        }

        private string GetSuggestedName(string name)
        {
            // For example, "Bracket" gives "Bracket Report".
            return name + " Report";
        }

    }
}
