/*
 * Shows, above the Excel window, a grid with one row per destination piece (tick box, piece,
 * editable new name, status) and a choice between all source sheets and a picked subset. Grid
 * edits are written back into Model.DestinationData.Pieces by row index. Choosing the second
 * source item only raises OnOpenSourceSelection, leaving outside code to open the picker. Both
 * render paths end in ValidateConfirm, which reads the blocked flag left by RenderWarning. Public
 * updaters go through UseInvoke so they can be called off the UI thread, and the rendering flag
 * mutes the change handlers while code fills controls.
 */
using MiroRel.Controller.Forms;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using MiroRel.Logic.Util;
using MiroRel.UI.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.AddPieces
{
    /// <summary>
    /// Dialog that creates one new workbook per selected piece from the chosen source sheets. Row
    /// order in the grid always matches Model.DestinationData.Pieces.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MultiPieceReportWorkbookForm : Form, IMultiPieceReportWorkbooksForm
    {
        /// <summary>
        /// Rows are read back by index into DestinationData.Pieces, so after replacing or
        /// reordering the pieces call Render or RenderNewPieces before the user edits again.
        /// </summary>
        public ReportMultiPiecesWorkbookData Model { get; set; }

        /// <summary>
        /// 0: all sheets, 1: the sheets chosen in the sheet picker.
        /// </summary>
        public int GetSourceSheetsIndex => cbSources.SelectedIndex;

        private TableLayoutPanel tlMain;
        private Label lblSourceSheet;
        private ComboBox cbSources;
        private Label lblWarning;
        private Label lblNewWorkbooks;
        private DataGridView dgNewWorkbooks;
        private FlowLayoutPanel flButtons;
        private Button btnCreateWorkbooks;
        private Button btnCancel;
        private Button btnClose;
        private ToolTip ttCharactersWarning;
        private MultiPieceWorkbookLangModel Lang { get; set; }

        /// <summary>
        /// True while the source list is filled by code, so only a user choice opens the picker.
        /// </summary>
        private bool rendering;

        public event EventHandler OnClickConfirm;
        public event EventHandler OnOpenSourceSelection;
        public event EventHandler OnRestartModel;
        public event EventHandler OnCancel;
        public event EventHandler OnFormClosedEvent;

        public MultiPieceReportWorkbookForm(ReportMultiPiecesWorkbookData model)
        {
            Model = model;
            InitializeComponent();
        }

        public void SetLangModel(MultiPieceWorkbookLangModel model)
        {
            Lang = model;
            Text = model.FormTitle;
            lblSourceSheet.Text = model.LblSourceSheet;
            lblNewWorkbooks.Text = model.LblNewWorkbooks;
            btnCreateWorkbooks.Text = model.BtnCreateWorkbooks;
            btnCancel.Text = model.BtnCancel;
            btnClose.Text = model.BtnClose;
            dgNewWorkbooks.Columns["PiecesToReport"].HeaderText = model.PiecesToReport;
            dgNewWorkbooks.Columns["NewSheetNames"].HeaderText = model.NewSheetNames;
            dgNewWorkbooks.Columns["ColumnStatus"].HeaderText = model.ColumnStatus;
            // Assigning SelectedIndex raises SelectedIndexChanged, and with rendering set the
            // handler returns at once: filling the list neither raises OnOpenSourceSelection nor
            // reselects every choice. UpdateSourceIndex later looks these two strings up by text.
            rendering = true;
            cbSources.Items.Clear();
            cbSources.Items.Add(model.SourceInfoAll);
            cbSources.Items.Add(model.SourceInfoSpecific);
            cbSources.SelectedIndex = 0;
            rendering = false;
        }

        public void ShowForm()
        {
            Render();
            // Wrapping Excel's main window handle gives the modeless dialog an owner so it stays
            // above Excel.
            NativeWindow owner = new NativeWindow();
            owner.AssignHandle(ExcelDna.Integration.ExcelDnaUtil.WindowHandle);
            Show(owner);
        }

        public void CloseForm()
        {
            UseInvoke(Close);
        }

        public void Render()
        {
            UseInvoke(() =>
            {
                RenderNewPieces_();
                RenderWarning();
            });
        }

        public void RenderNewPieces()
        {
            UseInvoke(RenderNewPieces_);
        }

        public void ShowErrorTooltip(int posX, int posY)
        {
            UseInvoke(() =>
            {
                ttCharactersWarning.RemoveAll();
                ttCharactersWarning.Show(Lang?.ErrorTooltip, dgNewWorkbooks, posX, posY, 3000);
            });
        }

        /// <summary>
        /// The default false locks the source choice and the grid.
        /// </summary>
        public void DisableFormEvents(bool enabledControls = false)
        {
            UseInvoke(() =>
            {
                cbSources.Enabled = enabledControls;
                dgNewWorkbooks.ReadOnly = !enabledControls;
            });
        }

        public void EnableConfirmButton(bool enable = true)
        {
            UseInvoke(() => { btnCreateWorkbooks.Enabled = enable; });
        }

        public void ShowCancelButton(bool show = true)
        {
            UseInvoke(() => { btnCancel.Visible = show; });
        }

        public void ShowCloseButton(bool show = true)
        {
            UseInvoke(() => { btnClose.Visible = show; });
        }

        public void ShowConfirmButton(bool show = true)
        {
            UseInvoke(() => { btnCreateWorkbooks.Visible = show; });
        }

        public void SetReportStatus(string pieceName, string status)
        {
            UseInvoke(() =>
            {
                // Rows are matched on the PiecesToReport text, which holds the piece's
                // AvailablePiece value rather than its editable name; every matching row is
                // updated, and no match changes nothing.
                foreach (DataGridViewRow row in RowsOf(pieceName))
                {
                    row.Cells["ColumnStatus"].Value = status;
                }
            });
        }

        public void SetReportStatus_ReportName(string reportName, bool isDone)
        {
            UseInvoke(() =>
            {
                foreach (DataGridViewRow row in RowsOf(reportName))
                {
                    row.Cells["ColumnStatus"].Value = isDone ? "Done" : "Error";
                }
            });
        }

        public void UpdateSourceIndex(string option)
        {
            UseInvoke(() =>
            {
                rendering = true;
                // The option must be one of the two strings added in SetLangModel; any other text
                // gives IndexOf -1, which leaves no item selected, and the rendering flag keeps
                // this from opening the picker.
                cbSources.SelectedIndex = cbSources.Items.IndexOf(option);
                rendering = false;
            });
        }

        /// <summary>
        /// With all sheets as source every sheet is taken, otherwise the sheets chosen in the picker.
        /// </summary>
        public List<IReportSheet> GetSelectedSheets()
        {
            // The index is read per item: at 0 every choice is returned whatever its Selected
            // flag, at any other value only choices with Selected true.
            return Model.ChoicesData.Items.Where(e => GetSourceSheetsIndex == 0 || e.Selected).Select(e => e.Sheet).ToList();
        }

        public void EnableForm(bool e)
        {
            UseInvoke(() => { Enabled = e; });
        }

        public void ResetFocus()
        {
            UseInvoke(() => Activate());
        }

        public Point GetFormLocation()
        {
            return Location;
        }

        /// <summary>
        /// Grid position of the first new-name cell holding the value, (-1, -1) when none does.
        /// </summary>
        public Point GetRestrictedCell(string value)
        {
            foreach (DataGridViewRow row in dgNewWorkbooks.Rows)
            {
                if (Convert.ToString(row.Cells["NewSheetNames"].Value) == value)
                {
                    Rectangle rect = dgNewWorkbooks.GetCellDisplayRectangle(row.Cells["NewSheetNames"].ColumnIndex, row.Index, false);
                    // The point is half a cell above the cell's top edge: a cell at top 40 with
                    // height 22 gives y 29, the same offset the name-edit handler uses for its
                    // tooltip.
                    return new Point(rect.Left, rect.Top - rect.Height / 2);
                }
            }
            return new Point(-1, -1);
        }

        public void DrawWarning()
        {
            // Row 6 of tlMain is left free in InitializeComponent for this label; each call adds a
            // new label.
            UseInvoke(() => tlMain.Controls.Add(new ImageLabel { Text = Lang?.WarningOutOfRange, Margin = new Padding(3, 7, 3, 0) }, 0, 6));
        }

        private IEnumerable<DataGridViewRow> RowsOf(string pieceName)
        {
            return dgNewWorkbooks.Rows.Cast<DataGridViewRow>().Where(e => Convert.ToString(e.Cells["PiecesToReport"].Value) == pieceName).ToList();
        }

        private void RenderNewPieces_()
        {
            // The grid is cleared and refilled in the order of Pieces so row i stays Pieces[i] for
            // the change handler; rendering keeps the handler from writing the added values back.
            rendering = true;
            dgNewWorkbooks.Rows.Clear();
            foreach (PieceData piece in Model.DestinationData.Pieces)
            {
                dgNewWorkbooks.Rows.Add(piece.Selected, piece.AvailablePiece, piece.Name, null);
            }
            rendering = false;
            ValidateConfirm();
        }

        /// <summary>
        /// Sheets with many pieces, sheets of another project or no data at all block the report;
        /// hidden sheets only warn. The first that applies is shown.
        /// </summary>
        private void RenderWarning()
        {
            // The <= 0 test also counts a cleared choice (-1) as all sheets. With no choice
            // selected the list is empty, All is true on it, and the no-data warning shows and
            // blocks confirm.
            var sheets = Model.ChoicesData.Items.Where(e => GetSourceSheetsIndex <= 0 || e.Selected).ToList();
            var differentProject = Model.DifferentProjectData ?? new List<IFormula>();
            string warning = null;
            if (sheets.All(e => e.IsEmptySheet)) warning = Lang?.WarningNoData;
            else if (sheets.Any(e => e.Pieces.Count > 1)) warning = Lang?.WarningManyPieces;
            else if (sheets.Any(e => differentProject.Any(f => f.ReportSheetId == e.Sheet.Id))) warning = Lang?.WarningNotConnectedProject;
            else if (sheets.Any(e => !e.Sheet.IsVisible())) warning = Lang?.AtLeastOneHiddenSheet;
            lblWarning.Text = warning;
            lblWarning.Visible = warning != null;
            // Only the hidden-sheet text leaves confirm available; the check compares the shown
            // text with that message.
            blocked = warning != null && warning != Lang?.AtLeastOneHiddenSheet;
            ValidateConfirm();
        }

        private bool blocked;

        private void ValidateConfirm()
        {
            // For example, three pieces with one ticked and no blocking warning enable the button;
            // unticking it or a no-data warning disables it.
            btnCreateWorkbooks.Enabled = !blocked && Model.DestinationData.Pieces.Any(e => e.Selected);
        }

        private void UseInvoke(Action action)
        {
            // Before the handle exists there is no UI thread to marshal to, so the action runs on
            // the caller's thread; afterwards Invoke runs calls from other threads synchronously
            // on the UI thread.
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        private void DgNewWorkbooks_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells have row index -1 and rows past the end of Pieces have no piece to
            // update, so both are ignored, as are changes made while rendering.
            if (rendering || e.RowIndex < 0 || e.RowIndex >= Model.DestinationData.Pieces.Count) return;
            PieceData piece = Model.DestinationData.Pieces[e.RowIndex];
            var cell = dgNewWorkbooks.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (dgNewWorkbooks.Columns[e.ColumnIndex].Name == "Selected")
            {
                // The dirty-state and content-click commits in InitializeComponent make this value
                // change arrive on each click, so the model and button follow every tick at once.
                piece.Selected = Convert.ToBoolean(cell.Value);
                ValidateConfirm();
            }
            else if (dgNewWorkbooks.Columns[e.ColumnIndex].Name == "NewSheetNames")
            {
                // Any committed edit marks the pieces as renamed, even if the text is unchanged; a
                // name with restricted characters is still stored and only triggers the tooltip.
                piece.Name = Convert.ToString(cell.Value);
                Model.DestinationData.RenamedPieces = true;
                if (PreviewFilterUtil.HasRestrictedValues(piece.Name))
                {
                    Rectangle rect = dgNewWorkbooks.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                    ShowErrorTooltip(rect.Left, rect.Top - rect.Height / 2);
                }
            }
        }

        private void CbSources_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rendering) return;
            // Item 1 hands the choice to outside code through the event and leaves the choices
            // untouched; item 0 reselects every choice and rechecks the warnings, while the grid
            // itself is not redrawn.
            if (cbSources.SelectedIndex == 1)
            {
                OnOpenSourceSelection?.Invoke(this, e);
            }
            else
            {
                Model.ChoicesData.Items.ForEach(item => item.Selected = true);
                RenderWarning();
            }
        }

        private void BtnCreateWorkbooks_Click(object sender, EventArgs e)
        {
            // EndEdit commits a name still being typed so CellValueChanged stores it in the model
            // before the confirm handlers read it.
            dgNewWorkbooks.EndEdit();
            DisableFormEvents();
            OnClickConfirm?.Invoke(this, e);
        }

        /// <summary>
        /// Column names are the keys every cell lookup above uses, so renaming a column breaks
        /// them. Committing on the dirty-state change makes a checkbox edit raise CellValueChanged
        /// right away instead of when the cell loses focus.
        /// </summary>
        private void InitializeComponent()
        {
            tlMain = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 8, Padding = new Padding(10) };
            lblSourceSheet = new Label { Name = "lblSourceSheet", AutoSize = true };
            cbSources = new ComboBox { Name = "cbSources", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            lblWarning = new Label { Name = "lblWarning", AutoSize = true, ForeColor = Color.DarkOrange, Visible = false };
            lblNewWorkbooks = new Label { Name = "lblNewWorkbooks", AutoSize = true, Margin = new Padding(3, 10, 3, 0) };
            dgNewWorkbooks = new DataGridView { Name = "dgNewWorkbooks", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, Height = 180, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            dgNewWorkbooks.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Selected", HeaderText = "", FillWeight = 20 });
            dgNewWorkbooks.Columns.Add(new DataGridViewTextBoxColumn { Name = "PiecesToReport", ReadOnly = true });
            dgNewWorkbooks.Columns.Add(new DataGridViewTextBoxColumn { Name = "NewSheetNames" });
            dgNewWorkbooks.Columns.Add(new DataGridViewTextBoxColumn { Name = "ColumnStatus", ReadOnly = true, FillWeight = 50 });
            flButtons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            btnClose = new Button { Name = "btnClose", Size = new Size(90, 23), Visible = false };
            btnCancel = new Button { Name = "btnCancel", Size = new Size(90, 23) };
            btnCreateWorkbooks = new Button { Name = "btnCreateWorkbooks", Size = new Size(110, 23) };
            ttCharactersWarning = new ToolTip();

            cbSources.SelectedIndexChanged += CbSources_SelectedIndexChanged;
            dgNewWorkbooks.CellValueChanged += DgNewWorkbooks_CellValueChanged;
            dgNewWorkbooks.CurrentCellDirtyStateChanged += (s, e) => dgNewWorkbooks.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // Mono raises no dirty state for a checkbox click: the click commits it.
            dgNewWorkbooks.CellContentClick += (s, e) => dgNewWorkbooks.CommitEdit(DataGridViewDataErrorContexts.Commit);
            btnCreateWorkbooks.Click += BtnCreateWorkbooks_Click;
            btnCancel.Click += (s, e) => OnCancel?.Invoke(this, e);
            btnClose.Click += (s, e) => Close();
            FormClosed += (s, e) => OnFormClosedEvent?.Invoke(this, e);

            flButtons.Controls.AddRange(new Control[] { btnClose, btnCancel, btnCreateWorkbooks });
            tlMain.Controls.Add(lblSourceSheet, 0, 0);
            tlMain.Controls.Add(cbSources, 0, 1);
            tlMain.Controls.Add(lblWarning, 0, 2);
            tlMain.Controls.Add(lblNewWorkbooks, 0, 3);
            tlMain.Controls.Add(dgNewWorkbooks, 0, 4);
            tlMain.Controls.Add(flButtons, 0, 7);
            Controls.Add(tlMain);

            ClientSize = new Size(480, 380);
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
