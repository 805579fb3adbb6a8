/*
 * Runs a dialog in which the user picks a source sheet from a combo box and works on a grid with
 * one row per destination piece. Each row has a selection checkbox, the piece, an editable new
 * sheet name, a creation date and a status cell. A controller drives it through the interface
 * methods: SetLangModel sets the texts, ShowForm shows it over Excel, Render fills the combo and
 * the grid from Model, and the SetReportStatus methods mark rows while sheets are created.
 * Checkbox clicks, name edits, date sorts and drag-and-drop moves write back into Model by row
 * index. The current warnings and the selected pieces together decide whether Add Sheets is
 * enabled and what the header checkbox shows.
 */
using MiroRel.Controller.Forms;
using MiroRel.UI.Controls;
using MiroRel.UI.Util;
using MiroRel.Util;
using PWInspector.Common.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MiroRel.Logic.UI.Forms;
using MiroRel.Logic.UI.Properties;
using MiroRel.Logic.Util;
using Log = MiroRel.Util.Log;

namespace MiroRel.UI.Forms.AddPieces
{
    /// <summary>
    /// Dialog that lists source sheets and builds one row per piece to get a report sheet. Row
    /// order in the grid always matches Model.DestinationData.Pieces.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MultiPieceReportSheetsForm : Form, IMultiPieceReportSheetsForm
    {
        #region Properties
        /// <summary>
        /// Shared state for the whole form. The render methods read ChoicesData and
        /// DestinationData. The handlers write back Selected, Name and SelectedIndex, and reorder
        /// Pieces. Load replaces a null model with an empty one.
        /// </summary>
        public ReportMultiPiecesSheetsData Model { get; set; }
        /// <summary>
        /// Custom header cell of the Selected column, created in InitHeaderCheck. Its click handler
        /// is detached when the grid is empty or locked, and attached again by RenderNewPieces_
        /// whenever rows exist.
        /// </summary>
        private CheckBoxHeaderCell CheckHeader { get; set; }

        /// <summary>
        /// False while the header checkbox sets all rows, so the header state is not recomputed
        /// meanwhile.
        /// </summary>
        private bool CheckedInTable { get; set; }

        /// <summary>
        /// Display texts copied in by SetLangModel. Until that call they are null, so warnings
        /// shown earlier have no text.
        /// </summary>
        private string WarningNameModifiedText { get; set; }
        private string WarningNoDataText { get; set; }
        private string WarningManyPiecesText { get; set; }
        private string WarningNotConnectedProjectText { get; set; }
        private string DescriptionNoDataText { get; set; }
        private string DescriptionNoPiecesText { get; set; }
        private string ErrorTooltipText { get; set; }
        /// <summary>
        /// Label created only by DrawWarning. It is separate from the designer's lblWarning in the
        /// header, which the warning methods use.
        /// </summary>
        private ImageLabel LblWarning { get; set; }

        private string WarningOutOfRangeText { get; set; }
        private string SelectedSheetHiddenText { get; set; }
        #endregion
        #region Drag Row Variables
        /// <summary>
        /// -1 means no row is pressed for dragging.
        /// </summary>
        private int draggedRowIndex { get; set; }
        /// <summary>
        /// Column of the last left press. DragDrop uses it to reselect the same column at the row's
        /// new position.
        /// </summary>
        private int draggedColumnIndex { get; set; }
        #endregion
        #region Events

        /// <summary>
        /// Raised after DisableFormEvents has locked the combo and the grid.
        /// </summary>
        public event EventHandler OnClickConfirm;
        /// <summary>
        /// Raised with null event args, after Model.ChoicesData.SelectedIndex already holds the new
        /// choice.
        /// </summary>
        public event EventHandler OnSelectedSheetChanged;
        /// <summary>
        /// Forwarded with the button as sender. The form does not close itself on cancel.
        /// </summary>
        public event EventHandler OnCancel;
        /// <summary>
        /// Raised with null sender and args from FormClosed, whichever way the form was closed.
        /// </summary>
        public event EventHandler OnClosedForm;
        #endregion
        #region Constructor
        /// <summary>
        /// The order of steps matters. InitializeComponent creates the Selected column that
        /// InitHeaderCheck replaces the header of. The grid itself is filled only in Load, from the
        /// Model stored here.
        /// </summary>
        public MultiPieceReportSheetsForm(ReportMultiPiecesSheetsData model)
        {
            InitializeComponent();
            InitHeaderCheck();
            // After this, empty status cells get a blank 1x1 bitmap as their null value, so rows
            // without a status draw no image instead of the grid's default missing-image icon.
            Model = model;
            (dgNewSheets.Columns["ColumnStatus"] as DataGridViewImageColumn).DefaultCellStyle.NullValue = new Bitmap(1, 1);
            // Hooked to CellValueChanged, so the restricted-name check runs after every committed
            // change to any cell. The handler filters down to the name column.
            dgNewSheets.CellValueChanged += NewPiecesDg_CellEditEnding;
            // Visual styles are turned off here because the header back color below only takes
            // effect without them.
            dgNewSheets.EnableHeadersVisualStyles = false;
            dgNewSheets.ColumnHeadersDefaultCellStyle.BackColor = Color.LightGray;
            // Starts true so that ValidatePieces keeps the header checkbox in step with the rows.
            CheckedInTable = true;
            // Header clicks do not sort automatically. dgNewSheets_ColumnHeaderMouseClick sorts
            // the grid and the pieces together.
            CreationDate.SortMode = DataGridViewColumnSortMode.Programmatic;
            // Replaces the designer name "CreationDate" with the id of the date field. Lookups by
            // the old name no longer find this column.
            CreationDate.Name = (new PiecesModel().DateTime.Id).ToString();
        }
        #endregion
        #region Interface Methods

        /// <summary>
        /// Must run before any warning is shown, since it is the only place the warning texts are
        /// set. It ends with ResizeControls because the Add Sheets caption may now be longer.
        /// </summary>
        public void SetLangModel(MultiPieceSheetLangModel model)
        {
            Text = model.FormTitle;
            lblSourceSheet.Text = model.LblSourceSheet;
            lblNewSheets.Text = model.LblNewSheets;
            btnAddSheets.Text = model.BtnAddSheets;
            btnCancel.Text = model.BtnCancel;
            btnClose.Text = model.BtnClose;
            PiecesToReport.HeaderText = model.PiecesToReport;
            NewSheetNames.HeaderText = model.NewSheetNames;
            CreationDate.HeaderText = model.CreationDate;
            ColumnStatus.HeaderText = model.ColumnStatus;

            WarningNameModifiedText = model.WarningNameModified;
            WarningNoDataText = model.WarningNoData;
            WarningManyPiecesText = model.WarningManyPieces;
            WarningNotConnectedProjectText = model.WarningNotConnectedProject;
            DescriptionNoPiecesText = model.DescriptionNoPieces;
            ErrorTooltipText = model.ErrorTooltip;
            WarningOutOfRangeText = model.WarningOutOfRange;
            SelectedSheetHiddenText = model.SelectedHiddenSheet;

            ResizeControls();
        }

        private void ResizeControls()
        {
            using Graphics graphics = CreateGraphics();
            // Designer width of 80 px, used as the lower bound.
            var initialWidthAddSheets = btnAddSheets.Width;
            // Adds 15 px of padding to the measured text. The button only grows to fit translated
            // text, never below its designer width. Example: 92.4 px of text gives 107 px, wider
            // than 80.
            var newWidthAddSheets = (int)graphics.MeasureString(btnAddSheets.Text, btnAddSheets.Font).Width + 15;

            if(newWidthAddSheets > initialWidthAddSheets)
            {
                btnAddSheets.Width = newWidthAddSheets;
            }
        }

        public void DrawWarning()
        {
            // Left and right margins match the New sheets label so the text lines up with it. It
            // goes into the auto-sized fourth row of tlBody.
            LblWarning = new ImageLabel()
            {
                Margin = new Padding(lblNewSheets.Location.X, 7, lblNewSheets.Location.X, 0)
            };
            tlBody.Controls.Add(LblWarning, 0, 3);
            LblWarning.Text = WarningOutOfRangeText;
        }

        public void ShowWarning(string warning)
        {
        }

        public void ShowForm()
        {
            // Makes the Excel main window the owner, so the dialog stays in front of Excel.
            NativeWindow oWindow = new NativeWindow();
            oWindow.AssignHandle(ExcelDna.Integration.ExcelDnaUtil.WindowHandle);
            // Show is modeless, so this call returns at once. The controller learns what the user
            // did through the events.
            this.Show(oWindow);
        }

        public void CloseForm()
        {
            // Close always runs on the UI thread. Invoke needs the window handle to exist.
            this.Invoke(new Action(() => { CloseForm_(); }));
        }

        /// <summary>
        /// The order matters. The combo pass sets Model.ChoicesData.SelectedIndex, which
        /// RenderSourceComboWarning reads. The grid pass runs last, so its ValidatePieces call
        /// decides the final Add Sheets state from both the selection and the blocking warnings.
        /// </summary>
        public void Render()
        {
            this.Invoke(new Action(() =>
            {
                RenderSourceInfoPanel_();
                RenderSourceComboWarning();
                RenderNewPieces_();
            }));
        }

        /// <summary>
        /// Rebuilds only the grid and leaves the combo and the warning row as they are.
        /// </summary>
        public void RenderNewPieces()
        {
            this.Invoke(new Action(() => { RenderNewPieces_(); }));
        }

        /// <summary>
        /// These show, hide and enable toggles go through UseInvoke. A caller on the UI thread runs
        /// them at once, and a worker thread is marshalled.
        /// </summary>
        public void ShowCloseButton(bool show = true)
        {
            UseInvoke(new Action(() => { btnClose.Visible = show; }));
        }

        public void ShowConfirmButton(bool show = true)
        {
            UseInvoke(new Action(() => { btnAddSheets.Visible = show; }));
        }

        public void ShowCancelButton(bool show = true)
        {
            UseInvoke(new Action(() => { btnCancel.Visible = show; }));
        }

        public void EnableConfirmButton(bool enable = true)
        {
            UseInvoke(new Action(() => { btnAddSheets.Enabled = enable; }));
        }

        /// <summary>
        /// Writes the status as plain text into every row whose piece matches.
        /// </summary>
        public void SetReportStatus(string pieceName, string status)
        {
            UseInvoke(new Action(() => { SetReportStatus_(pieceName, status); }));
        }

        private void SetReportStatus_(string pieceName, string status)
        {
            // Compares the piece column (PiecesToReport) exactly and case-sensitively, not the new
            // sheet name.
            foreach (DataGridViewRow row in dgNewSheets.Rows)
            {
                if (row.Cells["PiecesToReport"].Value.ToString().Equals(pieceName))
                {
                    Log.LogEntry(LoggingLevelType.Info, $"Piece found {pieceName} status: {status}");
                    DataGridViewTextBoxCell textBoxStatusCell = new DataGridViewTextBoxCell
                    {
                        Value = status
                    };
                    // Puts a text cell into the image column so the status shows as text. Every
                    // row whose piece name matches is updated.
                    row.Cells["ColumnStatus"] = textBoxStatusCell;
                }
            }
        }

        /// <summary>
        /// Writes a done or error icon instead of text into every row whose piece matches.
        /// </summary>
        public void SetReportStatus_ReportName(string reportName, bool isDone)
        {
            UseInvoke(new Action(() => { SetReportStatus_ReportName_(reportName, isDone); }));
        }

        private void SetReportStatus_ReportName_(string reportName, bool isDone)
        {
            foreach (DataGridViewRow row in dgNewSheets.Rows)
            {
                if (row.Cells["PiecesToReport"].Value.ToString().Equals(reportName))
                {
                    // Used only for the log line; the cell shows an icon.
                    string status = isDone ? "Done" : "Error";
                    Log.LogEntry(LoggingLevelType.Info, $"Piece found {reportName} status: {status}");
                    DataGridViewImageCell imageStatusCell = new DataGridViewImageCell
                    {
                        Value = IconSizeManager.GetStatusIcon(isDone, row.Height, -4)
                    };
                    // This replaces whatever status cell the row had, including a text cell set by
                    // SetReportStatus_.
                    row.Cells["ColumnStatus"] = imageStatusCell;
                }
            }
        }


        /// <summary>
        /// posX and posY are taken relative to tlBody, which is the control the balloon is anchored
        /// to.
        /// </summary>
        public void ShowErrorTooltip(int posX, int posY)
        {
            // Clears any balloon still showing before a new one is shown for 3 seconds.
            ttCharactersWarning.RemoveAll();
            this.ttCharactersWarning.Show(ErrorTooltipText, tlBody, posX, posY, 3000);
        }

        #endregion

        #region UI events
        public void NewPiecesDg_CellEditEnding(object sender, DataGridViewCellEventArgs e)
        {
            // Applies only to the new-name column. A restricted value is kept in the cell and only
            // triggers the tooltip.
            if (e.ColumnIndex == dgNewSheets.Columns["NewSheetNames"].Index && e.RowIndex >= 0)
            {
                var item = dgNewSheets.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                if (item != null)
                {
                    string value = item.ToString();
                    if (PreviewFilterUtil.HasRestrictedValues(value))
                    {
                        Rectangle rect = dgNewSheets.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                        // Places the balloon half a row above the cell's top edge.
                        ShowErrorTooltip(rect.Left, rect.Top - rect.Height / 2);
                    }
                }
            }
        }

        /// <summary>
        /// Locates the first row whose new sheet name equals value exactly. It returns the same
        /// half-row-above point that NewPiecesDg_CellEditEnding computes, so a caller can pass it
        /// to ShowErrorTooltip.
        /// </summary>
        public Point GetRestrictedCell(string value)
        {
            try
            {
                // Finds the grid by control names. A failed lookup or a null cell lands in the
                // catch, and (-1, -1) means not found.
                DataGridView dgRenameSheets = (DataGridView)Controls["tlReportSheets"].Controls["tlBody"].Controls["dgNewSheets"];
                foreach (DataGridViewRow item in dgRenameSheets.Rows)
                {
                    if (item.Cells[NewSheetNames.Index].Value.ToString() == value)
                    {
                        Rectangle rect = dgRenameSheets.GetCellDisplayRectangle(NewSheetNames.Index, item.Index, false);
                        return new Point(rect.Left, rect.Top - rect.Height / 2);
                    }
                }

                return new Point(-1, -1);
            }
            catch (Exception)
            {
                return new Point(-1, -1);
            }

        }

        /// <summary>
        /// The default false disables the controls. The header checkbox stops reacting to clicks.
        /// </summary>
        public void DisableFormEvents(bool enabledControls = false)
        {
            // The combo and the grid share one flag, so passing true enables both again.
            cbSources.Enabled = enabledControls;
            dgNewSheets.ReadOnly = !enabledControls;
            // Removing a handler that is not attached does nothing. A later RenderNewPieces_ with
            // rows attaches it again, so a re-render undoes this part of the lock.
            CheckHeader.OnCheckBoxHeaderClick -= CheckHeader_OnCheckBoxHeaderClick;
        }

        /// <summary>
        /// Replaces the piece list on the caller's thread, then rebuilds the grid on the UI thread.
        /// The rows are rebuilt from the new list, so any edits held only in the old grid are
        /// dropped.
        /// </summary>
        public void SetNewDestinationPieceData(NewPiecesData newData)
        {
            Model.DestinationData = newData;
            RenderNewPieces();
        }

        /// <summary>
        /// Invoke is synchronous, so the caller blocks until the action has finished on the UI
        /// thread.
        /// </summary>
        public void QueueOperation(Action action)
        {
            Invoke(action);
        }

        /// <summary>
        /// Shows the renamed-sheet warning and keeps Add Sheets enabled, since a rename does not
        /// block.
        /// </summary>
        public void SetWindowStateRenamedSheets()
        {
            pbWarning.Visible = true;
            lblWarning.Text = WarningNameModifiedText;
            lblWarning.Visible = true;
            btnAddSheets.Enabled = true;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Closing raises FormClosed, which raises OnClosedForm.
        /// </summary>
        private void CloseForm_()
        {
            this.Close();
        }

        #region Render
        /// <summary>
        /// Clears and refills the combo from ChoicesData.Items in order, so combo index i is item
        /// i. SourceInfoCombo_SelectionChangeCommitted relies on this when it indexes Items.
        /// </summary>
        private void RenderSourceInfoPanel_()
        {
            ComboBox comboBox = cbSources;
            comboBox.Items.Clear();
            foreach (PiecesPerSheet sheetData in Model.ChoicesData.Items)
            {
                string sheetString = sheetData.Sheet.Name;
                if (!sheetData.IsEmptySheet)
                {
                    sheetString += " (";
                    // Counts the names already appended. It decides which pieces get a leading
                    // space and which get a trailing comma.
                    int piecesWritten = 0;

                    if (sheetData.Pieces.Count == 0)
                    {
                        sheetString += DescriptionNoPiecesText;
                    }
                    else
                    {
                        foreach (var item in sheetData.Pieces)
                        {
                            // Builds text such as "Sheet1 (A, B)". A non-empty sheet with no
                            // pieces gets the no-pieces description in the parentheses, and an
                            // empty sheet shows only its name.
                            sheetString += $"{(piecesWritten == 0 ? $"{item.BaseName ?? ""}" : $" {item.BaseName}")}";

                            if (piecesWritten < sheetData.Pieces.Count - 1)
                            {
                                sheetString += ",";
                            }

                            piecesWritten++;
                        }
                    }

                    sheetString += ")";
                }

                comboBox.Items.Add(sheetString);
            }

            foreach (var item in comboBox.Items)
            {
                // Matches by substring against the whole display text, piece names included, and
                // the first item that contains it wins. Each non-matching item resets the
                // selection to 0, so 0 is the result when nothing matches. With no items the
                // selection is left untouched.
                if (item.ToString().Contains(Model.ChoicesData.ActiveSheet))
                {
                    // A SelectedIndex set from code does not raise SelectionChangeCommitted, so
                    // OnSelectedSheetChanged is not fired during a render.
                    comboBox.SelectedIndex = comboBox.Items.IndexOf(item);
                    Model.ChoicesData.SelectedIndex = comboBox.SelectedIndex;
                    return;
                }
                else
                {
                    comboBox.SelectedIndex = 0;
                    Model.ChoicesData.SelectedIndex = comboBox.SelectedIndex;
                }
            }
        }

        private void RenderNewPieces_()
        {
            // Collects each piece's Selected flag in row order, to work out the header checkbox
            // state after the loop.
            List<bool> selectedPieces = new List<bool>();
            DataGridView table = dgNewSheets;
            // Old row indexes become invalid on rebuild, so any recorded drag row is cleared.
            table.Rows.Clear();
            draggedRowIndex = -1;
            // Used only for its PageScale in the row height below.
            Graphics g = CreateGraphics();

            // The sort direction is kept in the session so it survives re-renders.
            CreationDate.HeaderCell.SortGlyphDirection = SessionManager.GetAddPiecesColumnSorted().Sorting;

            if (CreationDate.HeaderCell.SortGlyphDirection == SortOrder.Ascending)
            {
                // The sort is applied to the model list before the rows are built from it, so grid
                // order and piece order agree. Only an ascending sort is reapplied; any other
                // direction keeps the list's current order.
                MultipiecesUtil.SortGridAndPieces(CreationDate.HeaderCell.SortGlyphDirection, dgNewSheets, CreationDate, Model.DestinationData.Pieces);
            }

            foreach (var item in Model.DestinationData.Pieces)
            {
                // The values follow the grid's column order: Selected, PiecesToReport,
                // NewSheetNames, CreationDate. The status cell is left empty and shows the blank
                // null image. Selected is stored as a bool here, while the column's TrueValue and
                // FalseValue are "1" and "0"; GetRightValue reads either form.
                table.Rows.Add(item.Selected, item.AvailablePiece, item.Name, item.PieceDateTime);
                selectedPieces.Add(item.Selected);
                int index = table.Rows.Count - 1;
                // The last cell is the status column.
                int lastCellIndex = table.Rows[index].Cells.Count - 1;

                // The grid is rebuilt on every render, so each handler is removed before it is
                // added to keep exactly one subscription. Cells[...].DataGridView is the grid
                // itself, not the cell.
                table.Rows[index].Cells[lastCellIndex].DataGridView.CellMouseClick -= NewPiecesGrid_CellContentClick;
                table.Rows[index].Cells[lastCellIndex].DataGridView.CellMouseClick += NewPiecesGrid_CellContentClick;
                table.Rows[index].Cells[0].DataGridView.CurrentCellDirtyStateChanged -= NewPiecesGrid_CheckContentChanged;
                table.Rows[index].Cells[0].DataGridView.CurrentCellDirtyStateChanged += NewPiecesGrid_CheckContentChanged;
                // Mono's grid raises no dirty state for a checkbox click: its content click runs the
                // handler, whose EndEdit commits the new value.
                table.Rows[index].Cells[0].DataGridView.CellContentClick -= NewPiecesGrid_CheckContentChanged;
                table.Rows[index].Cells[0].DataGridView.CellContentClick += NewPiecesGrid_CheckContentChanged;
                // Row height is the height of "Pj", which has both an ascender and a descender,
                // plus 9 scaled pixels. Example: a 15 px text height at PageScale 1 gives 24.
                table.Rows[index].Height = TextRenderer.MeasureText("Pj", table.Font).Height + (int)Math.Ceiling(9 * g.PageScale);
            }
            // Removed before it is added again, so the sort handler stays subscribed exactly once
            // across renders.
            dgNewSheets.ColumnHeaderMouseClick -= dgNewSheets_ColumnHeaderMouseClick;
            dgNewSheets.ColumnHeaderMouseClick += dgNewSheets_ColumnHeaderMouseClick;
            ConfigureDragDropEvents();
            // Find returns false when no item is true, and also on an empty list. So isChecked
            // means at least one piece is selected, and isIndeterminate means at least one is not.
            bool isChecked = Convert.ToBoolean(selectedPieces.Find(f => f == true));
            bool isIndeterminate = Convert.ToBoolean(selectedPieces.Any(item => item.Equals(false)));
            // Example: selections [true, false] give isChecked true and isIndeterminate true, so
            // the header shows Indeterminate. An empty list gives false and false, so the header
            // is first set to Unchecked, which the block below then replaces with CheckedDisabled.
            ValidatePieces(isChecked, isIndeterminate);

            // With no rows the header checkbox is disabled and ignores clicks.
            if (dgNewSheets.RowCount < 1)
            {
                CheckHeader.CheckHeaderState = CheckType.CheckedDisabled;
                CheckHeader.OnCheckBoxHeaderClick -= CheckHeader_OnCheckBoxHeaderClick;
            }
            else
            {
                CheckHeader.OnCheckBoxHeaderClick -= CheckHeader_OnCheckBoxHeaderClick;
                CheckHeader.OnCheckBoxHeaderClick += CheckHeader_OnCheckBoxHeaderClick;
            }
        }

        /// <summary>
        /// Each event is removed before it is added again, so repeated renders keep one
        /// subscription per event. The drag runs in this order: CellMouseDown records the row,
        /// CellMouseLeave starts DoDragDrop, DragOver accepts or refuses the target, DragDrop moves
        /// the row, and CellMouseUp clears a pending press.
        /// </summary>
        private void ConfigureDragDropEvents()
        {
            dgNewSheets.CellMouseDown -= dgNewSheets_CellMouseDown;
            dgNewSheets.CellMouseDown += dgNewSheets_CellMouseDown;

            dgNewSheets.CellMouseLeave -= dgNewSheets_CellMouseLeave;
            dgNewSheets.CellMouseLeave += dgNewSheets_CellMouseLeave;

            dgNewSheets.CellMouseUp -= dgNewSheets_CellMouseUp;
            dgNewSheets.CellMouseUp += dgNewSheets_CellMouseUp;

            dgNewSheets.DragDrop -= dgNewSheets_DragDrop;
            dgNewSheets.DragDrop += dgNewSheets_DragDrop;

            dgNewSheets.DragOver -= dgNewSheets_DragOver;
            dgNewSheets.DragOver += dgNewSheets_DragOver;
        }

        private void RenderSourceComboWarning()
        {
            // An index outside Items returns early and leaves the warning row and the Add Sheets
            // state as they were.
            int index = Model.ChoicesData.SelectedIndex;
            if (index < 0 || index >= Model.ChoicesData.Items.Count)
            {
                return;
            }

            var itemValue = Model.ChoicesData.Items[index];
            var warnings = Model.GetCurrentWarnings();
            bool isShown = warnings.EmptySheetWarning || warnings.MultiplePiecesInSheetWarning ||
                warnings.RenamedSheetsWarnings || warnings.DifferentProjectWarning || warnings.HiddenSheetWarning;
            // Enables the combo again on every call, even after DisableFormEvents has locked it.
            cbSources.Enabled = true;
            if (isShown)
            {
                pbWarning.Visible = true;
                lblWarning.Visible = true;
                // Only one text is shown even when several flags are set. GetWarningString picks
                // it by priority.
                lblWarning.Text = GetWarningString(warnings);
                // Renamed and hidden sheets only warn. These three block Add Sheets.
                if (warnings.EmptySheetWarning || warnings.MultiplePiecesInSheetWarning || warnings.DifferentProjectWarning)
                {
                    btnAddSheets.Enabled = false;
                }
                else
                {
                    btnAddSheets.Enabled = true;
                }
            }
            else
            {
                lblWarning.Visible = false;
                pbWarning.Visible = false;
                btnAddSheets.Enabled = true;
            }
        }

        /// <summary>
        /// Only one message is shown, chosen in this priority order, with blocking conditions
        /// first. With no flag set the result is an empty string.
        /// </summary>
        private string GetWarningString(ReportMultiPiecesWarnings warnings)
        {
            // Example: with both the renamed flag and the empty-sheet flag set, the empty-sheet
            // check comes first and WarningNoDataText is returned.
            string warningText = string.Empty;
            if (warnings.EmptySheetWarning)
            {
                warningText = WarningNoDataText;
            }
            else if (warnings.MultiplePiecesInSheetWarning)
            {
                warningText = WarningManyPiecesText;
            }
            else if (warnings.DifferentProjectWarning)
            {
                warningText = WarningNotConnectedProjectText;
            }
            else if (warnings.RenamedSheetsWarnings)
            {
                warningText = WarningNameModifiedText;
            }
            else if(warnings.HiddenSheetWarning)
            {
                warningText = SelectedSheetHiddenText;
            }

            return warningText;
        }

        /// <summary>
        /// Calls from other threads are marshalled to the UI thread; calls on the UI thread run
        /// directly.
        /// </summary>
        private void UseInvoke(Action action)
        {
            if (InvokeRequired == true)
            {
                this.Invoke(action);
            }
            else
            {
                action();
            }
        }

        #endregion
        #endregion Private Methods

        #region Events (1)

        private void MultiPieceReportSheetsForm_Load(object sender, EventArgs e)
        {
            // Falls back to an empty model so Render does not need a null check.
            Model = Model ?? new ReportMultiPiecesSheetsData();
            // Load runs after the window handle exists, so the Invoke inside Render can run. The
            // interface methods that call Invoke directly also need the handle.
            Render();
            // RenderNewPieces_ already disables the header on an empty grid. This repeats that
            // step and adds a repaint, so the disabled state shows from the first paint.
            if (dgNewSheets.RowCount == 0)
            {
                CheckHeader.CheckHeaderState = CheckType.CheckedDisabled;
                // Repaints so the header shows its disabled state at once.
                dgNewSheets.Invalidate();
                CheckHeader.OnCheckBoxHeaderClick -= CheckHeader_OnCheckBoxHeaderClick;
            }
        }

        private void ConfirmBtn_Click(object sender, EventArgs e)
        {
            // Locks the source list and the grid before raising the event, so the selection cannot
            // change while sheets are created.
            DisableFormEvents();
            OnClickConfirm?.Invoke(this, e);
        }

        /// <summary>
        /// Wired to CellMouseClick, so it runs for a click of any mouse button anywhere in a cell,
        /// not only on the checkbox itself.
        /// </summary>
        private void NewPiecesGrid_CellContentClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridView dataTable = dgNewSheets;
            Point location = e.Location;
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            var cell = dataTable.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Exact type check, so only the checkbox column updates the selection.
            if (cell.GetType() == typeof(DataGridViewCheckBoxCell))
            {
                DataGridViewCheckBoxCell checkCell = (DataGridViewCheckBoxCell)cell;
                // Example: a box shown unchecked (false) when clicked sets the piece's Selected to
                // true.
                var value = (bool)checkCell.EditedFormattedValue;
                // Grid rows and Model.DestinationData.Pieces are matched by index, so every
                // reorder must move both lists together. The model gets the negation of the value
                // shown at the time of the click.
                Model.DestinationData.Pieces[e.RowIndex].Selected = !value;
            }
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            OnCancel?.Invoke(sender, e);
        }

        /// <summary>
        /// Closes directly, without raising OnCancel. FormClosed still raises OnClosedForm.
        /// </summary>
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void NewPiecesGrid_CellEndEdit_1(object sender, DataGridViewCellEventArgs e)
        {
            // Returns early while draggedRowIndex holds a row index above 0 that CellMouseDown
            // recorded and nothing has cleared yet.
            if (draggedRowIndex > 0)
            {
                return;
            }

            try
            {
                int y = e.RowIndex;
                int x = e.ColumnIndex;
                if (x < 0 || y < 0)
                {
                    return;
                }
                if (dgNewSheets.Columns[x].Name == "NewSheetNames")
                {
                    // Copies the edited name into the piece at the same index. Any failure, such
                    // as a null cell value, is logged and the model keeps its old name.
                    string m = dgNewSheets.Rows[y].Cells[x].Value.ToString();
                    Model.DestinationData.Pieces[y].Name = m;
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        #endregion

        #region Checkbox events
        private void CheckHeader_OnCheckBoxHeaderClick(CheckBoxHeaderCellEventArgs e)
        {
            // Clicks are ignored only when the grid is both read-only and empty.
            if (dgNewSheets.ReadOnly && dgNewSheets.RowCount <= 0)
            {
                return;
            }
            // Turned off while rows are set one by one, so ValidatePieces does not overwrite the
            // header's clicked state partway through. It is restored afterwards.
            CheckedInTable = false;
            foreach (DataGridViewRow row in dgNewSheets.Rows)
            {
                row.Cells[0].Value = e.CheckState;
                // Indexes the model by row.Index, keeping grid row i paired with piece i.
                Model.DestinationData.Pieces[row.Index].Selected = Convert.ToBoolean(e.CheckState);
                // Each call runs ValidateCheckedPieces, which commits edits and updates Add
                // Sheets. The header state is left alone here because CheckedInTable is false.
                NewPiecesGrid_CheckContentChanged(row, e);
            }
            CheckedInTable = true;
            // Makes a checkbox that is still in edit mode show the value just assigned.
            dgNewSheets.RefreshEdit();
        }
        #endregion

        #region UI events (2)

        private void SourceInfoCombo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires only for a change made by the user, never for
            // SelectedIndex set from code.
            var comboBox = (ComboBox)sender;
            try
            {
                // Any failure, such as an index of -1, is swallowed and leaves the previous
                // selection in place.
                if (Model.ChoicesData.Items[comboBox.SelectedIndex] != null)
                {
                    Model.ChoicesData.SelectedIndex = comboBox.SelectedIndex;
                    // Listeners refresh the data first, then warnings and the Add button state are
                    // recomputed.
                    OnSelectedSheetChanged?.Invoke(this, null);
                    RenderSourceComboWarning();
                    ValidateCheckedPieces();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shared handler for CurrentCellDirtyStateChanged, CellContentClick and the header loop.
        /// Its sender and args are not used.
        /// </summary>
        private void NewPiecesGrid_CheckContentChanged(object sender, EventArgs e)
        {
            ValidateCheckedPieces();
        }

        private void ValidateCheckedPieces()
        {
            // Commits the pending checkbox edit first. The dirty-state event fires before the new
            // value is stored in Value.
            dgNewSheets.EndEdit();
            List<bool> selectedPieces = new List<bool>();
            foreach (DataGridViewRow row in dgNewSheets.Rows)
            {
                var checkCell = row.Cells[0] as DataGridViewCheckBoxCell;
                if (checkCell.IsInEditMode)
                {
                    selectedPieces.Add(GetRightValue(checkCell.Value));
                }
                else
                {
                    selectedPieces.Add(GetRightValue(checkCell.Value));
                }
            }
            // Same rule as in RenderNewPieces_: any true makes isChecked, and any false makes
            // isIndeterminate.
            bool isChecked = Convert.ToBoolean(selectedPieces.Find(f => f == true));
            bool isIndeterminate = Convert.ToBoolean(selectedPieces.Any(item => item.Equals(false)));
            ValidatePieces(isChecked, isIndeterminate);
        }

        /// <summary>
        /// Add is enabled only when some piece is selected and none of the blocking warnings (empty
        /// sheet, many pieces, other project) apply. The header shows Unchecked when none are
        /// selected, Indeterminate for a mix, and Checked when all are selected.
        /// </summary>
        private void ValidatePieces(bool enabled, bool isIndeterminate)
        {
            EnableConfirmButton(enabled);
            if (enabled)
            {
                ReportMultiPiecesWarnings warnings = Model.GetCurrentWarnings();
                bool isShown = warnings.EmptySheetWarning || warnings.MultiplePiecesInSheetWarning ||
                    warnings.DifferentProjectWarning;
                EnableConfirmButton(!isShown);
            }
            // While CheckedInTable is false, only the button is updated and the header keeps the
            // state the header click gave it.
            if (CheckedInTable)
            {
                // Example: [true, true] gives enabled true and isIndeterminate false, so the
                // header shows Checked. [false, false] gives Unchecked.
                if (enabled)
                {
                    if (isIndeterminate)
                    {
                        CheckHeader.CheckHeaderState = CheckType.Indeterminate;
                    }
                    else
                    {
                        CheckHeader.CheckHeaderState = CheckType.Checked;
                    }
                }
                else
                {
                    CheckHeader.CheckHeaderState = CheckType.Unchecked;
                }
                dgNewSheets.Invalidate();
            }
        }

        #endregion

        #region HeaderSelection
        /// <summary>
        /// Case-sensitive, so "True" falls through to false, like any other string.
        /// </summary>
        private bool GetRightValue(string value)
        {
            if (value.Equals("true"))
            {
                return true;
            }
            else if (value.Equals("false"))
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Only exactly 1 counts as selected. 0, 2 or -1 all give false.
        /// </summary>
        private bool GetRightValue(int value)
        {
            if (value == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The Selected column uses "1" and "0" as its values. "1" and true convert to 1 and give
        /// true. null converts to 0 and gives false. A string that is not a number falls back to an
        /// exact, case-sensitive match on "true".
        /// </summary>
        private bool GetRightValue(object value)
        {
            try
            {
                return GetRightValue(Convert.ToInt32(value));
            }
            catch (Exception)
            {
                return GetRightValue(value.ToString());
            }
        }

        /// <summary>
        /// Must run after InitializeComponent, since it replaces the header cell of the designer's
        /// Selected column.
        /// </summary>
        private void InitHeaderCheck()
        {
            CheckHeader = new CheckBoxHeaderCell();

            // First subscription of the header handler. The render and load methods later remove
            // it or add it again.
            CheckHeader.OnCheckBoxHeaderClick += new CheckBoxHeaderClickHandler(CheckHeader_OnCheckBoxHeaderClick);
            // Swaps in the custom header cell that draws and reports the select-all checkbox.
            Selected.HeaderCell = CheckHeader;

            // Set remaning attributes for the column header.
            Selected.HeaderText = "";
        }

        #endregion

        /// <summary>
        /// Reached whichever way the form closes: the Close button, CloseForm or the title bar.
        /// </summary>
        private void MultiPieceReportSheetsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            OnClosedForm?.Invoke(null, null);
        }

        #region Drag and drop events

        private void dgNewSheets_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.Button != MouseButtons.Left)
            {
                return;
            }

            // A pressed row index of -1 means no drag can start. Header presses and other buttons
            // are ignored.
            draggedRowIndex = e.RowIndex;
            draggedColumnIndex = e.ColumnIndex;
        }

        private void dgNewSheets_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicks on any other header, including the select-all checkbox header in column 0,
            // are ignored here.
            if (e.ColumnIndex != CreationDate.Index)
            {
                return;
            }
            MultipiecesUtil.SortPiecesTableByCreationDate(CreationDate, dgNewSheets, Model.DestinationData.Pieces, CreationDate.Index);
        }

        private void dgNewSheets_DragDrop(object sender, DragEventArgs e)
        {
            // e.X and e.Y are screen coordinates, so they are converted to grid coordinates before
            // the hit test.
            Point p = new Point(e.X, e.Y);
            Point clientPoint = dgNewSheets.PointToClient(p);
            int rowIndex = dgNewSheets.HitTest(clientPoint.X, clientPoint.Y).RowIndex;
            if (rowIndex < 0)
            {
                draggedRowIndex = -1;
                return;
            }
            // This is the same row object that CellMouseLeave passed to DoDragDrop.
            var movedRow = e.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;
            // Takes the piece before either list changes. Grid and model get the same remove and
            // insert so row i stays piece i. Example: [A,B,C,D], dragging B (1) onto D (3) removes
            // it to give [A,C,D], then inserts at 3 to give [A,C,D,B].
            var movedPiece = Model.DestinationData.Pieces[draggedRowIndex];
            // The row must leave the grid before it can be inserted again, since a row that
            // already belongs to a grid cannot be inserted.
            dgNewSheets.Rows.RemoveAt(draggedRowIndex);

            dgNewSheets.Rows.Insert(rowIndex, movedRow);
            Model.DestinationData.Pieces.RemoveAt(draggedRowIndex);
            Model.DestinationData.Pieces.Insert(rowIndex, movedPiece);

            // A manual move breaks the date order, so the sort glyph is cleared.
            CreationDate.HeaderCell.SortGlyphDirection = SortOrder.None;
            // Clears the press so that a later CellMouseLeave does not start another drag.
            draggedRowIndex = -1;
            dgNewSheets.ClearSelection();
            // Clearing the active control moves focus away from the grid, taking it out of any
            // edit mode.
            ActiveControl = null;
            // Reselects the cell in the column that was pressed, now at the row's new position.
            dgNewSheets.Rows[rowIndex].Cells[draggedColumnIndex].Selected = true;
        }

        private void dgNewSheets_DragOver(object sender, DragEventArgs e)
        {
            Point p = new Point(e.X, e.Y);
            Point clientPoint = dgNewSheets.PointToClient(p);
            int rowIndex = dgNewSheets.HitTest(clientPoint.X, clientPoint.Y).RowIndex;
            // Only a drop on an existing row is accepted, which keeps rowIndex valid in DragDrop.
            e.Effect = rowIndex < 0 ? DragDropEffects.None : DragDropEffects.Move;

        }

        private void dgNewSheets_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            // A recorded left press followed by leaving the cell starts the drag. DoDragDrop does
            // not return until the drop ends.
            if (draggedRowIndex < 0)
            {
                return;
            }

            // The whole row object is passed as the drag data, and DragDrop reads it back by its
            // type.
            var selectedRow = dgNewSheets.Rows[draggedRowIndex];

            dgNewSheets.DoDragDrop(
                selectedRow,
                DragDropEffects.Move);
        }

        private void dgNewSheets_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Releasing inside the grid cancels the pending drag.
            draggedRowIndex = -1;
        }

        #endregion Drag and drop events

        /// <summary>
        /// Disposes the designer's component container, which owns the tooltip, before the base
        /// form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. tlReportSheets stacks three parts: tlHeader (70 px) holds
        /// the source label, the combo and the warning icon and text. tlBody holds the label, the
        /// grid, a 4 px spacer and an auto-sized fourth row that DrawWarning fills. tlFooter (41
        /// px) holds Add Sheets, then Close and Cancel. The grid's columns are Selected,
        /// PiecesToReport, NewSheetNames, CreationDate and ColumnStatus, in the order
        /// RenderNewPieces_ adds values. EditOnEnter starts editing as soon as a cell gets focus,
        /// so pending checkbox edits are committed with EndEdit.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MiroRel.UI.Forms.AddPieces.MultiPieceReportSheetsForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tlReportSheets = new System.Windows.Forms.TableLayoutPanel();
            this.tlFooter = new System.Windows.Forms.TableLayoutPanel();
            this.btnAddSheets = new System.Windows.Forms.Button();
            this.flButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tlHeader = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblWarning = new System.Windows.Forms.Label();
            this.ifErrorMsg = new System.Windows.Forms.TableLayoutPanel();
            this.pbWarning = new System.Windows.Forms.PictureBox();
            this.lblSourceSheet = new System.Windows.Forms.Label();
            this.cbSources = new System.Windows.Forms.ComboBox();
            this.tlBody = new System.Windows.Forms.TableLayoutPanel();
            this.dgNewSheets = new System.Windows.Forms.DataGridView();
            this.lblNewSheets = new System.Windows.Forms.Label();
            this.ttCharactersWarning = new System.Windows.Forms.ToolTip(this.components);
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.textAndImageColumn1 = new MiroRel.UI.Forms.AddPieces.TextAndImageColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Selected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PiecesToReport = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NewSheetNames = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreationDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStatus = new System.Windows.Forms.DataGridViewImageColumn();
            this.tlReportSheets.SuspendLayout();
            this.tlFooter.SuspendLayout();
            this.flButtons.SuspendLayout();
            this.tlHeader.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.ifErrorMsg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
            this.tlBody.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgNewSheets)).BeginInit();
            this.SuspendLayout();
            // 
            // tlReportSheets
            // 
            this.tlReportSheets.ColumnCount = 1;
            this.tlReportSheets.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlReportSheets.Controls.Add(this.tlFooter, 0, 2);
            this.tlReportSheets.Controls.Add(this.tlHeader, 0, 0);
            this.tlReportSheets.Controls.Add(this.tlBody, 0, 1);
            this.tlReportSheets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlReportSheets.Location = new System.Drawing.Point(0, 0);
            this.tlReportSheets.Margin = new System.Windows.Forms.Padding(0);
            this.tlReportSheets.Name = "tlReportSheets";
            this.tlReportSheets.RowCount = 3;
            this.tlReportSheets.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tlReportSheets.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlReportSheets.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.tlReportSheets.Size = new System.Drawing.Size(482, 336);
            this.tlReportSheets.TabIndex = 0;
            // 
            // tlFooter
            // 
            this.tlFooter.ColumnCount = 2;
            this.tlFooter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlFooter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tlFooter.Controls.Add(this.btnAddSheets, 0, 0);
            this.tlFooter.Controls.Add(this.flButtons, 1, 0);
            this.tlFooter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlFooter.Location = new System.Drawing.Point(0, 295);
            this.tlFooter.Margin = new System.Windows.Forms.Padding(0);
            this.tlFooter.Name = "tlFooter";
            this.tlFooter.RowCount = 1;
            this.tlFooter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlFooter.Size = new System.Drawing.Size(482, 41);
            this.tlFooter.TabIndex = 2;
            // 
            // btnAddSheets
            // 
            this.btnAddSheets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.btnAddSheets.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSheets.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddSheets.Location = new System.Drawing.Point(309, 7);
            this.btnAddSheets.Margin = new System.Windows.Forms.Padding(0, 0, 7, 11);
            this.btnAddSheets.Name = "btnAddSheets";
            this.btnAddSheets.Size = new System.Drawing.Size(80, 23);
            this.btnAddSheets.TabIndex = 1;
            this.btnAddSheets.Text = "Add Sheets";
            this.btnAddSheets.UseVisualStyleBackColor = true;
            this.btnAddSheets.Click += new System.EventHandler(this.ConfirmBtn_Click);
            // 
            // flButtons
            // 
            this.flButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.flButtons.AutoSize = true;
            this.flButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flButtons.Controls.Add(this.btnClose);
            this.flButtons.Controls.Add(this.btnCancel);
            this.flButtons.Location = new System.Drawing.Point(396, 0);
            this.flButtons.Margin = new System.Windows.Forms.Padding(0, 0, 11, 11);
            this.flButtons.Name = "flButtons";
            this.flButtons.Size = new System.Drawing.Size(75, 30);
            this.flButtons.TabIndex = 2;
            // 
            // btnClose
            // 
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(0, 0);
            this.btnClose.Margin = new System.Windows.Forms.Padding(0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Visible = false;
            this.btnClose.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(0, 23);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // tlHeader
            // 
            this.tlHeader.ColumnCount = 2;
            this.tlHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 27.73109F));
            this.tlHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 72.26891F));
            this.tlHeader.Controls.Add(this.tableLayoutPanel1, 1, 2);
            this.tlHeader.Controls.Add(this.lblSourceSheet, 0, 0);
            this.tlHeader.Controls.Add(this.cbSources, 1, 0);
            this.tlHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlHeader.Location = new System.Drawing.Point(0, 0);
            this.tlHeader.Margin = new System.Windows.Forms.Padding(0);
            this.tlHeader.Name = "tlHeader";
            this.tlHeader.RowCount = 3;
            this.tlHeader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.tlHeader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tlHeader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlHeader.Size = new System.Drawing.Size(482, 70);
            this.tlHeader.TabIndex = 11;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.tableLayoutPanel1.Controls.Add(this.lblWarning, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.ifErrorMsg, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(133, 46);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(349, 24);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWarning.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWarning.Location = new System.Drawing.Point(24, 0);
            this.lblWarning.Margin = new System.Windows.Forms.Padding(0);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(318, 24);
            this.lblWarning.TabIndex = 11;
            this.lblWarning.Text = "The selection refers to more than one piece.";
            this.lblWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblWarning.Visible = false;
            // 
            // ifErrorMsg
            // 
            this.ifErrorMsg.ColumnCount = 1;
            this.ifErrorMsg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ifErrorMsg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.ifErrorMsg.Controls.Add(this.pbWarning, 0, 1);
            this.ifErrorMsg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ifErrorMsg.Location = new System.Drawing.Point(0, 0);
            this.ifErrorMsg.Margin = new System.Windows.Forms.Padding(0);
            this.ifErrorMsg.Name = "ifErrorMsg";
            this.ifErrorMsg.RowCount = 3;
            this.ifErrorMsg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ifErrorMsg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.ifErrorMsg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ifErrorMsg.Size = new System.Drawing.Size(20, 24);
            this.ifErrorMsg.TabIndex = 2;
            // 
            // pbWarning
            // 
            this.pbWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbWarning.Image = ((System.Drawing.Image)(resources.GetObject("pbWarning.Image")));
            this.pbWarning.Location = new System.Drawing.Point(0, 2);
            this.pbWarning.Margin = new System.Windows.Forms.Padding(0);
            this.pbWarning.Name = "pbWarning";
            this.pbWarning.Size = new System.Drawing.Size(20, 20);
            this.pbWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbWarning.TabIndex = 10;
            this.pbWarning.TabStop = false;
            this.pbWarning.Visible = false;
            // 
            // lblSourceSheet
            // 
            this.lblSourceSheet.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSourceSheet.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSourceSheet.Location = new System.Drawing.Point(11, 15);
            this.lblSourceSheet.Margin = new System.Windows.Forms.Padding(11, 11, 0, 0);
            this.lblSourceSheet.Name = "lblSourceSheet";
            this.tlHeader.SetRowSpan(this.lblSourceSheet, 3);
            this.lblSourceSheet.Size = new System.Drawing.Size(115, 50);
            this.lblSourceSheet.TabIndex = 4;
            this.lblSourceSheet.Text = "Source sheet:";
            // 
            // cbSources
            // 
            this.cbSources.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSources.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbSources.FormattingEnabled = true;
            this.cbSources.Location = new System.Drawing.Point(133, 11);
            this.cbSources.Margin = new System.Windows.Forms.Padding(0, 11, 0, 0);
            this.cbSources.Name = "cbSources";
            this.cbSources.Size = new System.Drawing.Size(268, 23);
            this.cbSources.TabIndex = 5;
            this.cbSources.SelectionChangeCommitted += new System.EventHandler(this.SourceInfoCombo_SelectionChangeCommitted);
            // 
            // tlBody
            // 
            this.tlBody.BackColor = System.Drawing.SystemColors.Control;
            this.tlBody.ColumnCount = 1;
            this.tlBody.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlBody.Controls.Add(this.dgNewSheets, 0, 1);
            this.tlBody.Controls.Add(this.lblNewSheets, 0, 0);
            this.tlBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlBody.Location = new System.Drawing.Point(0, 70);
            this.tlBody.Margin = new System.Windows.Forms.Padding(0);
            this.tlBody.Name = "tlBody";
            this.tlBody.RowCount = 4;
            this.tlBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tlBody.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlBody.Size = new System.Drawing.Size(482, 225);
            this.tlBody.TabIndex = 0;
            // 
            // dgNewSheets
            // 
            this.dgNewSheets.AllowDrop = true;
            this.dgNewSheets.AllowUserToAddRows = false;
            this.dgNewSheets.AllowUserToDeleteRows = false;
            this.dgNewSheets.AllowUserToResizeColumns = false;
            this.dgNewSheets.AllowUserToResizeRows = false;
            this.dgNewSheets.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgNewSheets.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgNewSheets.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgNewSheets.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgNewSheets.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Selected,
            this.PiecesToReport,
            this.NewSheetNames,
            this.CreationDate,
            this.ColumnStatus});
            this.dgNewSheets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgNewSheets.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgNewSheets.Location = new System.Drawing.Point(11, 25);
            this.dgNewSheets.Margin = new System.Windows.Forms.Padding(11, 0, 11, 0);
            this.dgNewSheets.Name = "dgNewSheets";
            this.dgNewSheets.RowHeadersVisible = false;
            this.dgNewSheets.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgNewSheets.RowTemplate.Height = 24;
            this.dgNewSheets.Size = new System.Drawing.Size(460, 196);
            this.dgNewSheets.TabIndex = 1;
            this.dgNewSheets.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.NewPiecesGrid_CellEndEdit_1);
            // 
            // lblNewSheets
            // 
            this.lblNewSheets.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNewSheets.AutoSize = true;
            this.lblNewSheets.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNewSheets.Location = new System.Drawing.Point(11, 10);
            this.lblNewSheets.Margin = new System.Windows.Forms.Padding(11, 0, 0, 0);
            this.lblNewSheets.Name = "lblNewSheets";
            this.lblNewSheets.Size = new System.Drawing.Size(70, 15);
            this.lblNewSheets.TabIndex = 0;
            this.lblNewSheets.Text = "New sheets:";
            // 
            // ttCharactersWarning
            // 
            this.ttCharactersWarning.IsBalloon = true;
            this.ttCharactersWarning.ShowAlways = true;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewCheckBoxColumn1.DataPropertyName = "DataValue";
            this.dataGridViewCheckBoxColumn1.FalseValue = "0";
            this.dataGridViewCheckBoxColumn1.HeaderText = "";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.TrueValue = "1";
            this.dataGridViewCheckBoxColumn1.Width = 30;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Description";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewTextBoxColumn2.FillWeight = 120F;
            this.dataGridViewTextBoxColumn2.HeaderText = "InnerObj";
            this.dataGridViewTextBoxColumn2.MaxInputLength = 31;
            this.dataGridViewTextBoxColumn2.MinimumWidth = 4;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Visible = false;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Available Pieces";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn3.Width = 130;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn1.HeaderText = "Status";
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(200, 0, 0, 0);
            this.textAndImageColumn1.DefaultCellStyle = dataGridViewCellStyle2;
            this.textAndImageColumn1.HeaderText = "New Sheet Name";
            this.textAndImageColumn1.Image = null;
            this.textAndImageColumn1.ImageValue = null;
            this.textAndImageColumn1.Name = "textAndImageColumn1";
            this.textAndImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.textAndImageColumn1.Text = null;
            this.textAndImageColumn1.Width = 160;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.HeaderText = "Destination Cell";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.Visible = false;
            // 
            // Selected
            // 
            this.Selected.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.Selected.DataPropertyName = "DataValue";
            this.Selected.FalseValue = "0";
            this.Selected.HeaderText = "";
            this.Selected.Name = "Selected";
            this.Selected.TrueValue = "1";
            this.Selected.Width = 5;
            // 
            // PiecesToReport
            // 
            this.PiecesToReport.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.PiecesToReport.HeaderText = "Pieces to Report";
            this.PiecesToReport.Name = "PiecesToReport";
            this.PiecesToReport.ReadOnly = true;
            this.PiecesToReport.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // NewSheetNames
            // 
            this.NewSheetNames.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.NewSheetNames.DefaultCellStyle = dataGridViewCellStyle3;
            this.NewSheetNames.FillWeight = 120F;
            this.NewSheetNames.HeaderText = "New Sheet Name";
            this.NewSheetNames.MaxInputLength = 31;
            this.NewSheetNames.MinimumWidth = 4;
            this.NewSheetNames.Name = "NewSheetNames";
            this.NewSheetNames.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.NewSheetNames.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // CreationDate
            // 
            this.CreationDate.HeaderText = "Creation Date";
            this.CreationDate.Name = "CreationDate";
            this.CreationDate.ReadOnly = true;
            this.CreationDate.Width = 135;
            // 
            // ColumnStatus
            // 
            this.ColumnStatus.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.ColumnStatus.HeaderText = "Status";
            this.ColumnStatus.Name = "ColumnStatus";
            this.ColumnStatus.ReadOnly = true;
            this.ColumnStatus.Width = 45;
            // 
            // MultiPieceReportSheetsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(482, 336);
            this.Controls.Add(this.tlReportSheets);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MultiPieceReportSheetsForm";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Pieces - One Sheet per Piece";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MultiPieceReportSheetsForm_FormClosed);
            this.Load += new System.EventHandler(this.MultiPieceReportSheetsForm_Load);
            this.tlReportSheets.ResumeLayout(false);
            this.tlFooter.ResumeLayout(false);
            this.tlFooter.PerformLayout();
            this.flButtons.ResumeLayout(false);
            this.tlHeader.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ifErrorMsg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
            this.tlBody.ResumeLayout(false);
            this.tlBody.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgNewSheets)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Container that owns the tooltip. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tlReportSheets;
        private System.Windows.Forms.Button btnAddSheets;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private TextAndImageColumn textAndImageColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.PictureBox pbWarning;
        private System.Windows.Forms.ComboBox cbSources;
        private System.Windows.Forms.Label lblSourceSheet;
        private System.Windows.Forms.TableLayoutPanel tlBody;
        /// <summary>
        /// Grid whose row i always stands for Model.DestinationData.Pieces[i]. Every reorder and
        /// every edit handler keeps both in step.
        /// </summary>
        private System.Windows.Forms.DataGridView dgNewSheets;
        private System.Windows.Forms.Label lblNewSheets;
        private System.Windows.Forms.TableLayoutPanel tlHeader;
        private System.Windows.Forms.TableLayoutPanel tlFooter;
        private System.Windows.Forms.FlowLayoutPanel flButtons;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.ToolTip ttCharactersWarning;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel ifErrorMsg;
        /// <summary>
        /// Its header cell is replaced by CheckHeader in InitHeaderCheck. Cell 0 of every row is
        /// read as this column's checkbox.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn Selected;
        private System.Windows.Forms.DataGridViewTextBoxColumn PiecesToReport;
        private System.Windows.Forms.DataGridViewTextBoxColumn NewSheetNames;
        /// <summary>
        /// Its Name is changed in the constructor, so the code reaches this column through this
        /// field and its Index.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn CreationDate;
        /// <summary>
        /// Its cells are replaced per row by text or image cells from the SetReportStatus methods.
        /// </summary>
        private System.Windows.Forms.DataGridViewImageColumn ColumnStatus;
    }
}
