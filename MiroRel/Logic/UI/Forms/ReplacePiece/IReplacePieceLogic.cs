/*
 * Declares the contract for replacing the piece that a report workbook refers to. It lists pieces
 * found in the workbook's report items or in the active project, drops pieces of a given type, and
 * runs the replacement as a cancellable Task.
 */
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Logic.Core;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI.Forms.ReplacePiece
{
    public interface IReplacePieceLogic
    {
        event EventHandler<ReplaceProgress> OnProgress;
        event EventHandler OnReplaceStart;

        bool AreTherePiecesFromOtherProject(IReportWorkbook workBook);

        List<ReplacePiecePiece> GetPiecesFromReportItemsInWorkbook(IReportWorkbook workBook);

        Task<List<ReplacePiecePiece>> GetPiecesFromActiveProject(IReportWorkbook workBook);

        List<ReplacePiecePiece> RemovePiecesByType(List<ReplacePiecePiece> pieces, ReplacePiecePiece.EType pieceType);

        List<string> GetPieceNames(List<ReplacePiecePiece> pieces);

        /// <summary>
        /// Takes a context and the replacement piece and yields a ReplacePieceResult, with
        /// OnReplaceStart and OnProgress declared for reporting.
        /// </summary>
        Task<ReplacePieceResult> ReplaceWorkbook(Context pieceCtx, PieceBase replacementPiece, CancellationToken token = default(CancellationToken));
    }
}
