/*
 * Lets the user pick from two lists of piece names and shows the progress of the replacement,
 * raising events for a controller; selections are reported as indices, with -1 meaning none. Every
 * public method runs through UseInvoke, so it may be called from a worker thread once the window
 * exists. Lists are refilled with the filling flag set, which keeps the combo boxes' own change
 * events from reaching the controller, and the refresh methods then raise one event themselves.
 * Processing mode locks the lists and swaps Close for Cancel.
 */
using MiroRel.Controller.Forms.ReplacePiece;
using MiroRel.UI.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.ReplacePiece
{
    /// <summary>
    /// Dialog choosing the piece whose references are replaced and the piece that replaces it,
    /// with the progress of the replacement. Selections are reported as list positions.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ReplacePieceForm : Form, IReplacePieceForm
    {
        private TableLayoutPanel tlMain;
        private Label lblPieceToReplace;
        private ComboBox cbPieceToReplace;
        private Label lblPieceToReport;
        private ComboBox cbPieceToReport;
        private Label lblReplacing;
        private ProgressBar pbReplacing;
        private FlowLayoutPanel flButtons;
        private Button btnReplace;
        private Button btnCancel;
        private Button btnClose;
        /// <summary>
        /// Set by SetLangModel and read by DrawWarning, so the language model must be set first for
        /// the warning to have text.
        /// </summary>
        private string WarningOutOfRangeText { get; set; }

        /// <summary>
        /// True while the code closes the form, so only a user close raises OnClose.
        /// </summary>
        private bool closingByCode;

        /// <summary>
        /// True while a list is refilled, so only a chosen piece raises the changed events.
        /// </summary>
        private bool filling;

        public event EventHandler OnReplace;
        public event EventHandler OnClose;
        public event EventHandler OnCancel;
        public event EventHandler<int> OnPieceToReplaceChanged;
        public event EventHandler<int> OnPieceToReportChanged;

        public ReplacePieceForm()
        {
            InitializeComponent();
        }

        public void SetLangModel(ReplacePieceFormLangModel langModel)
        {
            UseInvoke(() =>
            {
                Text = langModel.FormTitle;
                lblPieceToReplace.Text = langModel.LblPieceToReplace;
                lblPieceToReport.Text = langModel.LblPieceToReport;
                lblReplacing.Text = langModel.LblReplacing;
                btnReplace.Text = langModel.BtnReplace;
                btnClose.Text = langModel.BtnClose;
                btnCancel.Text = langModel.BtnCancel;
                WarningOutOfRangeText = langModel.WarningOutOfRange;
            });
        }

        public void ShowForm(List<string> piecesToReplace, List<string> piecesToReport)
        {
            UseInvoke(() =>
            {
                FillCombo(cbPieceToReplace, piecesToReplace);
                FillCombo(cbPieceToReport, piecesToReport);
                // Starts in idle mode: lists enabled, Cancel hidden, and Replace enabled only if
                // both lists have a choice, which after the refill they do not.
                RenderControlsInProcessingMode_(false);
                NativeWindow owner = new NativeWindow();
                // Excel's main window, wrapped as the owner, keeps this modeless form above Excel.
                owner.AssignHandle(ExcelDna.Integration.ExcelDnaUtil.WindowHandle);
                Show(owner);
            });
        }

        public void CloseForm()
        {
            UseInvoke(() =>
            {
                closingByCode = true;
                Close();
            });
        }

        public void RenderProgress(int i)
        {
            // Clamped to 0..100, the bar's default range, so 150 shows as 100 and -5 as 0.
            UseInvoke(() => { pbReplacing.Value = Math.Max(0, Math.Min(100, i)); });
        }

        /// <summary>
        /// Refills the list with nothing chosen and reports that.
        /// </summary>
        public void RefreshPiecesToReplace(List<string> piecesToReplace)
        {
            UseInvoke(() =>
            {
                FillCombo(cbPieceToReplace, piecesToReplace);
                OnPieceToReplaceChanged?.Invoke(this, cbPieceToReplace.SelectedIndex);
                EnableReplace();
            });
        }

        /// <summary>
        /// Refills the list, keeping the chosen name when it is still there, and reports the new
        /// position.
        /// </summary>
        public void RefreshPiecesToReport(List<string> piecesToReport)
        {
            UseInvoke(() =>
            {
                string chosen = cbPieceToReport.SelectedItem as string;
                FillCombo(cbPieceToReport, piecesToReport);
                filling = true;
                // IndexOf gives -1 when the chosen name is gone, leaving nothing chosen; with "B"
                // chosen and a new list of "A", "B" it stays chosen at 1, and with a duplicate
                // name the first match wins.
                cbPieceToReport.SelectedIndex = chosen == null ? -1 : piecesToReport.IndexOf(chosen);
                filling = false;
                // Raised once here because filling kept the combo box's own change event silent.
                OnPieceToReportChanged?.Invoke(this, cbPieceToReport.SelectedIndex);
                EnableReplace();
            });
        }

        public void RenderControlsInProcessingMode(bool isProcessing)
        {
            UseInvoke(() => RenderControlsInProcessingMode_(isProcessing));
        }

        public void RenderControlsInDoneMode()
        {
            UseInvoke(() =>
            {
                pbReplacing.Value = 100;
                btnCancel.Visible = false;
                btnClose.Visible = true;
            });
        }

        public void DrawWarning()
        {
            UseInvoke(() =>
            {
                var warning = new ImageLabel { Text = WarningOutOfRangeText, Margin = new Padding(3, 7, 3, 0) };
                // Row 6 of the table is left empty by the layout for this warning.
                tlMain.Controls.Add(warning, 0, 6);
            });
        }

        private void RenderControlsInProcessingMode_(bool isProcessing)
        {
            cbPieceToReplace.Enabled = !isProcessing;
            cbPieceToReport.Enabled = !isProcessing;
            lblReplacing.Visible = isProcessing;
            // After a run the bar stays visible as long as it holds progress, so the last value
            // remains shown once idle.
            pbReplacing.Visible = isProcessing || pbReplacing.Value > 0;
            btnCancel.Visible = isProcessing;
            btnClose.Visible = !isProcessing;
            if (isProcessing)
            {
                pbReplacing.Value = 0;
                btnReplace.Enabled = false;
            }
            else
            {
                EnableReplace();
            }
        }

        private void EnableReplace()
        {
            btnReplace.Enabled = cbPieceToReplace.SelectedIndex >= 0 && cbPieceToReport.SelectedIndex >= 0;
        }

        private void FillCombo(ComboBox comboBox, List<string> names)
        {
            // Clearing the items and resetting the index both change the selection, so filling
            // keeps the handlers from reporting those changes; BeginUpdate holds off repainting
            // until all names are added.
            filling = true;
            comboBox.BeginUpdate();
            comboBox.Items.Clear();
            foreach (string name in names)
            {
                comboBox.Items.Add(name);
            }
            comboBox.SelectedIndex = -1;
            comboBox.EndUpdate();
            filling = false;
        }

        private void UseInvoke(Action action)
        {
            // Invoke needs a window handle, so before the handle exists the action runs on the
            // calling thread; afterwards, calls from other threads run synchronously on the UI
            // thread.
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        private void CbPieceToReplace_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (filling) return;
            OnPieceToReplaceChanged?.Invoke(this, cbPieceToReplace.SelectedIndex);
            EnableReplace();
        }

        private void CbPieceToReport_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (filling) return;
            OnPieceToReportChanged?.Invoke(this, cbPieceToReport.SelectedIndex);
            EnableReplace();
        }

        private void ReplacePieceForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The Close button and the title-bar close both arrive here without the flag and are
            // reported; FormClosed cannot be cancelled, so the form is gone either way.
            if (!closingByCode)
            {
                OnClose?.Invoke(this, e);
            }
        }

        private void InitializeComponent()
        {
            tlMain = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 8, Padding = new Padding(10) };
            lblPieceToReplace = new Label { Name = "lblPieceToReplace", AutoSize = true };
            cbPieceToReplace = new ComboBox { Name = "cbPieceToReplace", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            lblPieceToReport = new Label { Name = "lblPieceToReport", AutoSize = true, Margin = new Padding(3, 10, 3, 0) };
            cbPieceToReport = new ComboBox { Name = "cbPieceToReport", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            lblReplacing = new Label { Name = "lblReplacing", AutoSize = true, Margin = new Padding(3, 10, 3, 0) };
            pbReplacing = new ProgressBar { Name = "pbReplacing", Dock = DockStyle.Fill, Height = 16 };
            flButtons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            btnClose = new Button { Name = "btnClose", Size = new Size(80, 23) };
            btnCancel = new Button { Name = "btnCancel", Size = new Size(80, 23) };
            btnReplace = new Button { Name = "btnReplace", Size = new Size(80, 23), Enabled = false };

            cbPieceToReplace.SelectedIndexChanged += CbPieceToReplace_SelectedIndexChanged;
            cbPieceToReport.SelectedIndexChanged += CbPieceToReport_SelectedIndexChanged;
            btnReplace.Click += (s, e) => OnReplace?.Invoke(this, e);
            btnCancel.Click += (s, e) => OnCancel?.Invoke(this, e);
            btnClose.Click += (s, e) => Close();
            FormClosed += ReplacePieceForm_FormClosed;

            flButtons.Controls.AddRange(new Control[] { btnClose, btnCancel, btnReplace });
            tlMain.Controls.Add(lblPieceToReplace, 0, 0);
            tlMain.Controls.Add(cbPieceToReplace, 0, 1);
            tlMain.Controls.Add(lblPieceToReport, 0, 2);
            tlMain.Controls.Add(cbPieceToReport, 0, 3);
            tlMain.Controls.Add(lblReplacing, 0, 4);
            tlMain.Controls.Add(pbReplacing, 0, 5);
            tlMain.Controls.Add(flButtons, 0, 7);
            Controls.Add(tlMain);

            ClientSize = new Size(340, 250);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
