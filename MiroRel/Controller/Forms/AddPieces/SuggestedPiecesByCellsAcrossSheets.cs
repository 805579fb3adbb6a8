/*
 * Builds the list of pieces offered for new reports. It reads every piece from the report workbook
 * context and skips template pieces and the current source piece. Each suggestion is named after
 * the piece's base name with " Report" appended. When an earlier list is passed in, each entry
 * keeps its checkbox state, matched by suggested name. When the source piece changed, the entry
 * for the previous source takes the selection the new source had in that earlier list. Results are
 * sorted newest first by piece date.
 */
using LanroVel.Inspector;
using MiroRel.Logic.UI.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiroRel.Controller.Forms.AddPieces
{
    public class SuggestedPiecesByCellsAcrossSheets
    {
        public IMultiPiecesReportLogic Logic { get; private set; }

        public SuggestedPiecesByCellsAcrossSheets(IMultiPiecesReportLogic logic)
        {
            Logic = logic;
        }

        public NewPiecesData GetSuggestedNames(string sourcePiece, NewPiecesData piecesData = null, string prevSourcePiece = null)
        {
            NewPiecesData newPieces = new NewPiecesData();
            var pieceList = GetPieces();
            PieceData found = null;
            if (prevSourcePiece != null)
            {
                // Remember how the new source piece was selected in the earlier list, because it
                // is about to leave the list and its state moves to the previous source.
                found = piecesData.Pieces.FirstOrDefault(e => e.AvailablePiece == sourcePiece);
            }
            foreach (PieceBase piece in pieceList)
            {
                if (piece.SchemaType == "PieceTemplate")
                {
                    continue;
                }
                PieceData data = CreatePieceData(piece);
                data.Selected = GetPreviousSelection(piecesData, data.Name);
                if (prevSourcePiece != null && data.AvailablePiece == prevSourcePiece && found != null)
                {
                    data.Selected = found.Selected;
                }
                // The source piece is never suggested; this check comes after the selection steps,
                // so its entry is simply dropped.
                if (data.AvailablePiece == sourcePiece)
                {
                    continue;
                }
                newPieces.Pieces.Add(data);
            }
            // Pieces that are not Piece instances have a null date, which sorts after every dated
            // piece here.
            newPieces.Pieces = newPieces.Pieces.OrderByDescending(e => e.PieceDateTime).ToList();
            return newPieces;
        }

        private PieceData CreatePieceData(PieceBase piece)
        {
            DateTime? dT = null;
            if (piece is Piece)
            {
                dT = (piece as Piece).DateTime;
            }
            return new PieceData
            {
                PieceId = piece.Id,
                AvailablePiece = piece.BaseName,
                Name = GetSuggestedName(piece.BaseName),
                Selected = true,
                PieceDateTime = dT
            };
        }

        public List<PieceBase> GetPieces()
        {
            return Logic.ReportWorkbook.Context.Pieces;
        }

        private string GetSuggestedName(string name)
        {
            return name + " Report";
        }

        private bool GetPreviousSelection(NewPiecesData piecesData, string name)
        {
            if (piecesData == null)
            {
                return true;
            }
            var previousPiece = piecesData.Pieces.FirstOrDefault(x => x.Name == name);
            // A name missing from the earlier list defaults to selected, as does every name when
            // there is no earlier list.
            return previousPiece == null || previousPiece.Selected;
        }
    }
}
