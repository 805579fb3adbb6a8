using MiroRel.Controller.Forms;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using System;
using System.Drawing;
using System.Linq;

namespace MiroRel.Controller.Forms
{
    /// <summary>
    /// Form for reporting several pieces into chosen grid cells.
    /// </summary>
    public interface IMultiPieceReportCellsForm
    {
        
        
        ReportMultiPiecesData Model { get; set; }

        event EventHandler<GridCellEvent> OnSelectDestinationCells;     // when the user selects a cell from the grid
        /// <summary>
        /// Raised when destination cells are changed as a whole rather than picked from the grid.
        /// The existing comment repeats the grid-selection text.
        /// </summary>
        event EventHandler<UpdateDestinationCellEvent> OnUpdateDestinationCells;     // when the user selects a cell from the grid

        event EventHandler<ConfirmEventParams> OnClickConfirm;          // when the user clicks confirm (either direction)
        event EventHandler OnCancel;                                    // when the user cancels the report and returns to the workbook
        event EventHandler OnSelectCells;                          // when the user wants to open the select cells form
        event EventHandler OnTyping;                                    // when the user presses a key inside the widest textbox
        /// <summary>
        /// Raised on each edit of the selected-cells text. OnSelectedCellsPressEnter fires on Enter
        /// so the text can be committed.
        /// </summary>
        event EventHandler<SelectedCellsEdited> OnSelectedCellsEdited;            // when the user presses any key inside the widest textbox
        event EventHandler<SelectedCellsEdited> OnSelectedCellsPressEnter;
        event EventHandler<InsertDirection> OnInsertDirectionClick;
        event EventHandler OnMultiPieceFormClosed;                                  // when the form closes


        void ShowForm();
        void CloseForm();
        /// <summary>
        /// Hides the form without closing it, so the same instance can be shown again, for example
        /// after cells are picked.
        /// </summary>
        void HideForm();
        Point GetFormLocation();
        void Render();
        void RenderNewPieces();

        // new messages on top of grid
        void ShowToolTipWarningGrid(string msg);
        /// <summary>
        /// Places the warning beside the selected-cells box rather than above the grid.
        /// </summary>
        void ShowToolTipWarningSelectedCells(string msg);

        void DisableFormEvents();
        void EnableConfirmButton(bool enable = true);

        void ShowCancelButton(bool show = true);
        void ShowCloseButton(bool show = true);
        void ShowConfirmButton(bool show = true);

        void SetReportStatus(string pieceName, string status);
        void SetReportStatus_ReportName(string reportName, bool success);
        void ResetFocus();
        void SetLangModel(MultiPieceCellLangModel model);
        void DrawWarning();
    }
}
