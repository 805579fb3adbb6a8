using MiroRel.Controller.Forms;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI;
using MiroRel.Logic.UI.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MiroRel.Controller.Forms
{
    /// <summary>
    /// Form for reporting several pieces across several sheets. The source piece and the properties
    /// to report are set by the controller.
    /// </summary>
    public interface IMultiPieceReportAcrossSheetsForm
    {
        ReportMultiPiecesAcrossSheetsData Model { get; set; }

        /// <summary>
        /// Index of the chosen source-sheet option. It is updated through UpdateSourceIndex.
        /// </summary>
        int GetSourceSheetsIndex { get; }
        string SourcePieceName { get; set; }
        PropertiesToReport PropertiesToReport { get; set; }

        event EventHandler OnClickConfirm;          // when the user clicks confirm (either direction)
        event EventHandler OnOpenSourceSelection;   // when the user selects the sheets to use as source for each selection
        event EventHandler OnRestartModel;          // when the use clicks to restart the view
        event EventHandler OnCancel;                // when the user clicks CANCEL
        event EventHandler OnFormClosedEvent;       // sends back the form closed event
        event EventHandler<string> OnSelectSourcePiece;
        /// <summary>
        /// The bool carries the insert direction chosen by the user.
        /// </summary>
        event EventHandler<bool> OnInsertDirectionClick;

        void ShowForm();
        void CloseForm();
        void Render();
        void RenderNewPieces();
        void RenderPieceProperties();

        void ShowErrorTooltip(int posX, int posY);
        /// <summary>
        /// Pass true to keep the controls enabled while event handlers are detached.
        /// </summary>
        void DisableFormEvents(bool enabledControls = false);
        void EnableConfirmButton(bool enable = true);
        void ShowCancelButton(bool show = true);
        void ShowCloseButton(bool show = true);
        void ShowConfirmButton(bool show = true);
        /// <summary>
        /// Status is reported per piece, while the _ReportName variant marks a whole report as done
        /// or failed.
        /// </summary>
        void SetReportStatus(string pieceName, string status);
        void SetReportStatus_ReportName(string reportName, bool isDone);
        void UpdateSourceIndex(string option);
        List<IReportSheet> GetSelectedSheets();

        void EnableForm(bool e);
        void ResetFocus();

        Point GetFormLocation();

        /// <summary>
        /// Maps a restricted cell reference to a screen point, for placing the error tooltip.
        /// </summary>
        Point GetRestrictedCell(string value);
        void SetLangModel(MultiPieceAcrossSheetsLangModel model);
        void DrawWarning();
        /// <summary>
        /// Asks the user whether to continue. overwritePopup decides whether an overwrite prompt is
        /// shown.
        /// </summary>
        bool VerifyContinue(bool overwritePopup);
    }
}
