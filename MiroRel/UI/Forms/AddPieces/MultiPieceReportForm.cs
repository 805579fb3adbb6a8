/*
 * Shows a modeless dialog that lists new pieces in a grid, where each row has a select checkbox,
 * an editable first destination cell, a creation date and a status, plus a source-cell box and a
 * choice of insert direction. A controller sets the form up through Model and SetLangModel, then
 * listens to its events. Public methods run their work on the UI thread by calling Invoke or
 * UseInvoke on an underscore-suffixed worker. Grid row i is kept paired with
 * Model.NewPiecesData.Pieces[i] through rendering, drag-and-drop and date sorting, and
 * Destinations is read by the same index. Every checkbox change, whether made in a row or through
 * the header, recomputes the header state and whether the confirm button is enabled, and
 * DisableFormEvents_ later turns the grid into a read-only view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using MiroRel.Controller.Forms;
using MiroRel.Logic.UI.Forms;
using MiroRel.Logic.UI.Properties;
using MiroRel.Properties;
using MiroRel.UI.Controls;
using MiroRel.UI.Util;
using MiroRel.Util;

using static MiroRel.UI.Util.IconSizeManager;
using static MiroRel.UI.Util.MultipiecesUtil;


namespace MiroRel.UI.Forms.AddPieces
{
    /// <summary>
    /// The controller reads and drives this form through IMultiPieceReportCellsForm and subscribes
    /// to the events declared below.
    /// </summary>
    public class MultiPieceReportForm : Form, IMultiPieceReportCellsForm
    {
        private IContainer components;
        private Button btnAddCells;
        private Button btnCancel;
        private TextBox tbSelectedCells;
        private Button btnSelectedCells;
        private Label lblSourceCells;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private TextAndImageColumn textAndImageColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private Button btnClose;
        /// <summary>
        /// The icon pbWarning and the label lblWarning are always shown and hidden together.
        /// ValidatePieces reads lblWarning.Visible to decide whether confirming is allowed.
        /// </summary>
        private PictureBox pbWarning;
        private FlowLayoutPanel LayCloseCancelButtons;
        private Label lblWarning;
        private Label lblDestinationCells;
        private TableLayoutPanel LayMain;
        private TableLayoutPanel LaySelectCells;
        private TableLayoutPanel LayWarning;
        private TableLayoutPanel LayBodyName;
        private TableLayoutPanel LayButtons;
        private TableLayoutPanel LayCellsOrientationSpecificCells;
        private Button btnInsertDirectionByColumn;
        private Button btnInsertDirectionByRow;
        private Label lblOrientation;
        private TableLayoutPanel LayBody;
        /// <summary>
        /// Row order in this grid must match the order of Model.NewPiecesData.Pieces, because
        /// handlers index the model with grid row indexes.
        /// </summary>
        private DataGridView dgNewPieces;
        private DataGridViewCheckBoxColumn Selected;
        private DataGridViewTextBoxColumn AvailablePieces;
        private TextAndImageColumn DestinationCell;
        private DataGridViewTextBoxColumn CreationDate;
        private DataGridViewImageColumn ColumnStatus;

        /// <summary>
        /// Raised when the user clicks in the image area of a destination cell. It carries the row
        /// index and the plain cell address taken from the cell's Tag.
        /// </summary>
        public event EventHandler<GridCellEvent> OnSelectDestinationCells;
        /// <summary>
        /// Raised through BeginInvoke after a destination cell edit ends, so handlers run once the
        /// grid has left edit mode.
        /// </summary>
        public event EventHandler<UpdateDestinationCellEvent> OnUpdateDestinationCells;
        /// <summary>
        /// Carries the text currently in the source-cells box.
        /// </summary>
        public event EventHandler<ConfirmEventParams> OnClickConfirm;
        public event EventHandler OnCancel;
        public event EventHandler OnSelectCells;
        /// <summary>
        /// Raised on every text change in the source-cells box, including changes made in code by
        /// RenderSourceInfoPanel_.
        /// </summary>
        public event EventHandler OnTyping;

        /// <summary>
        /// Raised when focus leaves the source-cells box. OnSelectedCellsPressEnter carries the
        /// same payload but is raised on the Return key.
        /// </summary>
        public event EventHandler<SelectedCellsEdited> OnSelectedCellsEdited;
        public event EventHandler<SelectedCellsEdited> OnSelectedCellsPressEnter;
        public event EventHandler<InsertDirection> OnInsertDirectionClick;
        /// <summary>
        /// Raised from FormClosed with null event arguments.
        /// </summary>
        public event EventHandler OnMultiPieceFormClosed;

        /// <summary>
        /// Rendering reads Pieces[i] and Destinations[i] with the same index, so Destinations must
        /// have at least as many entries as Pieces.
        /// </summary>
        public ReportMultiPiecesData Model { get; set; }
        /// <summary>
        /// Holds the grid's MultiSelect setting while a destination cell is being edited. It is
        /// restored after the deferred update event runs.
        /// </summary>
        private bool MultiselectBackup { get; set; }

        /// <summary>
        /// Set when a destination edit ends and used to position the grid warning tooltip. It
        /// starts at 0, the first row.
        /// </summary>
        private int LastRowEditedIndex { get; set; }
        /// <summary>
        /// These two indexes must agree with the column order given to Columns.AddRange.
        /// </summary>
        private int IndexColumnDestinationCells { get; set; }
        private int IndexColumnCreationDate { get; set; }

        /// <summary>
        /// One ToolTip instance per target is reused, so each new Show replaces the warning still
        /// on screen.
        /// </summary>
        private ToolTip TooltipSelectedCells { get; set; }
        private ToolTip TooltipGrid { get; set; }

        /// <summary>
        /// The tri-state checkbox drawn in the header of the Selected column. Its state mirrors the
        /// row checkboxes.
        /// </summary>
        private CheckBoxHeaderCell CheckHeader { get; set; }


        /// <summary>
        /// Cleared while a header click writes every row, so the validation run for each row does
        /// not overwrite the header state in the middle of the loop.
        /// </summary>
        private bool CheckedInTable { get; set; }
        /// <summary>
        /// Records whether CheckHeader_OnCheckBoxHeaderClick is currently attached, so
        /// RenderNewPieces_ attaches it only once when rows reappear.
        /// </summary>
        private bool CheckSubscribed { get; set; }

        /// <summary>
        /// These warning texts come from SetLangModel and stay null until it is called.
        /// </summary>
        private string WarningManyPiecesText { get; set; }
        private string WarningEmptyCellsText { get; set; }
        /// <summary>
        /// Created by DrawWarning. It is separate from the designer label lblWarning.
        /// </summary>
        private ImageLabel LblWarning { get; set; }
        private string WarningOutOfRangeText { get; set; }

        /// <summary>
        /// A DragSize rectangle centred on the mouse-down point. A drag starts only once the
        /// pointer leaves it, and Rectangle.Empty means no drag is armed.
        /// </summary>
        private Rectangle DragBoxFromMouseDown { get; set; }
        /// <summary>
        /// The row and column under the mouse at mouse-down. DragDrop uses the row as the source
        /// position, and its column gets reselected after the move.
        /// </summary>
        private int RowIndexFromMouseDown { get; set; }
        private int ColumnIndexFromMouseDown { get; set; }
        private int RowIndexOfItemUnderMouseToDrop { get; set; }
        /// <summary>
        /// True when "to the right" (by column) is the chosen insert direction. It decides which
        /// direction button keeps the highlight colour after hover.
        /// </summary>
        private bool IsColumn { get; set; }

        /// <summary>
        /// InitHeaderCheck must run after InitializeComponent, because it replaces the header cell
        /// of the Selected column that the designer code creates.
        /// </summary>
        public MultiPieceReportForm(ReportMultiPiecesData model)
        {
            InitializeComponent();
            InitHeaderCheck();

            // These indices must follow the order given to Columns.AddRange: Selected 0,
            // AvailablePieces 1, DestinationCell 2, CreationDate 3, ColumnStatus 4. Cells[0] is
            // also used directly elsewhere.
            IndexColumnDestinationCells = 2;
            IndexColumnCreationDate = 3;

            Model = model;

            // A 1x1 bitmap as NullValue keeps status cells without a value from drawing the image
            // column's default missing-image glyph.
            dgNewPieces.Columns["ColumnStatus"].DefaultCellStyle.NullValue = new System.Drawing.Bitmap(1, 1);
            // Header visual styles must be off for the header back colour below to take effect.
            dgNewPieces.EnableHeadersVisualStyles = false;
            dgNewPieces.ColumnHeadersDefaultCellStyle.BackColor = Color.LightGray;

            TooltipSelectedCells = new ToolTip();
            TooltipGrid = new ToolTip();

            LastRowEditedIndex = 0;

            // CheckSubscribed starts as true because InitHeaderCheck has just attached the header
            // click handler.
            CheckedInTable = true;
            CheckSubscribed = true;

            // The by-column direction starts as the selected one, and it gets the same highlight
            // colour that SetInsertDirection uses.
            btnInsertDirectionByColumn.BackColor = Color.FromArgb(255, 229, 241, 251);
            IsColumn = true;

            // The column Name becomes the id of the date field of PiecesModel. This name is what
            // SessionManager.AddPiecesSortChange receives when a drag clears the sort.
            CreationDate.Name = new PiecesModel().DateTime.Id.ToString();

            btnSelectedCells.BackgroundImage = Properties.Resources.cellselector_7_64x64;
            btnSelectedCells.BackgroundImageLayout = ImageLayout.Zoom;
        }

        /// <summary>
        /// Applies localized texts to labels, buttons and column headers, and attaches new tooltips
        /// to the direction and cell-selector buttons. ResizeControls runs last because the confirm
        /// button's width depends on its new text.
        /// </summary>
        public void SetLangModel(MultiPieceCellLangModel model)
        {
            Text = model.FormTitle;
            lblSourceCells.Text = model.LblSourceCells;
            lblDestinationCells.Text = model.LblDestinationCells;
            btnAddCells.Text = model.BtnAddCells;
            btnCancel.Text = model.BtnCancel;
            btnClose.Text = model.BtnClose;
            lblOrientation.Text = model.LblOrientation;
            btnInsertDirectionByColumn.Text = model.BtnToTheRight;
            btnInsertDirectionByRow.Text = model.BtnBelow;
            AvailablePieces.HeaderText = model.AvailablePieces;
            DestinationCell.HeaderText = model.DestinationCell;
            CreationDate.HeaderText = model.CreationDate;
            ColumnStatus.HeaderText = model.ColumnStatus;

            var toolTip1 = model.TooltipMsgDirectionByColumn;
            var toolTip2 = model.TooltipMsgDirectionByRow;
            var toolTip3 = model.TooltipMsgResourceCells;

            ToolTip toolTipColumn = new ToolTip();
            toolTipColumn.SetToolTip(btnInsertDirectionByColumn, toolTip1);

            ToolTip toolTipRow = new ToolTip();
            toolTipRow.SetToolTip(btnInsertDirectionByRow, toolTip2);

            ToolTip toolTipResourceCells = new ToolTip();
            toolTipResourceCells.SetToolTip(btnSelectedCells, toolTip3);

            WarningManyPiecesText = model.LblWarningManyPieces;
            WarningEmptyCellsText = model.LblWarningEmptyCells;
            WarningOutOfRangeText = model.WarningOutOfRange;
            ResizeControls();
        }

        /// <summary>
        /// Adds a new ImageLabel to row 8 of LayMain, the auto-sized row, showing the out-of-range
        /// text. Each call adds another label.
        /// </summary>
        public void DrawWarning()
        {
            LblWarning = new ImageLabel();
            LblWarning.Margin = new Padding(0, 7, 0, 0);
            LayMain.Controls.Add(LblWarning, 0, 8);
            LblWarning.Text = WarningOutOfRangeText;
        }

        /// <summary>
        /// Only ever widens the confirm button, to the measured text width plus 15. For example,
        /// text measuring 92 px gives 107, which is more than 80, so the width becomes 107; text
        /// measuring 50 px gives 65, so the width stays 80.
        /// </summary>
        private void ResizeControls()
        {
            using (Graphics graphics = CreateGraphics())
            {
                const int extra = 15;
                var oldButtonConfirmWidth = btnAddCells.Width;
                var newButtonConfirmWidth = (int)graphics.MeasureString(btnAddCells.Text, btnAddCells.Font).Width + extra;
                if (newButtonConfirmWidth > oldButtonConfirmWidth)
                {
                    btnAddCells.Width = newButtonConfirmWidth;
                }
            }
        }

        /// <summary>
        /// Wraps the host window handle from ExcelDnaUtil in a NativeWindow and passes it as owner,
        /// so the modeless form stays above that window.
        /// </summary>
        public void ShowForm()
        {
            NativeWindow nativeWindow = new NativeWindow();
            nativeWindow.AssignHandle(ExcelDna.Integration.ExcelDnaUtil.WindowHandle);

            Show(nativeWindow);
        }

        /// <summary>
        /// Calls Invoke with no InvokeRequired check, so the form's handle must already exist.
        /// </summary>
        public void CloseForm()
        {
            Invoke(new Action(() => { Close(); }));
        }

        public void HideForm()
        {
            Hide();
        }

        public Point GetFormLocation()
        {
            return Location;
        }

        /// <summary>
        /// The source panel is rendered first because it sets lblWarning.Visible, which
        /// ValidatePieces reads while the pieces grid is rebuilt.
        /// </summary>
        public void Render()
        {
            Invoke(new Action(() => {
                RenderSourceInfoPanel_();
                RenderNewPieces_();
            }));
        }

        public void RenderNewPieces()
        {
            UseInvoke(() => { RenderNewPieces_(); });
        }
        public void RenderSourceInfoPanel()
        {
            Invoke(new Action(() => { RenderSourceInfoPanel_(); }));
        }
        /// <summary>
        /// Warnings have a priority order: a range without UDFs shows the empty-cells warning even
        /// if DisplayWarning is set, then the many-pieces warning applies, and otherwise the
        /// warning is hidden and confirming is enabled again.
        /// </summary>
        public void RenderSourceInfoPanel_()
        {
            tbSelectedCells.Text = Model.SourceInfoData.SelectedCells;
            if (!Model.SourceInfoData.RangeHasUDFs)
            {
                DisplayWarningEmptyCells();

            }
            else if (Model.SourceInfoData.DisplayWarning)
            {
                DisplayWarning();
            }
            else
            {
                HideWarning();
            }
        }

        /// <summary>
        /// These show and enable setters go through UseInvoke, so the controller may call them from
        /// any thread.
        /// </summary>
        public void ShowCloseButton(bool show = true)
        {
            UseInvoke(() => { btnClose.Visible = show; });
        }

        public void ShowConfirmButton(bool show = true)
        {
            UseInvoke(() => { btnAddCells.Visible = show; });
        }

        public void ShowCancelButton(bool show = true)
        {
            UseInvoke(() => { btnCancel.Visible = show; });
        }

        public void EnableConfirmButton(bool enable = true)
        {
            UseInvoke(() => { btnAddCells.Enabled = enable; });
        }

        /// <summary>
        /// Every row whose piece name matches gets its status cell replaced by a text cell holding
        /// the status string.
        /// </summary>
        public void SetReportStatus(string pieceName, string status)
        {
            UseInvoke(() => { SetReportStatus_(pieceName, status); });
        }

        public void ShowToolTipWarningGrid(string msg)
        {
            UseInvoke(() => { ShowToolTipWarningGrid_(msg); });
        }

        public void ShowToolTipWarningSelectedCells(string msg)
        {
            UseInvoke(() => { ShowToolTipWarningSelectedCells_(msg); });
        }

        /// <summary>
        /// Same matching as SetReportStatus, but the status cell becomes an image cell showing the
        /// success or failure icon from GetStatusIcon, sized from the row height with an offset of
        /// -4.
        /// </summary>
        public void SetReportStatus_ReportName(string reportName, bool success)
        {
            UseInvoke(() => { SetReportStatus_ReportName_(reportName, success); });
        }

        /// <summary>
        /// Not marshalled, so it must be called on the UI thread.
        /// </summary>
        public void ResetFocus()
        {
            tbSelectedCells.Focus();
        }

        public void DisableFormEvents()
        {
            UseInvoke(() => { DisableFormEvents_(); });
        }

        #region Invoked Methods
        /// <summary>
        /// Puts an empty ReportMultiPiecesData in place when no model was given, so rendering has
        /// data to read.
        /// </summary>
        private void Init()
        {
            Model = Model ?? new ReportMultiPiecesData();
            Render();
        }

        /// <summary>
        /// Clears and rebuilds every row from the model, then derives the confirm button and header
        /// checkbox state from the Selected flags.
        /// </summary>
        private void RenderNewPieces_()
        {

            // Collects each piece's Selected flag in row order for the header and confirm
            // decisions below.
            List<bool> newPieceselected = new List<bool>();

            DataGridView grid = dgNewPieces;
            grid.Rows.Clear();

            Graphics graphics = CreateGraphics();

            // Get Piece Order
            SortOrder order = SessionManager.GetAddPiecesColumnSorted().Sorting;

            // The sort order kept by SessionManager is applied through SortGridAndPieces before
            // any rows are added.
            if (order == SortOrder.Ascending || order == SortOrder.Descending)
            {
                SortGridAndPieces(order, dgNewPieces, CreationDate, Model.NewPiecesData.Pieces);
            }

            for (var i = 0; i < Model.NewPiecesData.Pieces.Count; i++)
            {
                PieceData piece = Model.NewPiecesData.Pieces[i];
                DestinationData destination = Model.NewPiecesData.Destinations[i];

                // For example, DestinationCell "B2" and DestinationRange "B2:D5" are shown as "B2
                // (B2:D5)".
                var destinationCell2DGridView = destination.DestinationCell + " (" + destination.DestinationRange + ")";
                grid.Rows.Add(piece.Selected, piece.AvailablePiece, destinationCell2DGridView, piece.PieceDateTime.ToString());

                newPieceselected.Add(piece.Selected);

                DataGridViewRow row = grid.Rows[grid.Rows.Count - 1];
                // The handlers are attached to the grid itself, not to the cell. Removing before
                // adding keeps a single subscription across rows and repeated renders.
                DataGridViewCell lastCell = row.Cells[row.Cells.Count - 1];
                lastCell.DataGridView.CellMouseClick -= NewPiecesGrid_CellContentClick;
                lastCell.DataGridView.CellMouseClick += NewPiecesGrid_CellContentClick;

                // Tag holds the bare cell address without the range suffix, and this is what
                // OnSelectDestinationCells receives.
                row.Cells[IndexColumnDestinationCells].Tag = destination.DestinationCell;

                row.Cells[0].DataGridView.CurrentCellDirtyStateChanged -= NewPiecesGrid_CheckContentChanged;
                row.Cells[0].DataGridView.CurrentCellDirtyStateChanged += NewPiecesGrid_CheckContentChanged;
                // Mono's grid raises no dirty state for a checkbox click: its content click runs the
                // handler, whose EndEdit commits the new value.
                row.Cells[0].DataGridView.CellContentClick -= NewPiecesGrid_CheckContentChanged;
                row.Cells[0].DataGridView.CellContentClick += NewPiecesGrid_CheckContentChanged;

                // Row height is the text height of "Pj" plus 9 scaled by PageScale and rounded up.
                // For example, a text height of 15 at scale 1 gives 24.
                const int border = 9;
                row.Height = TextRenderer.MeasureText("Pj", grid.Font).Height + (int)Math.Ceiling(border * graphics.PageScale);
            }

            // Find(f => f) returns true when any flag is true and the default false otherwise. An
            // empty list therefore gives false for both values, which disables confirming and
            // unchecks the header.
            var HasPieceSelected = Convert.ToBoolean(newPieceselected.Find(f => f));
            var IsAnyCheckboxUnchecked = Convert.ToBoolean(newPieceselected.Any(item => item.Equals(false)));
            ValidatePieces(HasPieceSelected, IsAnyCheckboxUnchecked);

            // With no rows, the header is shown checked but disabled and its click handler is
            // detached.
            if (dgNewPieces.RowCount < 1)
            {
                CheckHeader.CheckHeaderState = CheckType.CheckedDisabled;
                CheckHeader.OnCheckBoxHeaderClick -= CheckHeader_OnCheckBoxHeaderClick;
                CheckSubscribed = false;
            }
            // Reattaches the header handler once rows exist again after an empty render.
            if (dgNewPieces.RowCount > 0 && CheckSubscribed == false)
            {
                CheckHeader.OnCheckBoxHeaderClick += CheckHeader_OnCheckBoxHeaderClick;
                CheckSubscribed = true;
            }
        }

        /// <summary>
        /// Places the tooltip over the last edited destination cell, in LayBody coordinates. For
        /// example, with columns before it of 20 and 150 px, a 150 px destination column and 24 px
        /// rows, row 2 gives x = 170 + 50 = 220 and y = 48 + 12 + 45 = 105, where 45 allows for the
        /// header.
        /// </summary>
        private void ShowToolTipWarningGrid_(string msg)
        {
            var column = IndexColumnDestinationCells;
            var row = LastRowEditedIndex;

            int x = 0;
            for (int i = 0; i < column; i++)
            {
                x = x + dgNewPieces.Columns[i].Width;
            }
            int y = 0;
            for (int i = 0; i < row; i++)
            {
                y = y + dgNewPieces.Rows[i].Height;
            }

            x = x + (dgNewPieces.Columns[column].Width / 3);
            y = y + (dgNewPieces.Rows[row].Height / 2);

            int title_bar = 45;
            y = y + title_bar;

            TooltipGrid.Show(msg, LayBody, x, y, 2000);
        }

        /// <summary>
        /// Shows the message under the source-cells box for 2000 ms.
        /// </summary>
        private void ShowToolTipWarningSelectedCells_(string msg)
        {
            TooltipSelectedCells.Show(msg, tbSelectedCells, 2000);
        }

        private void SetReportStatus_(string pieceName, string status)
        {
            foreach (DataGridViewRow item in dgNewPieces.Rows)
            {
                if (item.Cells["AvailablePieces"].Value.ToString().Equals(pieceName))
                {
                    item.Cells["ColumnStatus"] = new DataGridViewTextBoxCell();
                    item.Cells["ColumnStatus"].Value = status;
                }
            }
        }
        private void SetReportStatus_ReportName_(string reportName, bool success)
        {
            foreach (DataGridViewRow item in dgNewPieces.Rows)
            {
                if (item.Cells["AvailablePieces"].Value.ToString().Equals(reportName))
                {
                    item.Cells["ColumnStatus"] = new DataGridViewImageCell();
                    item.Cells["ColumnStatus"].Value = GetStatusIcon(success, item.Height, -4);
                }
            }
        }

        /// <summary>
        /// Confirming is allowed only when at least one piece is selected and the warning label is
        /// hidden. When CheckedInTable is true, the header becomes Unchecked if no piece is
        /// selected, Indeterminate if some are and Checked if all are.
        /// </summary>
        private void ValidatePieces(bool enabled, bool isIndeterminate)
        {
            EnableConfirmButton(enabled);

            if (enabled)
            {
                EnableConfirmButton(!lblWarning.Visible);
            }

            if (CheckedInTable)
            {
                if (enabled)
                {
                    if (isIndeterminate)
                        CheckHeader.CheckHeaderState = CheckType.Indeterminate;
                    else
                        CheckHeader.CheckHeaderState = CheckType.Checked;
                }
                else
                    CheckHeader.CheckHeaderState = CheckType.Unchecked;

                dgNewPieces.Invalidate();
            }
        }

        /// <summary>
        /// Only the exact lowercase strings match the Selected column's TrueValue "true" and
        /// FalseValue "false". Any other text gives false.
        /// </summary>
        private bool GetRightValue(string value)
        {
            if (value.Equals("true"))
                return true;
            else if (value.Equals("false"))
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Only 1 maps to true; 0 and every other number give false.
        /// </summary>
        private bool GetRightValue(int value)
        {
            if (value == 1)
                return true;
            else if (value == 0)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// A bool converts to 1 or 0 here. The strings "true" and "false" make Convert.ToInt32
        /// throw, so they fall back to the string overload. A null value converts to 0 and gives
        /// false.
        /// </summary>
        private bool GetRightValue(object value)
        {
            try
            {
                int intValue = Convert.ToInt32(value);
                return GetRightValue(intValue);
            }
            catch (Exception)
            {
                return GetRightValue(value.ToString());
            }
        }

        /// <summary>
        /// Sorting by creation date happens only while the column is in Programmatic mode, which
        /// DisableFormEvents_ turns off. After the sort, KeepDestinationCellsColumn is called over
        /// the full row range.
        /// </summary>
        private void dgNewPieces_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == IndexColumnCreationDate)
            {
                if (CreationDate.SortMode.Equals(DataGridViewColumnSortMode.Programmatic))
                {
                    SortPiecesTableByCreationDate(CreationDate, dgNewPieces, Model.NewPiecesData.Pieces, IndexColumnCreationDate);
                    KeepDestinationCellsColumn(dgNewPieces, Model.NewPiecesData.Pieces, Model.NewPiecesData.Destinations, 0, dgNewPieces.Rows.Count - 1);
                }
            }
        }

        /// <summary>
        /// The row passed as drag data is read back by type in dgNewPieces_DragDrop. Starting a
        /// drag also clears the date sort glyph.
        /// </summary>
        private void dgNewPieces_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left && DragBoxFromMouseDown != Rectangle.Empty)
            {
                if (!DragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    // Proceed with the drag-and-drop, passing in the list item.                    
                    dgNewPieces.DoDragDrop(dgNewPieces.Rows[RowIndexFromMouseDown], DragDropEffects.Move);

                    // Removes sortColumn state, when Drag and Drop has been activated
                    CreationDate.HeaderCell.SortGlyphDirection = SortOrder.None;
                }
            }
        }

        /// <summary>
        /// Records where the press happened. A press on a checkbox cell flips the model's Selected
        /// flag from the value being edited and returns without arming a drag.
        /// </summary>
        private void dgNewPieces_MouseDown(object sender, MouseEventArgs e)
        {
            // Get the index of the item the mouse is below.
            RowIndexFromMouseDown = dgNewPieces.HitTest(e.X, e.Y).RowIndex;
            ColumnIndexFromMouseDown = dgNewPieces.HitTest(e.X, e.Y).ColumnIndex;
            var column = dgNewPieces.HitTest(e.X, e.Y).ColumnIndex;
            var grid = dgNewPieces;

            if (RowIndexFromMouseDown >= 0 && column >= 0)
            {
                DataGridViewCell cell = grid.Rows[RowIndexFromMouseDown].Cells[column];
                var type = cell.GetType();
                bool wasChecked;

                if (type == typeof(DataGridViewCheckBoxCell))
                {
                    wasChecked = (bool)((DataGridViewCheckBoxCell)cell).EditedFormattedValue;
                    Model.NewPiecesData.Pieces[RowIndexFromMouseDown].Selected = !wasChecked;
                    grid.Invalidate();
                    return;
                }

                if (RowIndexFromMouseDown != -1)
                {
                    // Remember the point where the mouse down occurred.
                    // The DragSize indicates the size that the mouse can move
                    // before a drag event should be started.                
                    Size dragSize = SystemInformation.DragSize;

                    // Create a rectangle using the DragSize, with the mouse position being
                    // at the center of the rectangle.                
                    DragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);

                }
                else
                {
                    // Reset the rectangle if the mouse is not over an item in the ListBox.

                    DragBoxFromMouseDown = Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Every drag over the grid is accepted as a move, so dgNewPieces_DragDrop's Move check
        /// always passes.
        /// </summary>
        private void dgNewPieces_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Moves the dragged row and its PieceData to the same index, so row i still matches
        /// Pieces[i]. For example, dragging row 0 onto row 2 turns [A, B, C] into [B, C, A]. A drop
        /// outside any row moves nothing but still clears the sort.
        /// </summary>
        private void dgNewPieces_DragDrop(object sender, DragEventArgs e)
        {
            // The mouse locations are relative to the screen, 
            // so they must be converted to client coordinates.    
            Point clientPoint = dgNewPieces.PointToClient(new Point(e.X, e.Y));

            // Get the row index of the item the mouse is below. 
            RowIndexOfItemUnderMouseToDrop = dgNewPieces.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

            // If the drag operation was a move then remove and insert the row.               
            if (e.Effect == DragDropEffects.Move)
            {
                if (RowIndexOfItemUnderMouseToDrop >= 0)
                {
                    DataGridViewRow rowToMove = e.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;

                    dgNewPieces.Rows.RemoveAt(RowIndexFromMouseDown);
                    dgNewPieces.Rows.Insert(RowIndexOfItemUnderMouseToDrop, rowToMove);

                    dgNewPieces.ClearSelection();

                    // Update data SET
                    PieceData pieceToMove = Model.NewPiecesData.Pieces[RowIndexFromMouseDown];
                    Model.NewPiecesData.Pieces.RemoveAt(RowIndexFromMouseDown);
                    Model.NewPiecesData.Pieces.Insert(RowIndexOfItemUnderMouseToDrop, pieceToMove);

                    var destinationList = Model.NewPiecesData.Destinations;
                    KeepDestinationCellsColumn(dgNewPieces, Model.NewPiecesData.Pieces, destinationList, 0, dgNewPieces.Rows.Count - 1);

                    // The row range is passed lowest index first, whichever way the row moved.
                    if (RowIndexFromMouseDown <= RowIndexOfItemUnderMouseToDrop)
                    {
                        KeepDestinationCellsColumn(dgNewPieces, Model.NewPiecesData.Pieces, destinationList, RowIndexFromMouseDown, RowIndexOfItemUnderMouseToDrop);
                    }
                    else
                    {
                        KeepDestinationCellsColumn(dgNewPieces, Model.NewPiecesData.Pieces, destinationList, RowIndexOfItemUnderMouseToDrop, RowIndexFromMouseDown);
                    }

                    // The cell in the column originally pressed is reselected at the row's new
                    // position.
                    dgNewPieces.Rows[RowIndexOfItemUnderMouseToDrop].Cells[ColumnIndexFromMouseDown].Selected = true;
                }

                // A manual order replaces the date sort. Storing None keeps the next
                // RenderNewPieces_ from sorting again.
                CreationDate.HeaderCell.SortGlyphDirection = SortOrder.None;
                SessionManager.AddPiecesSortChange(CreationDate.Name, SortOrder.None);
            }
        }

        /// <summary>
        /// Init renders everything. An empty grid then gets a disabled header with no click
        /// handler.
        /// </summary>
        private void MultiPieceReportForm_Load(object sender, EventArgs e)
        {
            Init();

            if (dgNewPieces.RowCount == 0)
            {
                CheckHeader.CheckHeaderState = CheckType.CheckedDisabled;
                dgNewPieces.Invalidate();
                CheckHeader.OnCheckBoxHeaderClick -= CheckHeader_OnCheckBoxHeaderClick;
            }
        }

        /// <summary>
        /// Turns the form into a read-only view. It detaches the grid, drag, sort and header
        /// handlers, stops date sorting, and disables source-cell input and both direction buttons.
        /// </summary>
        private void DisableFormEvents_()
        {
            DataGridView grid = dgNewPieces;

            // The handlers live on the grid itself, so reaching it through the last row's cell
            // removes the same grid-level subscriptions.
            foreach (PieceData piece in Model.NewPiecesData.Pieces)
            {
                int last_index_rows = grid.Rows.Count - 1;
                int last_index_columns = grid.Rows[last_index_rows].Cells.Count - 1;

                grid.Rows[last_index_rows].Cells[last_index_columns].DataGridView.CellMouseClick -= NewPiecesGrid_CellContentClick;
                grid.Rows[last_index_rows].Cells[0].DataGridView.CurrentCellDirtyStateChanged -= NewPiecesGrid_CheckContentChanged;
            }
            dgNewPieces.ReadOnly = true;
            dgNewPieces.DragDrop -= dgNewPieces_DragDrop;
            dgNewPieces.DragOver -= dgNewPieces_DragOver;
            dgNewPieces.MouseDown -= dgNewPieces_MouseDown;
            dgNewPieces.MouseMove -= dgNewPieces_MouseMove;
            dgNewPieces.ColumnHeaderMouseClick -= dgNewPieces_ColumnHeaderMouseClick;

            CreationDate.SortMode = DataGridViewColumnSortMode.NotSortable;

            btnSelectedCells.Click -= SelectedCellsBtn_Click;
            tbSelectedCells.Enabled = false;

            btnInsertDirectionByColumn.Enabled = false;
            btnInsertDirectionByRow.Enabled = false;

            CheckHeader.OnCheckBoxHeaderClick -= CheckHeader_OnCheckBoxHeaderClick;
        }

        /// <summary>
        /// Shows the many-pieces warning and disables confirming. ValidatePieces keeps confirming
        /// off for as long as the label is visible.
        /// </summary>
        internal void DisplayWarning()
        {
            lblWarning.Text = WarningManyPiecesText;
            lblWarning.Visible = true;
            pbWarning.Visible = true;
            btnAddCells.Enabled = false;
        }

        /// <summary>
        /// Enables confirming whatever the selection is. ValidatePieces may disable it again when
        /// no piece is selected.
        /// </summary>
        internal void HideWarning()
        {
            lblWarning.Visible = false;
            pbWarning.Visible = false;
            btnAddCells.Enabled = true;
        }

        internal void DisplayWarningEmptyCells()
        {
            lblWarning.Text = WarningEmptyCellsText;
            lblWarning.Visible = true;
            pbWarning.Visible = true;
            btnAddCells.Enabled = false;
        }
        #endregion

        #region private
        /// <summary>
        /// Runs f directly when already on the UI thread; otherwise it runs f through a blocking
        /// Invoke.
        /// </summary>
        private void UseInvoke(Action f)
        {
            if (InvokeRequired)
            {
                Invoke(f);
            }
            else
            {
                f();
            }
        }
        #endregion
        #region events
        /// <summary>
        /// Runs on the grid's dirty-state and content-click events, and once per row from the
        /// header click. EndEdit commits the pending checkbox value, so every row's Cells[0].Value
        /// holds its current state before the flags are recomputed. Exceptions, including a null
        /// CurrentCell, are logged and not rethrown.
        /// </summary>
        private void NewPiecesGrid_CheckContentChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgNewPieces.CurrentCell.GetType() != typeof(DataGridViewCheckBoxCell))
                {
                    return;
                }

                dgNewPieces.EndEdit();

                List<bool> newPieceSelected = new List<bool>();
                foreach (var row in dgNewPieces.Rows)
                {
                    DataGridViewCheckBoxCell chk = (row as DataGridViewRow).Cells[0] as DataGridViewCheckBoxCell;

                    if (chk.IsInEditMode)
                    {
                        newPieceSelected.Add(GetRightValue(chk.Value));
                    }
                    else
                    {
                        newPieceSelected.Add(GetRightValue(chk.Value));
                    }
                }

                var HasPieceSelected = Convert.ToBoolean(newPieceSelected.Find(f => f));
                var IsAnyCheckboxUnchecked = Convert.ToBoolean(newPieceSelected.Any(item => item.Equals(false)));
                ValidatePieces(HasPieceSelected, IsAnyCheckboxUnchecked);
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Attached to CellMouseClick. e.Location is relative to the cell, so only clicks 100 px or
        /// more into a destination cell count as clicks on its image area. A checkbox click flips
        /// the piece's Selected flag from the value being edited.
        /// </summary>
        private void NewPiecesGrid_CellContentClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            DataGridViewCell cell = dgNewPieces.Rows[e.RowIndex].Cells[e.ColumnIndex];
            string firstDestinationCell = (string)cell.Tag;

            if (e.Location.X >= 100 && cell.GetType() == typeof(TextAndImageCell))
            {
                OnSelectDestinationCells?.Invoke(sender, new GridCellEvent
                {
                    RowIndex = e.RowIndex,
                    FirstDestinationCell = firstDestinationCell
                });
            }
            else if (cell.GetType() == typeof(DataGridViewCheckBoxCell))
            {
                var checkCell = (DataGridViewCheckBoxCell)cell;
                PieceData currentPiece = Model.NewPiecesData.Pieces[e.RowIndex];
                var value = (bool)checkCell.EditedFormattedValue;
                currentPiece.Selected = !value;
            }
        }

        private void SelectedCellsBtn_Click(object sender, EventArgs e)
        {
            OnSelectCells?.Invoke(sender, e);
        }

        /// <summary>
        /// The text box content is sent as typed; its CharacterCasing is set to upper case.
        /// </summary>
        private void ConfirmBtn_Click(object sender, EventArgs e)
        {
            OnClickConfirm?.Invoke(this, new ConfirmEventParams { SelectedCells = tbSelectedCells.Text });
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            OnCancel?.Invoke(sender, e);
        }

        /// <summary>
        /// Closing raises FormClosed, which in turn raises OnMultiPieceFormClosed.
        /// </summary>
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void TbSelectedCells_TextChanged(object sender, EventArgs e)
        {
            OnTyping?.Invoke(sender, e);
        }

        /// <summary>
        /// While a destination cell is edited, multi-selection is turned off and the " (range)"
        /// suffix is removed, so "B2 (B2:D5)" becomes "B2" for editing.
        /// </summary>
        private void DgNewPieces_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == IndexColumnDestinationCells)
                {
                    MultiselectBackup = dgNewPieces.MultiSelect;
                    dgNewPieces.MultiSelect = false;
                    var cell = dgNewPieces.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    if (cell.Value != null)
                    {
                        var valueArray = cell.Value.ToString().Split(' ');
                        if (valueArray.Count() > 1) cell.Value = valueArray[0];
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// The row and the new value are captured now. BeginInvoke then defers the update event
        /// until the grid has finished ending the edit, and the finally block restores MultiSelect
        /// even if a handler throws.
        /// </summary>
        private void DgNewPieces_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string newValue;
            DataGridView grid;
            try
            {
                if (e.ColumnIndex == IndexColumnDestinationCells)
                {
                    grid = dgNewPieces;
                    LastRowEditedIndex = e.RowIndex;
                    var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

                    newValue = cell.Value == null ? string.Empty : cell.Value.ToString();

                    BeginInvoke(new MethodInvoker(() =>
                    {
                        try
                        {
                            OnUpdateDestinationCells?.Invoke(sender, new UpdateDestinationCellEvent
                            {
                                DestinationCellNewValue = newValue,
                                IndexPiece = e.RowIndex
                            });
                        }
                        finally
                        {
                            grid.MultiSelect = MultiselectBackup;
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// The chosen direction button gets the light blue highlight and the other returns to its
        /// default colour.
        /// </summary>
        private void SetInsertDirection(bool isColumn)
        {
            IsColumn = isColumn;
            btnInsertDirectionByColumn.BackColor = IsColumn ? Color.FromArgb(255, 229, 241, 251) : Color.Empty;
            btnInsertDirectionByRow.BackColor = !IsColumn ? Color.FromArgb(255, 229, 241, 251) : Color.Empty;
        }

        private void BtnInsertDirectionByColumn_Click(object sender, EventArgs e)
        {
            SetInsertDirection(true);
            OnInsertDirectionClick?.Invoke(this, InsertDirection.ByColum);
        }

        private void BtnInsertDirectionByRow_Click(object sender, EventArgs e)
        {
            SetInsertDirection(false);
            OnInsertDirectionClick?.Invoke(this, InsertDirection.ByRow);
        }

        /// <summary>
        /// Hover uses a slightly darker blue. The matching MouseLeave handler restores the
        /// highlight according to IsColumn.
        /// </summary>
        private void btnInsertDirectionByColumn_MouseEnter(object sender, EventArgs e)
        {
            btnInsertDirectionByColumn.BackColor = Color.FromArgb(255, 217, 235, 249);
        }

        private void btnInsertDirectionByRow_MouseEnter(object sender, EventArgs e)
        {
            btnInsertDirectionByRow.BackColor = Color.FromArgb(255, 217, 235, 249);
        }

        private void btnInsertDirectionByColumn_MouseLeave(object sender, EventArgs e)
        {
            btnInsertDirectionByColumn.BackColor = IsColumn == true ? Color.FromArgb(255, 229, 241, 251) : Color.Empty;
        }

        private void btnInsertDirectionByRow_MouseLeave(object sender, EventArgs e)
        {
            btnInsertDirectionByRow.BackColor = !IsColumn == true ? Color.FromArgb(255, 229, 241, 251) : Color.Empty;
        }

        private void TbSelectedCells_Leave(object sender, EventArgs e)
        {
            OnSelectedCellsEdited?.Invoke(this, new SelectedCellsEdited
            {
                SelectedCells = tbSelectedCells.Text
            });
        }

        /// <summary>
        /// Only Return raises the event; other keys only raise OnTyping through TextChanged.
        /// </summary>
        private void TbSelectedCells_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                OnSelectedCellsPressEnter?.Invoke(this, new SelectedCellsEdited
                {
                    SelectedCells = tbSelectedCells.Text
                });
            }
        }

        /// <summary>
        /// Writes the header state into every row's checkbox and into the model. Header updates are
        /// suppressed during the loop through CheckedInTable, and the state is then set back to
        /// allow them. RefreshEdit re-reads the current cell so an open edit shows the new value.
        /// </summary>
        void CheckHeader_OnCheckBoxHeaderClick(CheckBoxHeaderCellEventArgs e)
        {
            if (dgNewPieces.ReadOnly != true || dgNewPieces.RowCount > 0)
            {
                CheckedInTable = false;
                foreach (DataGridViewRow row in dgNewPieces.Rows)
                {
                    row.Cells[0].Value = e.CheckState;
                    Model.NewPiecesData.Pieces[row.Index].Selected = Convert.ToBoolean(e.CheckState);

                    // Patch to call the method "NewPiecesGrid_CheckContentChanged" after activating the checkbox
                    NewPiecesGrid_CheckContentChanged(row, e);
                }
                CheckedInTable = true;
                dgNewPieces.RefreshEdit();
            }
        }
        /// <summary>
        /// The custom header cell replaces the designer header of the Selected column. Its empty
        /// header text leaves only the checkbox drawn.
        /// </summary>
        private void InitHeaderCheck()
        {
            CheckHeader = new CheckBoxHeaderCell();
            CheckHeader.OnCheckBoxHeaderClick += new CheckBoxHeaderClickHandler(CheckHeader_OnCheckBoxHeaderClick);
            Selected.HeaderCell = CheckHeader;
            Selected.HeaderText = "";
        }

        private void MultiPieceReportForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            OnMultiPieceFormClosed?.Invoke(this, null);
        }
        #endregion
        #region designer
        /// <summary>
        /// Disposes the components container when it has been assigned, then lets Form release its
        /// controls.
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
        /// Builds the layout. LayMain has 11 rows, with the grid in the 100% row and row 8
        /// auto-sized for DrawWarning. Grid columns are added in the order Selected,
        /// AvailablePieces, DestinationCell, CreationDate, ColumnStatus, and all control event
        /// handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MultiPieceReportForm));
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            tbSelectedCells = new TextBox();
            btnSelectedCells = new Button();
            pbWarning = new PictureBox();
            lblWarning = new Label();
            lblSourceCells = new Label();
            lblDestinationCells = new Label();
            btnAddCells = new Button();
            LayCloseCancelButtons = new FlowLayoutPanel();
            btnCancel = new Button();
            btnClose = new Button();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            textAndImageColumn1 = new TextAndImageColumn();
            dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            LayMain = new TableLayoutPanel();
            LaySelectCells = new TableLayoutPanel();
            LayWarning = new TableLayoutPanel();
            LayBodyName = new TableLayoutPanel();
            LayBody = new TableLayoutPanel();
            dgNewPieces = new DataGridView();
            Selected = new DataGridViewCheckBoxColumn();
            AvailablePieces = new DataGridViewTextBoxColumn();
            DestinationCell = new TextAndImageColumn();
            CreationDate = new DataGridViewTextBoxColumn();
            ColumnStatus = new DataGridViewImageColumn();
            LayButtons = new TableLayoutPanel();
            LayCellsOrientationSpecificCells = new TableLayoutPanel();
            btnInsertDirectionByColumn = new Button();
            btnInsertDirectionByRow = new Button();
            lblOrientation = new Label();
            ((ISupportInitialize)pbWarning).BeginInit();
            LayCloseCancelButtons.SuspendLayout();
            LayMain.SuspendLayout();
            LaySelectCells.SuspendLayout();
            LayWarning.SuspendLayout();
            LayBodyName.SuspendLayout();
            LayBody.SuspendLayout();
            ((ISupportInitialize)dgNewPieces).BeginInit();
            LayButtons.SuspendLayout();
            LayCellsOrientationSpecificCells.SuspendLayout();
            SuspendLayout();
            tbSelectedCells.BorderStyle = BorderStyle.FixedSingle;
            tbSelectedCells.CharacterCasing = CharacterCasing.Upper;
            tbSelectedCells.Dock = DockStyle.Fill;
            tbSelectedCells.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbSelectedCells.Location = new Point(120, 0);
            tbSelectedCells.Margin = new Padding(0);
            tbSelectedCells.Name = "tbSelectedCells";
            tbSelectedCells.Size = new Size(288, 23);
            tbSelectedCells.TabIndex = 2;
            tbSelectedCells.TextChanged += TbSelectedCells_TextChanged;
            tbSelectedCells.KeyDown += TbSelectedCells_KeyDown;
            tbSelectedCells.Leave += TbSelectedCells_Leave;
            btnSelectedCells.Dock = DockStyle.Fill;
            btnSelectedCells.FlatStyle = FlatStyle.Flat;
            btnSelectedCells.Location = new Point(415, 0);
            btnSelectedCells.Margin = new Padding(0);
            btnSelectedCells.Name = "btnSelectedCells";
            btnSelectedCells.Size = new Size(27, 23);
            btnSelectedCells.TabIndex = 3;
            btnSelectedCells.TabStop = false;
            btnSelectedCells.UseVisualStyleBackColor = true;
            btnSelectedCells.Click += SelectedCellsBtn_Click;
            pbWarning.Dock = DockStyle.Fill;
            pbWarning.Image = (Image)componentResourceManager.GetObject("pbWarning.Image");
            pbWarning.Location = new Point(120, 0);
            pbWarning.Margin = new Padding(0);
            pbWarning.Name = "pbWarning";
            pbWarning.Size = new Size(20, 20);
            pbWarning.SizeMode = PictureBoxSizeMode.StretchImage;
            pbWarning.TabIndex = 11;
            pbWarning.TabStop = false;
            pbWarning.Visible = false;
            lblWarning.Dock = DockStyle.Fill;
            lblWarning.FlatStyle = FlatStyle.Flat;
            lblWarning.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblWarning.Location = new Point(147, 0);
            lblWarning.Margin = new Padding(0);
            lblWarning.Name = "lblWarning";
            lblWarning.Size = new Size(355, 20);
            lblWarning.TabIndex = 12;
            lblWarning.Text = "The selection refers to more than one piece.";
            lblWarning.TextAlign = ContentAlignment.MiddleLeft;
            lblWarning.Visible = false;
            lblSourceCells.Dock = DockStyle.Fill;
            lblSourceCells.FlatStyle = FlatStyle.Flat;
            lblSourceCells.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblSourceCells.Location = new Point(0, 0);
            lblSourceCells.Margin = new Padding(0);
            lblSourceCells.Name = "lblSourceCells";
            lblSourceCells.Size = new Size(120, 23);
            lblSourceCells.TabIndex = 4;
            lblSourceCells.Text = "Source cells:";
            lblSourceCells.TextAlign = ContentAlignment.MiddleLeft;
            lblDestinationCells.Dock = DockStyle.Fill;
            lblDestinationCells.FlatStyle = FlatStyle.Flat;
            lblDestinationCells.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblDestinationCells.Location = new Point(0, 0);
            lblDestinationCells.Margin = new Padding(0);
            lblDestinationCells.Name = "lblDestinationCells";
            lblDestinationCells.Size = new Size(240, 23);
            lblDestinationCells.TabIndex = 2;
            lblDestinationCells.Text = "Destination cells:";
            lblDestinationCells.TextAlign = ContentAlignment.MiddleLeft;
            btnAddCells.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnAddCells.FlatStyle = FlatStyle.Flat;
            btnAddCells.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnAddCells.Location = new Point(335, 0);
            btnAddCells.Margin = new Padding(0);
            btnAddCells.Name = "btnAddCells";
            btnAddCells.Size = new Size(80, 23);
            btnAddCells.TabIndex = 1;
            btnAddCells.Text = "Add Pieces";
            btnAddCells.UseVisualStyleBackColor = true;
            btnAddCells.Click += ConfirmBtn_Click;
            LayCloseCancelButtons.AutoSize = true;
            LayCloseCancelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            LayCloseCancelButtons.Controls.Add(btnCancel);
            LayCloseCancelButtons.Controls.Add(btnClose);
            LayCloseCancelButtons.Dock = DockStyle.Fill;
            LayCloseCancelButtons.Location = new Point(422, 0);
            LayCloseCancelButtons.Margin = new Padding(0);
            LayCloseCancelButtons.Name = "LayCloseCancelButtons";
            LayCloseCancelButtons.Size = new Size(80, 23);
            LayCloseCancelButtons.TabIndex = 0;
            btnCancel.Anchor = AnchorStyles.Right;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnCancel.Location = new Point(0, 0);
            btnCancel.Margin = new Padding(0);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(80, 23);
            btnCancel.TabIndex = 0;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += CancelBtn_Click;
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnClose.Location = new Point(0, 23);
            btnClose.Margin = new Padding(0);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(80, 23);
            btnClose.TabIndex = 0;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Visible = false;
            btnClose.Click += CloseBtn_Click;
            dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn1.HeaderText = "Description";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn2.HeaderText = "InnerObj";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.Visible = false;
            dataGridViewTextBoxColumn3.HeaderText = "Available Pieces";
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            dataGridViewTextBoxColumn3.Width = 130;
            dataGridViewCellStyle9.Padding = new Padding(200, 0, 0, 0);
            textAndImageColumn1.DefaultCellStyle = dataGridViewCellStyle9;
            textAndImageColumn1.HeaderText = "New Sheet Name";
            textAndImageColumn1.Image = null;
            textAndImageColumn1.ImageValue = null;
            textAndImageColumn1.Name = "textAndImageColumn1";
            textAndImageColumn1.Resizable = DataGridViewTriState.True;
            textAndImageColumn1.Text = null;
            textAndImageColumn1.Width = 160;
            dataGridViewTextBoxColumn4.HeaderText = "Destination Cell";
            dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            dataGridViewTextBoxColumn4.Visible = false;
            LayMain.ColumnCount = 1;
            LayMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            LayMain.Controls.Add(LaySelectCells, 0, 0);
            LayMain.Controls.Add(LayWarning, 0, 2);
            LayMain.Controls.Add(LayBodyName, 0, 4);
            LayMain.Controls.Add(LayBody, 0, 6);
            LayMain.Controls.Add(LayButtons, 0, 10);
            LayMain.Controls.Add(LayCellsOrientationSpecificCells, 0, 7);
            LayMain.Dock = DockStyle.Fill;
            LayMain.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            LayMain.Location = new Point(11, 11);
            LayMain.Margin = new Padding(0);
            LayMain.Name = "LayMain";
            LayMain.RowCount = 11;
            LayMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            LayMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 7F));
            LayMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            LayMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 7F));
            LayMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            LayMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 7F));
            LayMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            LayMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            LayMain.RowStyles.Add(new RowStyle());
            LayMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 9F));
            LayMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            LayMain.Size = new Size(502, 389);
            LayMain.TabIndex = 1;
            LaySelectCells.ColumnCount = 5;
            LaySelectCells.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            LaySelectCells.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            LaySelectCells.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 7F));
            LaySelectCells.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 27F));
            LaySelectCells.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            LaySelectCells.Controls.Add(lblSourceCells, 0, 0);
            LaySelectCells.Controls.Add(tbSelectedCells, 1, 0);
            LaySelectCells.Controls.Add(btnSelectedCells, 3, 0);
            LaySelectCells.Dock = DockStyle.Fill;
            LaySelectCells.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            LaySelectCells.Location = new Point(0, 0);
            LaySelectCells.Margin = new Padding(0);
            LaySelectCells.Name = "LaySelectCells";
            LaySelectCells.RowCount = 1;
            LaySelectCells.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            LaySelectCells.Size = new Size(502, 23);
            LaySelectCells.TabIndex = 0;
            LayWarning.ColumnCount = 4;
            LayWarning.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            LayWarning.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            LayWarning.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 7F));
            LayWarning.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            LayWarning.Controls.Add(lblWarning, 3, 0);
            LayWarning.Controls.Add(pbWarning, 1, 0);
            LayWarning.Dock = DockStyle.Fill;
            LayWarning.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            LayWarning.Location = new Point(0, 30);
            LayWarning.Margin = new Padding(0);
            LayWarning.Name = "LayWarning";
            LayWarning.RowCount = 1;
            LayWarning.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            LayWarning.Size = new Size(502, 20);
            LayWarning.TabIndex = 1;
            LayBodyName.ColumnCount = 2;
            LayBodyName.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 240F));
            LayBodyName.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            LayBodyName.Controls.Add(lblDestinationCells, 0, 0);
            LayBodyName.Dock = DockStyle.Fill;
            LayBodyName.Location = new Point(0, 57);
            LayBodyName.Margin = new Padding(0);
            LayBodyName.Name = "LayBodyName";
            LayBodyName.RowCount = 1;
            LayBodyName.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            LayBodyName.Size = new Size(502, 23);
            LayBodyName.TabIndex = 2;
            LayBody.ColumnCount = 1;
            LayBody.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            LayBody.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 7F));
            LayBody.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 27F));
            LayBody.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            LayBody.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            LayBody.Controls.Add(dgNewPieces, 0, 0);
            LayBody.Dock = DockStyle.Fill;
            LayBody.Location = new Point(0, 87);
            LayBody.Margin = new Padding(0);
            LayBody.Name = "LayBody";
            LayBody.RowCount = 1;
            LayBody.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            LayBody.Size = new Size(502, 240);
            LayBody.TabIndex = 3;
            dgNewPieces.AllowDrop = true;
            dgNewPieces.AllowUserToAddRows = false;
            dgNewPieces.AllowUserToDeleteRows = false;
            dgNewPieces.AllowUserToResizeColumns = false;
            dgNewPieces.AllowUserToResizeRows = false;
            dgNewPieces.BackgroundColor = SystemColors.Window;
            dgNewPieces.BorderStyle = BorderStyle.None;
            dgNewPieces.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgNewPieces.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgNewPieces.Columns.AddRange(new DataGridViewColumn[] { Selected, AvailablePieces, DestinationCell, CreationDate, ColumnStatus });
            dgNewPieces.Dock = DockStyle.Fill;
            dgNewPieces.Location = new Point(0, 0);
            dgNewPieces.Margin = new Padding(0);
            dgNewPieces.Name = "dgNewPieces";
            dgNewPieces.RowHeadersVisible = false;
            dgNewPieces.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            dgNewPieces.RowTemplate.Height = 24;
            dgNewPieces.Size = new Size(502, 240);
            dgNewPieces.TabIndex = 1;
            dgNewPieces.CellBeginEdit += DgNewPieces_CellBeginEdit;
            dgNewPieces.CellEndEdit += DgNewPieces_CellEndEdit;
            dgNewPieces.ColumnHeaderMouseClick += dgNewPieces_ColumnHeaderMouseClick;
            dgNewPieces.DragDrop += dgNewPieces_DragDrop;
            dgNewPieces.DragOver += dgNewPieces_DragOver;
            dgNewPieces.MouseDown += dgNewPieces_MouseDown;
            dgNewPieces.MouseMove += dgNewPieces_MouseMove;
            Selected.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            Selected.FalseValue = "false";
            Selected.HeaderText = "";
            Selected.Name = "Selected";
            Selected.TrueValue = "true";
            Selected.Width = 5;
            AvailablePieces.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            AvailablePieces.HeaderText = "Pieces to Report";
            AvailablePieces.Name = "AvailablePieces";
            AvailablePieces.ReadOnly = true;
            AvailablePieces.SortMode = DataGridViewColumnSortMode.NotSortable;
            DestinationCell.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle10.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DestinationCell.DefaultCellStyle = dataGridViewCellStyle10;
            DestinationCell.HeaderText = "First Destination Cell";
            DestinationCell.Image = (Image)componentResourceManager.GetObject("DestinationCell.Image");
            DestinationCell.ImageValue = (Image)componentResourceManager.GetObject("DestinationCell.ImageValue");
            DestinationCell.MinimumWidth = 4;
            DestinationCell.Name = "DestinationCell";
            DestinationCell.SortMode = DataGridViewColumnSortMode.NotSortable;
            DestinationCell.Text = null;
            CreationDate.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CreationDate.HeaderText = "Creation Date";
            CreationDate.Name = "CreationDate";
            CreationDate.ReadOnly = true;
            CreationDate.SortMode = DataGridViewColumnSortMode.Programmatic;
            ColumnStatus.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            ColumnStatus.HeaderText = "Status";
            ColumnStatus.Name = "ColumnStatus";
            ColumnStatus.ReadOnly = true;
            ColumnStatus.Width = 45;
            LayButtons.ColumnCount = 4;
            LayButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            LayButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            LayButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 7F));
            LayButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            LayButtons.Controls.Add(LayCloseCancelButtons, 3, 0);
            LayButtons.Controls.Add(btnAddCells, 1, 0);
            LayButtons.Dock = DockStyle.Fill;
            LayButtons.Location = new Point(0, 366);
            LayButtons.Margin = new Padding(0);
            LayButtons.Name = "LayButtons";
            LayButtons.RowCount = 1;
            LayButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            LayButtons.Size = new Size(502, 23);
            LayButtons.TabIndex = 4;
            LayCellsOrientationSpecificCells.ColumnCount = 4;
            LayCellsOrientationSpecificCells.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            LayCellsOrientationSpecificCells.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            LayCellsOrientationSpecificCells.ColumnStyles.Add(new ColumnStyle());
            LayCellsOrientationSpecificCells.ColumnStyles.Add(new ColumnStyle());
            LayCellsOrientationSpecificCells.Controls.Add(btnInsertDirectionByColumn, 2, 0);
            LayCellsOrientationSpecificCells.Controls.Add(btnInsertDirectionByRow, 3, 0);
            LayCellsOrientationSpecificCells.Controls.Add(lblOrientation, 0, 0);
            LayCellsOrientationSpecificCells.Dock = DockStyle.Fill;
            LayCellsOrientationSpecificCells.Location = new Point(0, 327);
            LayCellsOrientationSpecificCells.Margin = new Padding(0);
            LayCellsOrientationSpecificCells.Name = "LayCellsOrientationSpecificCells";
            LayCellsOrientationSpecificCells.RowCount = 1;
            LayCellsOrientationSpecificCells.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            LayCellsOrientationSpecificCells.Size = new Size(502, 30);
            LayCellsOrientationSpecificCells.TabIndex = 5;
            btnInsertDirectionByColumn.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            btnInsertDirectionByColumn.FlatStyle = FlatStyle.Popup;
            btnInsertDirectionByColumn.Location = new Point(183, 4);
            btnInsertDirectionByColumn.Margin = new Padding(0, 2, 0, 0);
            btnInsertDirectionByColumn.Name = "btnInsertDirectionByColumn";
            btnInsertDirectionByColumn.Size = new Size(158, 23);
            btnInsertDirectionByColumn.TabIndex = 0;
            btnInsertDirectionByColumn.Text = "To the Right";
            btnInsertDirectionByColumn.UseVisualStyleBackColor = true;
            btnInsertDirectionByColumn.Click += BtnInsertDirectionByColumn_Click;
            btnInsertDirectionByColumn.MouseEnter += btnInsertDirectionByColumn_MouseEnter;
            btnInsertDirectionByColumn.MouseLeave += btnInsertDirectionByColumn_MouseLeave;
            btnInsertDirectionByRow.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            btnInsertDirectionByRow.FlatStyle = FlatStyle.Popup;
            btnInsertDirectionByRow.Location = new Point(344, 4);
            btnInsertDirectionByRow.Margin = new Padding(3, 2, 0, 0);
            btnInsertDirectionByRow.Name = "btnInsertDirectionByRow";
            btnInsertDirectionByRow.Size = new Size(158, 23);
            btnInsertDirectionByRow.TabIndex = 1;
            btnInsertDirectionByRow.Text = "Below";
            btnInsertDirectionByRow.UseVisualStyleBackColor = true;
            btnInsertDirectionByRow.Click += BtnInsertDirectionByRow_Click;
            btnInsertDirectionByRow.MouseEnter += btnInsertDirectionByRow_MouseEnter;
            btnInsertDirectionByRow.MouseLeave += btnInsertDirectionByRow_MouseLeave;
            lblOrientation.AutoSize = true;
            lblOrientation.Dock = DockStyle.Fill;
            lblOrientation.Location = new Point(0, 0);
            lblOrientation.Margin = new Padding(0);
            lblOrientation.Name = "lblOrientation";
            lblOrientation.Size = new Size(163, 30);
            lblOrientation.TabIndex = 2;
            lblOrientation.Text = "Orientation:";
            lblOrientation.TextAlign = ContentAlignment.MiddleLeft;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(524, 411);
            Controls.Add(LayMain);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Margin = new Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MultiPieceReportForm";
            Padding = new Padding(11);
            ShowIcon = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Add Pieces - Specific Cells";
            FormClosed += MultiPieceReportForm_FormClosed;
            Load += MultiPieceReportForm_Load;
            ((ISupportInitialize)pbWarning).EndInit();
            LayCloseCancelButtons.ResumeLayout(false);
            LayMain.ResumeLayout(false);
            LaySelectCells.ResumeLayout(false);
            LaySelectCells.PerformLayout();
            LayWarning.ResumeLayout(false);
            LayBodyName.ResumeLayout(false);
            LayBody.ResumeLayout(false);
            ((ISupportInitialize)dgNewPieces).EndInit();
            LayButtons.ResumeLayout(false);
            LayButtons.PerformLayout();
            LayCellsOrientationSpecificCells.ResumeLayout(false);
            LayCellsOrientationSpecificCells.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
