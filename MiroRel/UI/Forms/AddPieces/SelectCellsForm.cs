/*
 * Non-modal picker window that mirrors the sheet selection in a text box and reports typing, OK,
 * Cancel and closing to a controller through events. The controller calls SetLangModel to fill the
 * texts and warnings, Init or RenderInfo to show the current selection, and ValidateInfo to check
 * what was typed. Because Render swaps the text without firing OnTyping, only the user's own edits
 * reach the controller. In range mode one or two addresses joined by a colon pass; in single-cell
 * mode only one address does.
 */
using MiroRel.Controller.Forms;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.AddPieces
{
    /// <summary>
    /// Small dialog showing the cells selected on the sheet; typing an address selects it. In
    /// single-cell mode it asks for the first cell of one piece.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SelectCellsForm : Form, ISelectCellsForm
    {
        /// <summary>
        /// One address with optional dollar signs: one to three letters, then one to seven digits,
        /// e.g. "A1", "$B$12" or "xfd100".
        /// </summary>
        private static readonly Regex CellPattern = new Regex(@"^\$?[A-Za-z]{1,3}\$?[0-9]{1,7}$");

        /// <summary>
        /// Chooses the title, the label, the warning text and whether a second address after a
        /// colon is allowed.
        /// </summary>
        private readonly bool multipleCells;
        private readonly string pieceToReport;
        private Label lblSelect;
        private TextBox txtCells;
        private Label lblWarning;
        private Button btnOk;
        private Button btnCancel;
        /// <summary>
        /// Filled by SetLangModel and shown by ValidateInfo, so SetLangModel has to run before
        /// validating.
        /// </summary>
        private string warningValidRange;
        private string warningValidCells;

        public event EventHandler OnOk;
        public event EventHandler OnCancel;
        public event EventHandler OnTyping;
        public event EventHandler OnFormClosedEvent;

        public bool IsMaxRangeSelected { get; set; }

        public SelectCellsForm(bool multipleCells, string pieceToReport)
        {
            this.multipleCells = multipleCells;
            this.pieceToReport = pieceToReport;
            InitializeComponent();
        }

        public void SetLangModel(SelectCellsLangModel model)
        {
            Text = multipleCells ? model.FormTitleSelectCells : model.FormTitleSelectCell;
            lblSelect.Text = multipleCells ? model.LblSelectSourceCells : $"{model.LblSelectCellFor} {pieceToReport}";
            btnOk.Text = model.BtnOK;
            btnCancel.Text = model.BtnCancel;
            warningValidRange = model.WarningValidRange;
            warningValidCells = model.WarningValidCells;
        }

        public void Init(string selectedCells)
        {
            Render(selectedCells);
        }

        /// <summary>
        /// Shows the sheet's selection without raising OnTyping.
        /// </summary>
        public void Render(string selectedCells)
        {
            txtCells.TextChanged -= TxtCells_TextChanged;
            txtCells.Text = selectedCells;
            txtCells.TextChanged += TxtCells_TextChanged;
            // Hides any warning left from an earlier validation, since the new text comes from the
            // sheet.
            lblWarning.Visible = false;
        }

        public void RenderInfo(string selectedCells)
        {
            Render(selectedCells);
        }

        /// <summary>
        /// A cell address, or in range mode also a range of two cells; otherwise the warning shows.
        /// </summary>
        public bool ValidateInfo(string selectedCells)
        {
            // Null becomes empty and surrounding spaces are dropped; "A1:B2" gives two parts,
            // while empty input gives one empty part that fails the pattern.
            string[] parts = (selectedCells ?? "").Trim().Split(':');
            // "A1:B2:C3" has three parts and fails in both modes; "A1:B2" fails in single-cell
            // mode.
            bool valid = parts.Length <= (multipleCells ? 2 : 1);
            foreach (string part in parts)
            {
                // Every part must be a full address, so a whole column such as "A:B" fails.
                valid = valid && CellPattern.IsMatch(part);
            }

            lblWarning.Text = multipleCells ? warningValidRange : warningValidCells;
            lblWarning.Visible = !valid;
            return valid;
        }

        public string GetInputText()
        {
            return txtCells.Text;
        }

        public void Show(IExcelNativeWindow parentForm)
        {
            // The parent's window becomes the owner, which keeps this top-most window tied to it.
            Show((IWin32Window)parentForm.NativeWindow);
        }

        private void TxtCells_TextChanged(object sender, EventArgs e)
        {
            OnTyping?.Invoke(sender, e);
        }

        private void InitializeComponent()
        {
            lblSelect = new Label { AutoSize = true, Location = new Point(10, 10) };
            txtCells = new TextBox { Location = new Point(10, 32), Width = 260 };
            lblWarning = new Label { AutoSize = true, Location = new Point(10, 58), ForeColor = Color.DarkRed, Visible = false };
            btnOk = new Button { Location = new Point(114, 82), Size = new Size(75, 23) };
            btnCancel = new Button { Location = new Point(195, 82), Size = new Size(75, 23) };
            txtCells.TextChanged += TxtCells_TextChanged;
            btnOk.Click += (s, e) => OnOk?.Invoke(this, e);
            btnCancel.Click += (s, e) => OnCancel?.Invoke(this, e);
            FormClosed += (s, e) => OnFormClosedEvent?.Invoke(this, e);

            Controls.AddRange(new Control[] { lblSelect, txtCells, lblWarning, btnOk, btnCancel });
            AcceptButton = btnOk;
            ClientSize = new Size(282, 115);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
        }
    }
}
