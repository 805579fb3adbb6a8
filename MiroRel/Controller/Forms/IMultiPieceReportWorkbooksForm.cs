using MiroRel.Controller.Forms;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MiroRel.Controller.Forms
{
    /// <summary>
    /// Form for reporting pieces from several workbooks. It mirrors the across-sheets form but has
    /// no per-piece source selection.
    /// </summary>
    public interface IMultiPieceReportWorkbooksForm
    {
        ReportMultiPiecesWorkbookData Model { get; set; }
        int GetSourceSheetsIndex { get; }

        event EventHandler OnClickConfirm;          // when the user clicks confirm (either direction)
        event EventHandler OnOpenSourceSelection;   // when the user selects the sheets to use as source for each selection
        event EventHandler OnRestartModel;          // when the use clicks to restart the view
        event EventHandler OnCancel;                // when the user clicks CANCEL
        event EventHandler OnFormClosedEvent;       // sends back the form closed event

        void ShowForm();
        void CloseForm();
        void Render();
        void RenderNewPieces();

        void ShowErrorTooltip(int posX, int posY);
        void DisableFormEvents(bool enabledControls = false);
        void EnableConfirmButton(bool enable = true);
        void ShowCancelButton(bool show = true);
        void ShowCloseButton(bool show = true);
        void ShowConfirmButton(bool show = true);
        void SetReportStatus(string pieceName, string status);
        void SetReportStatus_ReportName(string reportName, bool isDone);
        void UpdateSourceIndex(string option);
        /// <summary>
        /// Returns the sheets the user has checked.
        /// </summary>
        List<IReportSheet> GetSelectedSheets();

        void EnableForm(bool e);
        void ResetFocus();
        Point GetFormLocation();
        /// <summary>
        /// Maps a restricted cell reference to the point where the error tooltip is shown.
        /// </summary>
        Point GetRestrictedCell(string value);
        void SetLangModel(MultiPieceWorkbookLangModel model);
        void DrawWarning();
    }
}
