/*
 * Lists each entry of Model.ChoicesData.Items as one checkbox in the same order, so list index i
 * stands for Items[i]. SetLangModel stores the texts and fills the list, so it must run before the
 * list has any items. Each check change schedules RenderWarning with BeginInvoke, because
 * ItemCheck fires before the new checked state is applied. Confirm copies the checks into the
 * model and raises OnClickConfirm; cancel only raises its event.
 */
using MiroRel.Controller.Forms;
using MiroRel.Logic.UI.Forms;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.AddPieces
{
    /// <summary>
    /// Sheet picker: one checkbox per sheet of the workbook model's choices. The choices change
    /// only on confirm, so a cancelled picker leaves them as they were.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MultiPieceReportWorkbookSourceForm : Form, IMultiPieceReportWorkbookSourceForm
    {
        private ReportMultiPiecesWorkbookData Model { get; set; }
        private CheckedListBox clbSheets;
        private Label lblWarning;
        private Button btnConfirm;
        private Button btnCancel;
        private string DescriptionNoDataText { get; set; }
        private string DescriptionNoPiecesText { get; set; }
        private string SelectedHiddenSheetText { get; set; }

        public event EventHandler OnClickConfirm;
        public event EventHandler OnClickCancel;
        public event EventHandler OnFormClosedEvent;

        public MultiPieceReportWorkbookSourceForm(ReportMultiPiecesWorkbookData model)
        {
            Model = model;
            InitializeComponent();
        }

        public void SetLangModel(MultiPieceWorkbookSourceLangModel model)
        {
            Text = model.FormTitle;
            btnConfirm.Text = model.BtnConfirm;
            btnCancel.Text = model.BtnCancel;
            DescriptionNoDataText = model.DescriptionNoData;
            DescriptionNoPiecesText = model.DescriptionNoPieces;
            SelectedHiddenSheetText = model.SelectedHiddenSheet;
            lblWarning.Text = SelectedHiddenSheetText;
            RenderSheets();
        }

        public void Show(IExcelNativeWindow parentForm)
        {
            // StartPosition is Manual, so the caller places the picker; the parent's NativeWindow
            // becomes its owner.
            Show((IWin32Window)parentForm.NativeWindow);
        }

        /// <summary>
        /// "Sheet1 (A, B)"; an empty sheet and a sheet without pieces say so in the parentheses.
        /// </summary>
        private string SheetText(PiecesPerSheet sheetData)
        {
            // An empty sheet wins over one without pieces; otherwise the base names are joined.
            string pieces = sheetData.IsEmptySheet ? DescriptionNoDataText
                : sheetData.Pieces.Count == 0 ? DescriptionNoPiecesText
                : string.Join(", ", sheetData.Pieces.Select(e => e.BaseName));
            return $"{sheetData.Sheet.Name} ({pieces})";
        }

        private void RenderSheets()
        {
            clbSheets.Items.Clear();
            foreach (PiecesPerSheet sheetData in Model.ChoicesData.Items)
            {
                clbSheets.Items.Add(SheetText(sheetData), sheetData.Selected);
            }
            RenderWarning();
        }

        private void RenderWarning()
        {
            // The hidden-sheet note shows when any checked item's sheet is not visible.
            lblWarning.Visible = Enumerable.Range(0, clbSheets.Items.Count)
                .Any(i => clbSheets.GetItemChecked(i) && !Model.ChoicesData.Items[i].Sheet.IsVisible());
            // With nothing checked confirm stays disabled, so a choice confirmed here always has
            // at least one sheet.
            btnConfirm.Enabled = clbSheets.CheckedIndices.Count > 0;
        }

        private void BtnConfirm_Click(object sender, EventArgs e)
        {
            // RenderSheets builds the list from Items, so both have the same length and item i
            // writes Items[i].
            for (int i = 0; i < clbSheets.Items.Count; i++)
            {
                Model.ChoicesData.Items[i].Selected = clbSheets.GetItemChecked(i);
            }
            OnClickConfirm?.Invoke(this, e);
        }

        private void InitializeComponent()
        {
            clbSheets = new CheckedListBox { Name = "clbSheets", CheckOnClick = true, Location = new Point(10, 10), Size = new Size(300, 150) };
            lblWarning = new Label { Name = "lblWarning", AutoSize = true, Location = new Point(10, 166), Visible = false };
            btnConfirm = new Button { Name = "btnConfirm", Location = new Point(144, 190), Size = new Size(80, 23) };
            btnCancel = new Button { Name = "btnCancel", Location = new Point(230, 190), Size = new Size(80, 23) };
            // The list is filled before the form has a handle; RenderSheets then renders the warning itself.
            clbSheets.ItemCheck += (s, e) => { if (IsHandleCreated) BeginInvoke(new Action(RenderWarning)); };
            btnConfirm.Click += BtnConfirm_Click;
            btnCancel.Click += (s, e) => OnClickCancel?.Invoke(this, e);
            FormClosed += (s, e) => OnFormClosedEvent?.Invoke(this, e);
            Controls.AddRange(new Control[] { clbSheets, lblWarning, btnConfirm, btnCancel });

            ClientSize = new Size(320, 224);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
        }
    }
}
