/*
 * Modal options dialog that holds both settings in its controls. The controller loads them through
 * OnLoadCheckedState and OnLoadResetWarningsState, reads them back through AutomaticUpdate and
 * ResetWarnings, and on OnContinue saves and calls CloseForm. Cancel and Escape close without
 * raising OnContinue. SetLangModel must run before the parameterless ShowWarningMessage, which
 * reads its texts.
 */
using MiroRel.Controller.Forms;
using MiroRel.Logic.IO;
using System;
using System.Windows.Forms;

namespace MiroRel.UI.Forms
{
    /// <summary>
    /// Options dialog: whether formulas are updated on connect (yes, no, ask) and whether the
    /// warnings are shown again. OK raises OnContinue; the controller saves and closes.
    /// </summary>
    public class OptionsForm : Form, IOptionsForm
    {
        public event EventHandler OnContinue;

        private Label lblUpdateFormulas;
        private ComboBox cboUpdateFormulas;
        private Label lblHint;
        private CheckBox chkResetWarnings;
        private Label lblWarningMessages;
        private Button btnOK;
        private Button btnCancel;

        private OptionsFormLangModel LangModel { get; set; }

        public OptionsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The combo's items follow the enum's values: False, True, Confirm.
        /// </summary>
        public UpdateOnConnectOption AutomaticUpdate
        {
            // The selected index is cast as it is; with nothing selected it is -1.
            get { return (UpdateOnConnectOption)this.cboUpdateFormulas.SelectedIndex; }
            // A value outside 0 to 2 makes the combo throw ArgumentOutOfRangeException.
            set { this.cboUpdateFormulas.SelectedIndex = (int)value; }
        }

        /// <summary>
        /// Ticked means the warnings are shown (True), unticked that they are not (False).
        /// </summary>
        public ConfirmType ResetWarnings
        {
            // Any ConfirmType other than True is shown unticked and read back as False.
            get { return this.chkResetWarnings.Checked ? ConfirmType.True : ConfirmType.False; }
            set { this.chkResetWarnings.Checked = value == ConfirmType.True; }
        }

        public void ShowForm()
        {
            // Blocks until the dialog closes.
            this.ShowDialog();
        }

        public void CloseForm()
        {
            this.Close();
        }

        public void OnLoadCheckedState(UpdateOnConnectOption state)
        {
            this.AutomaticUpdate = state;
        }

        public void OnLoadResetWarningsState(ConfirmType state)
        {
            this.ResetWarnings = state;
        }

        public void ShowWarningMessage(string text, string caption)
        {
            MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void ShowWarningMessage()
        {
            ShowWarningMessage(LangModel.WarningMsgText, LangModel.WarningMsgTitle);
        }

        /// <summary>
        /// The combo keeps its selection while its item texts are set.
        /// </summary>
        public void SetLangModel(OptionsFormLangModel langModel)
        {
            this.LangModel = langModel;

            // Items.Clear drops the selection, so the index is kept and set again after the new
            // texts are added; a -1 stays -1.
            int selected = this.cboUpdateFormulas.SelectedIndex;
            this.Text = langModel.FormTitle;
            this.lblUpdateFormulas.Text = langModel.LblUpdateFormulas;
            this.lblHint.Text = langModel.LblHint;
            this.cboUpdateFormulas.Items.Clear();
            // This order must match the enum, No, Yes, Confirm for False, True, Confirm, since the
            // index is the value.
            this.cboUpdateFormulas.Items.AddRange(new object[] { langModel.CboConfirm_No, langModel.CboConfirm_Yes, langModel.CboConfirm_Confirm });
            this.cboUpdateFormulas.SelectedIndex = selected;
            this.chkResetWarnings.Text = langModel.LblResetWarnings;
            // Each warning message gets its own line.
            this.lblWarningMessages.Text = string.Join(Environment.NewLine, langModel.WarningMessages);
            this.btnOK.Text = langModel.BtnOK;
            this.btnCancel.Text = langModel.BtnCancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            OnContinue?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The combo starts with the three enum values, so indexes 0 to 2 can be set before
        /// SetLangModel replaces them with texts.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUpdateFormulas = new Label();
            this.cboUpdateFormulas = new ComboBox();
            this.lblHint = new Label();
            this.chkResetWarnings = new CheckBox();
            this.lblWarningMessages = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblUpdateFormulas.SetBounds(12, 15, 220, 20);
            this.cboUpdateFormulas.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboUpdateFormulas.Items.AddRange(new object[] { UpdateOnConnectOption.False, UpdateOnConnectOption.True, UpdateOnConnectOption.Confirm });
            this.cboUpdateFormulas.SetBounds(240, 12, 150, 21);
            this.lblHint.SetBounds(12, 42, 378, 34);
            this.chkResetWarnings.SetBounds(12, 84, 378, 20);
            this.lblWarningMessages.SetBounds(30, 108, 360, 40);

            this.btnOK.SetBounds(234, 160, 75, 25);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.SetBounds(315, 160, 75, 25);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(402, 197);
            this.Controls.Add(this.lblUpdateFormulas);
            this.Controls.Add(this.cboUpdateFormulas);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.chkResetWarnings);
            this.Controls.Add(this.lblWarningMessages);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
