/*
 * Shows a modeless dialog over Excel for choosing source sheets, source piece, properties,
 * direction and pieces to add, then reports progress per piece. Choices are written straight into
 * the Model and into PropertyModel objects kept in row tags; other decisions go to listeners of
 * the public events. Methods called from outside pass through UseInvoke, and the rendering flag
 * keeps code-driven list changes from raising events. RenderWarning sets the blocked state that
 * ValidateConfirm combines with the checked pieces.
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
    /// Dialog that adds, next to the cells of one source piece on every chosen sheet, the same
    /// properties for each selected piece, to the right or below. Row order in the pieces grid
    /// always matches Model.DestinationData.Pieces.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MultiPieceReportAcrossSheetsForm : Form, IMultiPieceReportAcrossSheetsForm
    {
        public ReportMultiPiecesAcrossSheetsData Model { get; set; }

        /// <summary>
        /// 0: all sheets, 1: the sheets chosen in the sheet picker.
        /// </summary>
        public int GetSourceSheetsIndex => cbSources.SelectedIndex;

        public string SourcePieceName
        {
            get { return cbSourcePiece.SelectedItem as string; }
            set
            {
                rendering = true;
                cbSourcePiece.SelectedItem = value;
                rendering = false;
            }
        }

        public PropertiesToReport PropertiesToReport { get; set; }

        private TableLayoutPanel tlMain;
        private Label lblSourceSheet;
        private ComboBox cbSources;
        private Label lblSourcePiece;
        private ComboBox cbSourcePiece;
        private Label lblProperties;
        private DataGridView dgProperties;
        private Label lblOrientation;
        private RadioButton rbToTheRight;
        private RadioButton rbBelow;
        private Label lblWarning;
        private Label lblNewPieces;
        private DataGridView dgNewPieces;
        private FlowLayoutPanel flButtons;
        private Button btnAddPieces;
        private Button btnCancel;
        private Button btnClose;
        private ToolTip ttCharactersWarning;
        private MultiPieceAcrossSheetsLangModel Lang { get; set; }
        /// <summary>
        /// Set by RenderWarning when the warning stops the report; while true, ValidateConfirm
        /// keeps the confirm button off.
        /// </summary>
        private bool blocked;

        /// <summary>
        /// True while lists are filled by code, so only user choices raise events.
        /// </summary>
        private bool rendering;

        public event EventHandler OnClickConfirm;
        public event EventHandler OnOpenSourceSelection;
        public event EventHandler OnRestartModel;
        public event EventHandler OnCancel;
        public event EventHandler OnFormClosedEvent;
        /// <summary>
        /// Carries the source piece name held before the change, not the new one, which
        /// SourcePieceName gives.
        /// </summary>
        public event EventHandler<string> OnSelectSourcePiece;
        public event EventHandler<bool> OnInsertDirectionClick;

        /// <summary>
        /// The source piece starts as the first piece of the model's list.
        /// </summary>
        public MultiPieceReportAcrossSheetsForm(ReportMultiPiecesAcrossSheetsData model)
        {
            Model = model;
            InitializeComponent();
            // InitializeComponent has already attached the handlers, so the flag stops the first
            // selection from counting as a user choice. A null PiecesList leaves the list empty
            // and the index at -1.
            rendering = true;
            foreach (string piece in Model.PiecesList ?? new List<string>())
            {
                cbSourcePiece.Items.Add(piece);
            }
            cbSourcePiece.SelectedIndex = cbSourcePiece.Items.Count > 0 ? 0 : -1;
            rendering = false;
        }

        public void SetLangModel(MultiPieceAcrossSheetsLangModel model)
        {
            Lang = model;
            Text = model.FormTitle;
            lblSourceSheet.Text = model.LblSourceSheet;
            lblSourcePiece.Text = model.LblSourcePiece;
            lblProperties.Text = model.LblProperties;
            lblOrientation.Text = model.LblOrientation;
            rbToTheRight.Text = model.BtnToTheRight;
            rbBelow.Text = model.BtnBelow;
            lblNewPieces.Text = model.LblNewPieces;
            btnAddPieces.Text = model.BtnAddPieces;
            btnCancel.Text = model.BtnCancel;
            btnClose.Text = model.BtnClose;
            dgNewPieces.Columns["PiecesToReport"].HeaderText = model.PiecesToReport;
            dgNewPieces.Columns["CreationDate"].HeaderText = model.CreationDate;
            dgNewPieces.Columns["ColumnStatus"].HeaderText = model.ColumnStatus;
            dgProperties.Columns["PieceProperties"].HeaderText = model.ColumnPieceProperties;
            rendering = true;
            cbSources.Items.Clear();
            // The item order fixes the meaning of GetSourceSheetsIndex: index 0 is all sheets,
            // index 1 the picker.
            cbSources.Items.Add(model.SourceInfoAll);
            cbSources.Items.Add(model.SourceInfoSpecific);
            // Selected under the rendering flag, so resetting to all sheets neither opens the
            // picker nor reselects the sheet choices.
            cbSources.SelectedIndex = 0;
            rendering = false;
        }

        /// <summary>
        /// Shown with Excel as owner; the model is then restarted so the pieces to add are
        /// suggested for the source piece.
        /// </summary>
        public void ShowForm()
        {
            RenderPieceProperties();
            NativeWindow owner = new NativeWindow();
            // Wrapping Excel's main window handle makes Excel the owner, so the dialog stays above
            // it.
            owner.AssignHandle(ExcelDna.Integration.ExcelDnaUtil.WindowHandle);
            Show(owner);
            // Raised after Show, so listeners that refill the model and call Render find the
            // form's handle created.
            OnRestartModel?.Invoke(this, EventArgs.Empty);
        }

        public void CloseForm()
        {
            UseInvoke(Close);
        }

        public void Render()
        {
            // RenderWarning runs last so its ValidateConfirm uses the blocked state computed from
            // the current sheets.
            UseInvoke(() =>
            {
                RenderNewPieces_();
                RenderPieceProperties_();
                RenderWarning();
            });
        }

        public void RenderNewPieces()
        {
            UseInvoke(RenderNewPieces_);
        }

        public void RenderPieceProperties()
        {
            UseInvoke(RenderPieceProperties_);
        }

        public void ShowErrorTooltip(int posX, int posY)
        {
            UseInvoke(() =>
            {
                ttCharactersWarning.RemoveAll();
                // Earlier tooltips are removed first; the text shows for 3000 ms at posX, posY
                // relative to the pieces grid.
                ttCharactersWarning.Show(Lang?.ErrorTooltip, dgNewPieces, posX, posY, 3000);
            });
        }

        /// <summary>
        /// Called with no argument it locks the choices; passing true unlocks them. Grids become
        /// read-only instead of disabled, and the buttons are untouched.
        /// </summary>
        public void DisableFormEvents(bool enabledControls = false)
        {
            UseInvoke(() =>
            {
                cbSources.Enabled = enabledControls;
                cbSourcePiece.Enabled = enabledControls;
                dgProperties.ReadOnly = !enabledControls;
                dgNewPieces.ReadOnly = !enabledControls;
                rbToTheRight.Enabled = enabledControls;
                rbBelow.Enabled = enabledControls;
            });
        }

        public void EnableConfirmButton(bool enable = true)
        {
            UseInvoke(() => { btnAddPieces.Enabled = enable; });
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
            UseInvoke(() => { btnAddPieces.Visible = show; });
        }

        public void SetReportStatus(string pieceName, string status)
        {
            UseInvoke(() =>
            {
                // Every row whose piece name equals pieceName gets the status; with no match
                // nothing changes.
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
                // An option not among the items gives IndexOf -1, which clears the selection; the
                // flag keeps either case from opening the picker.
                cbSources.SelectedIndex = cbSources.Items.IndexOf(option);
                rendering = false;
            });
        }

        /// <summary>
        /// With all sheets as source every sheet is taken, otherwise the sheets chosen in the picker.
        /// </summary>
        public List<IReportSheet> GetSelectedSheets()
        {
            // Example: with three choices and only the second Selected, index 0 returns all three
            // sheets, while index 1 or no selection (-1) returns only the second.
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
        /// The pieces grid has no editable names, so no cell holds a restricted value.
        /// </summary>
        public Point GetRestrictedCell(string value)
        {
            return new Point(-1, -1);
        }

        public void DrawWarning()
        {
            // Each call adds a new warning label in row 12 of the main layout, just above the
            // buttons in row 13.
            UseInvoke(() => tlMain.Controls.Add(new ImageLabel { Text = Lang?.WarningOutOfRange, Margin = new Padding(3, 7, 3, 0) }, 0, 12));
        }

        /// <summary>
        /// Asked only when the new cells would overwrite data; true goes on.
        /// </summary>
        public bool VerifyContinue(bool overwritePopup)
        {
            // With no overwrite there is nothing to confirm, so the add goes on without a prompt.
            if (!overwritePopup)
            {
                return true;
            }

            // Modal over this form and titled with its caption; only Yes returns true.
            return MessageBox.Show(this, Lang?.WarningOverwriteData, Text, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        private IEnumerable<DataGridViewRow> RowsOf(string pieceName)
        {
            // Convert.ToString turns an empty cell into "", so an empty pieceName matches rows
            // that have no name.
            return dgNewPieces.Rows.Cast<DataGridViewRow>().Where(e => Convert.ToString(e.Cells["PiecesToReport"].Value) == pieceName).ToList();
        }

        private void RenderNewPieces_()
        {
            rendering = true;
            // Rows are rebuilt in the order of Model.DestinationData.Pieces, so a row index is
            // also the index of its piece; the status column starts empty.
            dgNewPieces.Rows.Clear();
            foreach (PieceData piece in Model.DestinationData.Pieces)
            {
                dgNewPieces.Rows.Add(piece.Selected, piece.AvailablePiece, piece.PieceDateTime, null);
            }
            rendering = false;
            ValidateConfirm();
        }

        /// <summary>
        /// One row per piece property, then one per control property, each with its check.
        /// </summary>
        private void RenderPieceProperties_()
        {
            rendering = true;
            dgProperties.Rows.Clear();
            // Each row's Tag keeps its PropertyModel, so a checkbox change writes straight back
            // into that object.
            foreach (PropertyModel property in PropertiesToReport == null ? new List<PropertyModel>() : PropertiesToReport.PieceProperties.Concat(PropertiesToReport.ControlProperties))
            {
                int row = dgProperties.Rows.Add(property.Selected, property.Name);
                dgProperties.Rows[row].Tag = property;
            }
            rendering = false;
        }

        /// <summary>
        /// No data or another project's data on the chosen sheets block the report; hidden sheets
        /// only warn.
        /// </summary>
        private void RenderWarning()
        {
            // Uses <= 0, so with no source option selected every choice is checked, as with all
            // sheets.
            var sheets = Model.ChoicesData.Items.Where(e => GetSourceSheetsIndex <= 0 || e.Selected).ToList();
            var differentProject = Model.DifferentProjectData ?? new List<IFormula>();
            string warning = null;
            // Checked in this order, so only the first match is shown. An empty sheet list passes
            // All, so choosing no sheets also gives the no-data warning.
            if (sheets.All(e => e.IsEmptySheet)) warning = Lang?.WarningNoData;
            else if (sheets.Any(e => differentProject.Any(f => f.ReportSheetId == e.Sheet.Id))) warning = Lang?.WarningNotConnectedProject;
            else if (sheets.Any(e => !e.Sheet.IsVisible())) warning = Lang?.AtLeastOneHiddenSheet;
            lblWarning.Text = warning;
            lblWarning.Visible = warning != null;
            // Only the hidden-sheet warning leaves the report allowed.
            blocked = warning != null && warning != Lang?.AtLeastOneHiddenSheet;
            ValidateConfirm();
        }

        private void ValidateConfirm()
        {
            // Confirm needs no blocking warning and at least one checked piece.
            btnAddPieces.Enabled = !blocked && Model.DestinationData.Pieces.Any(e => e.Selected);
        }

        private void UseInvoke(Action action)
        {
            // From another thread after the handle exists, Invoke runs the action on the UI thread
            // and waits; otherwise it runs at once on the caller's thread.
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        private void DgNewPieces_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks (-1), rows past the model's count and changes made while rendering are
            // ignored.
            if (rendering || e.RowIndex < 0 || e.RowIndex >= Model.DestinationData.Pieces.Count) return;
            if (dgNewPieces.Columns[e.ColumnIndex].Name == "Selected")
            {
                Model.DestinationData.Pieces[e.RowIndex].Selected = Convert.ToBoolean(dgNewPieces.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                ValidateConfirm();
            }
        }

        private void DgProperties_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (rendering || e.RowIndex < 0 || e.ColumnIndex != 0) return;
            var property = (PropertyModel)dgProperties.Rows[e.RowIndex].Tag;
            property.Selected = Convert.ToBoolean(dgProperties.Rows[e.RowIndex].Cells[0].Value);
        }

        private void CbSources_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rendering) return;
            // Index 1 hands the picker to OnOpenSourceSelection listeners; index 0 reselects every
            // sheet and refreshes the warning at once.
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

        private string previousSourcePiece;

        private void CbSourcePiece_Enter(object sender, EventArgs e)
        {
            // Entering the combo records the name in force before any change made during this
            // focus.
            previousSourcePiece = SourcePieceName;
        }

        private void CbSourcePiece_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rendering) return;
            string previous = previousSourcePiece;
            // Updated after reading, so a second change without leaving the combo reports the
            // first change's choice as previous.
            previousSourcePiece = SourcePieceName;
            OnSelectSourcePiece?.Invoke(this, previous);
        }

        private void BtnAddPieces_Click(object sender, EventArgs e)
        {
            // Ending edits first commits any cell still being edited, so the model holds the last
            // check marks before listeners read it.
            dgNewPieces.EndEdit();
            dgProperties.EndEdit();
            DisableFormEvents();
            OnClickConfirm?.Invoke(this, e);
        }

        private static DataGridView NewGrid(string name, int height)
        {
            var grid = new DataGridView { Name = name, Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, Height = height, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            // Committing on dirty state makes a checkbox toggle raise CellValueChanged at once
            // instead of when the cell loses focus.
            grid.CurrentCellDirtyStateChanged += (s, e) => grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // Mono raises no dirty state for a checkbox click: the click commits it.
            grid.CellContentClick += (s, e) => grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            return grid;
        }

        /// <summary>
        /// Handlers are attached here, before the constructor fills the source piece list.
        /// Switching radios raises CheckedChanged on both; only the newly checked one raises
        /// OnInsertDirectionClick, and rbToTheRight starts checked before its handler exists.
        /// Controls fill rows 0 to 10, buttons row 13.
        /// </summary>
        private void InitializeComponent()
        {
            tlMain = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 14, Padding = new Padding(10), AutoScroll = true };
            lblSourceSheet = new Label { Name = "lblSourceSheet", AutoSize = true };
            cbSources = new ComboBox { Name = "cbSources", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            lblSourcePiece = new Label { Name = "lblSourcePiece", AutoSize = true };
            cbSourcePiece = new ComboBox { Name = "cbSourcePiece", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            lblProperties = new Label { Name = "lblProperties", AutoSize = true };
            dgProperties = NewGrid("dgProperties", 110);
            dgProperties.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Selected", HeaderText = "", FillWeight = 20 });
            dgProperties.Columns.Add(new DataGridViewTextBoxColumn { Name = "PieceProperties", ReadOnly = true });
            lblOrientation = new Label { Name = "lblOrientation", AutoSize = true };
            var flOrientation = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            rbToTheRight = new RadioButton { Name = "rbToTheRight", AutoSize = true, Checked = true };
            rbBelow = new RadioButton { Name = "rbBelow", AutoSize = true };
            flOrientation.Controls.AddRange(new Control[] { rbToTheRight, rbBelow });
            lblWarning = new Label { Name = "lblWarning", AutoSize = true, ForeColor = Color.DarkOrange, Visible = false };
            lblNewPieces = new Label { Name = "lblNewPieces", AutoSize = true };
            dgNewPieces = NewGrid("dgNewPieces", 130);
            dgNewPieces.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Selected", HeaderText = "", FillWeight = 20 });
            dgNewPieces.Columns.Add(new DataGridViewTextBoxColumn { Name = "PiecesToReport", ReadOnly = true });
            dgNewPieces.Columns.Add(new DataGridViewTextBoxColumn { Name = "CreationDate", ReadOnly = true });
            dgNewPieces.Columns.Add(new DataGridViewTextBoxColumn { Name = "ColumnStatus", ReadOnly = true, FillWeight = 50 });
            flButtons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            btnClose = new Button { Name = "btnClose", Size = new Size(90, 23), Visible = false };
            btnCancel = new Button { Name = "btnCancel", Size = new Size(90, 23) };
            btnAddPieces = new Button { Name = "btnAddPieces", Size = new Size(110, 23) };
            flButtons.Controls.AddRange(new Control[] { btnClose, btnCancel, btnAddPieces });
            ttCharactersWarning = new ToolTip();

            cbSources.SelectedIndexChanged += CbSources_SelectedIndexChanged;
            cbSourcePiece.Enter += CbSourcePiece_Enter;
            cbSourcePiece.SelectedIndexChanged += CbSourcePiece_SelectedIndexChanged;
            dgProperties.CellValueChanged += DgProperties_CellValueChanged;
            dgNewPieces.CellValueChanged += DgNewPieces_CellValueChanged;
            rbToTheRight.CheckedChanged += (s, e) => { if (rbToTheRight.Checked) OnInsertDirectionClick?.Invoke(this, true); };
            rbBelow.CheckedChanged += (s, e) => { if (rbBelow.Checked) OnInsertDirectionClick?.Invoke(this, false); };
            btnAddPieces.Click += BtnAddPieces_Click;
            btnCancel.Click += (s, e) => OnCancel?.Invoke(this, e);
            btnClose.Click += (s, e) => Close();
            FormClosed += (s, e) => OnFormClosedEvent?.Invoke(this, e);

            Control[] rows = { lblSourceSheet, cbSources, lblSourcePiece, cbSourcePiece, lblProperties, dgProperties, lblOrientation, flOrientation, lblWarning, lblNewPieces, dgNewPieces };
            for (int i = 0; i < rows.Length; i++)
            {
                tlMain.Controls.Add(rows[i], 0, i);
            }
            tlMain.Controls.Add(flButtons, 0, 13);
            Controls.Add(tlMain);

            ClientSize = new Size(480, 600);
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
