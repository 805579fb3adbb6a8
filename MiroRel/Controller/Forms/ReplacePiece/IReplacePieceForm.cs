/*
 * Declares a replace-piece form that takes a language model and is shown with two string lists. It
 * raises replace, close and cancel events, plus an int-carrying change event for each list, and
 * can redraw its lists, progress, warning and control modes.
 */
using MiroRel.Controller.Util;
using MiroRel.Logic.UI.Forms.ReplacePiece;
using System;
using System.Collections.Generic;

namespace MiroRel.Controller.Forms.ReplacePiece
{
    public interface IReplacePieceForm
    {
        event EventHandler OnReplace;

        event EventHandler OnClose;

        event EventHandler OnCancel;

        event EventHandler<int> OnPieceToReplaceChanged;

        event EventHandler<int> OnPieceToReportChanged;

        void SetLangModel(ReplacePieceFormLangModel langModel);

        /// <summary>
        /// The first list holds the pieces to replace and the second the pieces to report; the two
        /// Refresh methods take the same list types to update each one later.
        /// </summary>
        void ShowForm(List<string> piecesToReplace, List<string> piecesToReport);

        void CloseForm();

        void RenderProgress(int i);

        void RefreshPiecesToReplace(List<string> piecesToReplace);

        void RefreshPiecesToReport(List<string> piecesToReport);

        void RenderControlsInProcessingMode(bool isProcessing);

        void RenderControlsInDoneMode();

        void DrawWarning();
    }
}
