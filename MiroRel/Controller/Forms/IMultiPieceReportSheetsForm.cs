using MiroRel.Controller.Forms;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using System;
using System.Drawing;

namespace MiroRel.Controller.Forms
{
    /// <summary>
    /// Form for reporting pieces into new or renamed sheets.
    /// </summary>
    public interface IMultiPieceReportSheetsForm
    {
        ReportMultiPiecesSheetsData Model { get; set; }

        event EventHandler OnClickConfirm;          // when the user clicks confirm (either direction)
        event EventHandler OnSelectedSheetChanged;  // when the selected sheets has changed
        event EventHandler OnCancel;                // when the user cancels the report and returns to the workbook
        event EventHandler OnClosedForm;                // when the form is closed

        void ShowForm();
        void RenderNewPieces();

        void ShowErrorTooltip(int posX, int posY);
        void DisableFormEvents(bool enabledControls = false);
        void EnableConfirmButton(bool enable = true);
        void CloseForm();
        void ShowCancelButton(bool show = true);
        void ShowCloseButton(bool show = true);
        void ShowConfirmButton(bool show = true);
        /// <summary>
        /// Changes the window to its state for when sheets have been renamed.
        /// </summary>
        void SetWindowStateRenamedSheets();
        void SetReportStatus(string pieceName, string status);
        void SetReportStatus_ReportName(string reportName, bool isDone);
        Point GetRestrictedCell(string value);
        /// <summary>
        /// Replaces the destination piece list, for example after the suggestions are rebuilt.
        /// </summary>
        void SetNewDestinationPieceData(NewPiecesData newData);
        /// <summary>
        /// Queues an action to run on the form instead of running it on the calling thread.
        /// </summary>
        void QueueOperation(Action act);
        void SetLangModel(MultiPieceSheetLangModel model);
        void DrawWarning();
    }
}
