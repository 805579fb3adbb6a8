/*
 * Suggests new report pieces for a selected range of formulas. Pieces referenced by the selected
 * formulas are left out. Pieces referenced by any formula in allFormulas are offered unselected,
 * and the rest are offered selected. Piece ids or names in formula arguments are resolved against
 * the piece list from the logic, which is fetched synchronously by blocking on a task. Template
 * pieces are skipped, suggested names get " Report" appended, and the result is sorted newest
 * first, with undated pieces last.
 */
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms.AddPieces
{
    public class SuggestedPiecesByRange
    {
        public IMultiPiecesReportLogic Logic { get; set; }

        public SuggestedPiecesByRange(IMultiPiecesReportLogic logic)
        {
            Logic = logic;
        }
        public NewPiecesData GetSuggestedNames(List<IFormula> selectedFormulas, List<IFormula> allFormulas)
        {
            NewPiecesData newPieces = new NewPiecesData();
            // Runs the lookup on the thread pool and waits for its result, so this method stays
            // synchronous for its callers.
            List<PieceBase> pieces = Task.Run(() => Logic.GetPieceList()).Result;

            List<String> excludePieces = new List<string>();
            foreach (IFormula formula in selectedFormulas)
            {
                MiroRel.Logic.Core.UDF.Argument argPiece = formula.GetPieceArgument();
                if (argPiece != null)
                {
                    // The argument may hold a piece id or a name; the raw value is what goes into
                    // the exclusion list, and only when it resolves to a non-empty piece name.
                    string pieceIdOrName = argPiece.Value.ToString();
                    string pieceName = Logic.GetPieceName(pieces, pieceIdOrName);
                    if (!string.IsNullOrEmpty(pieceName) &&
                        excludePieces.FirstOrDefault(f => f == pieceName) == null)
                    {
                        excludePieces.Add(pieceIdOrName);
                    }
                }
            }
            foreach (PieceBase piece in pieces)
            {
                if (piece.SchemaType == "PieceTemplate")
                {
                    continue;
                }
                DateTime? dT = null;
                if (piece is Piece)
                {
                    dT = (piece as Piece).DateTime;
                }
                PieceData pieceData = new PieceData
                {
                    PieceId = piece.Id,
                    AvailablePiece = piece.BaseName,
                    Name = GetSuggestedName(piece.BaseName),
                    Selected = true,
                    PieceDateTime = dT
                };
                // A piece is left out when either its id or its base name equals one of the stored
                // argument values; the entry built just above is then discarded.
                if (IsInList(excludePieces, piece.Id) || IsInList(excludePieces, piece.BaseName))
                {
                    continue;
                }
                // Every formula in the workbook is checked, so one reference anywhere is enough to
                // leave the piece unselected, while it is still offered.
                foreach (IFormula formula in allFormulas)
                {
                    MiroRel.Logic.Core.UDF.Argument argPiece = formula.GetPieceArgument();
                    if (argPiece != null)
                    {
                        string pieceIdOrName = argPiece.Value.ToString();
                        if (Logic.GetPieceName(pieces, pieceIdOrName) == pieceData.AvailablePiece)
                        {
                            pieceData.Selected = false; //Unselect the pieces which has been used before
                        }
                    }
                }
                newPieces.Pieces.Add(pieceData);
            }
            newPieces.Pieces = newPieces.Pieces.OrderByDescending(e => e.PieceDateTime).ToList();
            return newPieces;
        }

        private bool IsInList(List<string> excludePieces, string name)
        {
            return excludePieces.Exists(e => e == name);
        }

        private string GetSuggestedName(string name)
        {
            return name + " Report";
        }
    }
}
