/*
 * Builds the list of pieces offered for a new report. It reads the pieces from the report
 * workbook's context, skips any whose SchemaType is "PieceTemplate", and drops any already present
 * on the relevant sheets. Each kept piece becomes a PieceData: its suggested name is the base name
 * plus " Report", its tick is carried over by name from an earlier list, and it carries the
 * piece's date when it is a Piece. Both overloads return the result newest first.
 */
using LanroVel.Inspector;
using MiroRel.Logic.UI.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiroRel.Controller.Forms.AddPieces
{
    public class SuggestedPiecesByWorkbook
    {
        public IMultiPiecesReportLogic Logic { get; private set; }

        public SuggestedPiecesByWorkbook(IMultiPiecesReportLogic logic)
        {
            Logic = logic;
        }

        /// <summary>
        /// A piece is left out when any sheet in workbookPieces already holds a piece with the same
        /// Id, whatever that sheet's selection.
        /// </summary>
        public NewPiecesData GetSuggestedNames(List<PiecesPerSheet> workbookPieces, 
                                                NewPiecesData piecesData = null)
        {
            NewPiecesData data = new NewPiecesData();

            foreach (var p in GetPieces())
            {
                if (p.SchemaType == "PieceTemplate")
                {
                    continue;
                }

                PieceData pieceData = CreatePieceData(p);
                // The earlier selection is matched on the suggested name, so a piece unticked in
                // piecesData stays unticked; a piece not found there starts ticked.
                pieceData.Selected = GetPreviousSelection(piecesData, pieceData.Name);

                if (!PieceExistsInSheets(pieceData.PieceId, workbookPieces))
                {
                    data.Pieces.Add(pieceData);
                }
            }

            // Descending order on a nullable date puts undated pieces (those that are not Piece)
            // after all dated ones, and equal dates keep their earlier order.
            data.Pieces = data.Pieces.OrderByDescending(e => e.PieceDateTime).ToList();

            return data;
        }

        /// <summary>
        /// Works like the overload above, but only sheets marked Selected in choicesData count when
        /// deciding whether a piece already exists.
        /// </summary>
        public NewPiecesData GetSuggestedNames(ChoicesData choicesData,
                                                NewPiecesData piecesData = null)
        {
            NewPiecesData data = new NewPiecesData();
            List<PieceBase> pieces = GetPieces();
            PieceBase existingPiece = null;

            foreach (var p in pieces)
            {
                if (p.SchemaType == "PieceTemplate")
                {
                    continue;
                }

                PieceData pieceData = CreatePieceData(p);
                pieceData.Selected = GetPreviousSelection(piecesData, pieceData.Name);

                foreach (var sheet in choicesData.Items)
                {
                    if (sheet.Selected == true)
                    {
                        existingPiece = sheet.Pieces.FirstOrDefault(e => e.Id == pieceData.PieceId);
                        if (existingPiece != null)
                        {
                            break;
                        }
                    }
                }

                if (existingPiece == null)
                {
                    data.Pieces.Add(pieceData); 
                }
            }

            // Runs only when there is no earlier list. A kept piece is unticked when any sheet,
            // selected or not, already has a piece with the same base name, so a same-named piece
            // elsewhere starts unselected.
            if (piecesData == null)
            {
                foreach (var sheet in choicesData.Items)
                {
                    existingPiece = null;

                    foreach (PieceData pieceData in data.Pieces)
                    {

                        existingPiece = sheet.Pieces.FirstOrDefault(e => e.BaseName == pieceData.AvailablePiece);

                        if (existingPiece != null)
                        {
                            pieceData.Selected = false;
                        }
                    }
                }
            }

            data.Pieces = data.Pieces.OrderByDescending(e => e.PieceDateTime).ToList();

            return data;
        }

        private PieceData CreatePieceData(PieceBase piece)
        {
            DateTime? dateTime = null;
            // Only a Piece carries a date; other PieceBase types leave PieceDateTime null.
            if (piece is Piece)
            {
                dateTime = (piece as Piece).DateTime;
            }

            return new PieceData()
            {
                PieceId = piece.Id,
                AvailablePiece = piece.BaseName,
                Name = GetSuggestedName(piece.BaseName),
                Selected = true,
                PieceDateTime = dateTime
            };
        }

        /// <summary>
        /// Scans the sheets in order and stops at the first one holding a piece with this Id.
        /// </summary>
        private bool PieceExistsInSheets(string pieceId, List<PiecesPerSheet> workbookPieces)
        {
            PieceBase existingPiece = null;

            foreach (var sheet in workbookPieces)
            {
                existingPiece = sheet.Pieces.FirstOrDefault(e => e.Id == pieceId);
                if (existingPiece != null)
                {
                    break;
                }
            }

            if (existingPiece == null)
            {
                return false;
            }

            return true;
        }

        private List<PieceBase> GetPieces()
        {
            return Logic.ReportWorkbook.Context.Pieces;
        }

        private string GetSuggestedName(string name)
        {
            return name + " Report";
        }

        /// <summary>
        /// Returns false only when piecesData has an unselected entry with this name; a null list
        /// or a name that is not found both give true.
        /// </summary>
        private bool GetPreviousSelection(NewPiecesData piecesData, string name)
        {
            if (piecesData == null)
            {
                return true;
            }

            var pieceData = piecesData.Pieces.FirstOrDefault(x => x.Name == name);

            if (pieceData == null || pieceData.Selected)
            {
                return true;
            }

            return false;
        }
    }
}
