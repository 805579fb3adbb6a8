/*
 * Conversion window driven by a controller. Render fills one grid row per entry of Model.Data and
 * keeps the entry in the row's Tag. Picking a piece in a row's combo is committed at once and
 * written back to that entry's SelectedPiece, and RenderState then enables Convert. On OnConvert
 * the controller calls DisableFormEvents, then SetProgress and SetStatus while it works, and
 * DisplayResult at the end. The Converting and ResultShown flags decide what the cancel button
 * does and whether a close goes through.
 */
using MiroRel.Controller.Forms.Migration;
using System;
using System.Linq;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.Premigration
{
    /// <summary>
    /// Window of the old piece id conversion: one row per old id and project, where the user picks
    /// the piece that replaces it, previews a snapshot-only row, converts and sees each row's
    /// outcome.
    /// </summary>
    public class MigrationIdsForm : Form, IMigrationIdsForm
    {
        public event EventHandler OnClose;
        public event EventHandler OnCancel;
        public event EventHandler OnConvert;
        public event EventHandler<PreviewEventArgs> OnPreview;

        public MigrationIdsFormModel Model { get; set; }

        /// <summary>
        /// Set while the controller closes the form, so that close is not passed back to it.
        /// </summary>
        private bool ClosingByController { get; set; }
        /// <summary>
        /// True from DisableFormEvents until DisplayResult; meanwhile piece changes, previews and
        /// window closing are ignored.
        /// </summary>
        private bool Converting { get; set; }
        /// <summary>
        /// Once set it stays set: Convert stays hidden and the cancel button closes the form.
        /// </summary>
        private bool ResultShown { get; set; }

        public MigrationIdsForm()
        {
            InitializeComponent();
            Model = new MigrationIdsFormModel();
            ClosingByController = false;
            Converting = false;
            ResultShown = false;
        }

        public void ShowForm()
        {
            this.Show();
        }

        public void Render()
        {
            this.Text = Model.Strings.Title;
            this.lblMessage.Text = Model.Strings.Message;
            this.colPieceId.HeaderText = Model.Strings.ColPieceId;
            this.colPieceName.HeaderText = Model.Strings.ColPieceName;
            this.colProjectName.HeaderText = Model.Strings.ColProjectName;
            this.colSheet.HeaderText = Model.Strings.ColSheet;
            this.colFirstMatchFormula.HeaderText = Model.Strings.ColFirstMatchFormula;
            this.colFirstMatchCell.HeaderText = Model.Strings.ColFirstMatchCell;
            this.colCellValue.HeaderText = Model.Strings.ColCellValue;
            this.colStatus.HeaderText = Model.Strings.ColStatus;
            this.btnConvert.Text = Model.Strings.Convert;
            this.btnCancel.Text = Model.Strings.Cancel;
            this.lblWarning.Text = Model.Strings.WarningPieceNotSelected;

            this.grid.Rows.Clear();
            foreach (MigrationIdPieceData data in Model.Data)
            {
                int index = this.grid.Rows.Add();
                DataGridViewRow row = this.grid.Rows[index];
                row.Cells[this.colPieceId.Index].Value = data.PieceId;
                var combo = (DataGridViewComboBoxCell)row.Cells[this.colPieceName.Index];
                // The first entry's DefaultValue becomes the combo's first item; with no entries
                // or a null value it is "".
                string defaultValue = data.PieceNames.Select(e => e.DefaultValue).FirstOrDefault() ?? "";
                combo.Items.Add(defaultValue);
                combo.Items.AddRange(data.PieceNames.Select(e => e.PieceName).ToArray());
                // A row without a chosen piece shows that first item.
                combo.Value = data.SelectedPiece == null ? defaultValue : data.SelectedPiece.PieceName;
                row.Cells[this.colProjectName.Index].Value = data.ProjectName;
                row.Cells[this.colSheet.Index].Value = data.SheetName;
                row.Cells[this.colFirstMatchFormula.Index].Value = data.FirstMatchFormula;
                row.Cells[this.colFirstMatchCell.Index].Value = data.FirstMatchCell;
                // A snapshot-only row offers its snapshot's preview in place of a cell value.
                row.Cells[this.colCellValue.Index] = string.IsNullOrEmpty(data.SnapId) ? new DataGridViewTextBoxCell() : (DataGridViewCell)new DataGridViewLinkCell();
                row.Cells[this.colCellValue.Index].Value = data.CellValue;
                row.Cells[this.colStatus.Index].Value = false;
                // The grid handlers reach the row's data through Tag and change it in place.
                row.Tag = data;
            }
            RenderState();
        }

        public void CloseForm()
        {
            // Set before Close so FormClosing returns at once and OnClose is not raised.
            ClosingByController = true;
            this.Close();
        }

        public void DisableFormEvents()
        {
            Converting = true;
            this.grid.ReadOnly = true;
            this.btnConvert.Enabled = false;
            this.btnCancel.Text = Model.Strings.Stop;
            // Only the model flag changes here; RenderState shows the bar.
            Model.ShowProgress = true;
            RenderState();
        }

        public void DisplayResult(bool isSuccessful)
        {
            Converting = false;
            ResultShown = true;
            this.lblResult.Text = isSuccessful ? Model.Strings.SuccessMsg : Model.Strings.WarningNotConverted;
            this.lblResult.Visible = true;
            this.btnConvert.Visible = false;
            // Re-enables the button that Stop may have disabled, now labelled Close.
            this.btnCancel.Enabled = true;
            this.btnCancel.Text = Model.Strings.Close;
        }

        public void SetProgress(int progress)
        {
            // Clamped to the bar's range, e.g. with Maximum 100, 130 gives 100 and -5 gives 0.
            this.progressBar.Value = Math.Max(0, Math.Min(progress, this.progressBar.Maximum));
        }

        public void SetStatus(string pieceId, bool success)
        {
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                // Every row with that id is marked, so one id listed for several projects gets one
                // status for all its rows.
                if ((string)row.Cells[this.colPieceId.Index].Value == pieceId)
                {
                    row.Cells[this.colStatus.Index].Value = success;
                }
            }
        }

        /// <summary>
        /// Convert is enabled once every row has its piece; until then the warning says so.
        /// </summary>
        private void RenderState()
        {
            // All is true when Data is empty, so with no rows Convert can be enabled.
            bool allSelected = Model.Data.All(e => e.SelectedPiece != null);
            Model.EnableConvertButton = allSelected && !Converting && !ResultShown;
            this.btnConvert.Visible = Model.ShowConvertButton && !ResultShown;
            this.btnConvert.Enabled = Model.EnableConvertButton;
            this.btnCancel.Visible = Model.ShowCancelButton;
            this.lblWarning.Visible = Model.ShowWarning && !allSelected;
            this.progressBar.Visible = Model.ShowProgress;
        }

        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.grid.IsCurrentCellDirty)
            {
                // Committing at once makes CellValueChanged fire as soon as a combo item is
                // picked, not only when the cell is left.
                this.grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks (row -1), other columns and changes during conversion are skipped.
            if (e.RowIndex < 0 || e.ColumnIndex != this.colPieceName.Index || Converting)
            {
                return;
            }
            var data = (MigrationIdPieceData)this.grid.Rows[e.RowIndex].Tag;
            if (data == null)
            {
                return;
            }
            string name = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string;
            // A name that matches no piece sets null, which unselects the row and can disable
            // Convert again.
            data.SelectedPiece = data.PieceNames.FirstOrDefault(p => p.PieceName == name);
            RenderState();
        }

        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != this.colCellValue.Index || Converting)
            {
                return;
            }
            var data = (MigrationIdPieceData)this.grid.Rows[e.RowIndex].Tag;
            // Only rows with a SnapId got a link cell in Render, so other clicks do nothing.
            if (data != null && !string.IsNullOrEmpty(data.SnapId))
            {
                OnPreview?.Invoke(this, new PreviewEventArgs { SheetId = data.SnapSheet, SnapId = data.SnapId });
            }
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            OnConvert?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Cancel before converting, Stop (once) while converting, Close after the result.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (ResultShown)
            {
                // After the result the button closes the form; FormClosing then raises OnClose,
                // since conversion has ended.
                this.Close();
                return;
            }
            if (Converting)
            {
                // Disabled so Stop is sent only once; DisplayResult enables it again.
                this.btnCancel.Enabled = false;
            }
            // Raised both before conversion and when stopping; the controller tells the cases
            // apart.
            OnCancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The user's close tells the controller and closes; while converting the form stays open.
        /// </summary>
        private void MigrationIdsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ClosingByController)
            {
                return;
            }
            if (Converting)
            {
                // Closing the window is refused while converting; Stop is the way out.
                e.Cancel = true;
                return;
            }
            OnClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the piece column is editable. The cell value column's cells are replaced row by row
        /// in Render with text or link cells.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.grid = new System.Windows.Forms.DataGridView();
            this.colPieceId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPieceName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colProjectName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSheet = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFirstMatchFormula = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFirstMatchCell = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCellValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.lblWarning = new System.Windows.Forms.Label();
            this.lblResult = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnConvert = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(16, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(808, 40);
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPieceId,
            this.colPieceName,
            this.colProjectName,
            this.colSheet,
            this.colFirstMatchFormula,
            this.colFirstMatchCell,
            this.colCellValue,
            this.colStatus});
            this.grid.Location = new System.Drawing.Point(16, 56);
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.Size = new System.Drawing.Size(808, 240);
            this.grid.CurrentCellDirtyStateChanged += new System.EventHandler(this.grid_CurrentCellDirtyStateChanged);
            this.grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellContentClick);
            // 
            // columns: only the piece is chosen, the rest is read
            // 
            this.colPieceId.Name = "colPieceId";
            this.colPieceId.ReadOnly = true;
            this.colPieceName.Name = "colPieceName";
            this.colProjectName.Name = "colProjectName";
            this.colProjectName.ReadOnly = true;
            this.colSheet.Name = "colSheet";
            this.colSheet.ReadOnly = true;
            this.colFirstMatchFormula.Name = "colFirstMatchFormula";
            this.colFirstMatchFormula.ReadOnly = true;
            this.colFirstMatchCell.Name = "colFirstMatchCell";
            this.colFirstMatchCell.ReadOnly = true;
            this.colCellValue.Name = "colCellValue";
            this.colCellValue.ReadOnly = true;
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            // 
            // lblWarning
            // 
            this.lblWarning.ForeColor = System.Drawing.Color.DarkRed;
            this.lblWarning.Location = new System.Drawing.Point(16, 302);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(808, 20);
            // 
            // lblResult
            // 
            this.lblResult.Location = new System.Drawing.Point(16, 302);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(808, 20);
            this.lblResult.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(16, 328);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(600, 18);
            // 
            // btnConvert
            // 
            this.btnConvert.Location = new System.Drawing.Point(624, 324);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(96, 26);
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(728, 324);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 26);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // MigrationIdsForm
            // 
            this.ClientSize = new System.Drawing.Size(840, 362);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MigrationIdsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MigrationIdsForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPieceId;
        private System.Windows.Forms.DataGridViewComboBoxColumn colPieceName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProjectName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSheet;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFirstMatchFormula;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFirstMatchCell;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCellValue;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colStatus;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.Button btnCancel;
    }
}
