/*
 * Modal dialog that lists connection sources: the caller fills it with SetDataSources and
 * SetLangModel, calls ShowForm and, on OK, reads SelSource. OK, Cancel, Enter, Escape and a
 * double-click on an item all close it by setting DialogResult.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.TaskPane;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.UI.Util;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Lets the user choose which running instance the workbook connects to.
    /// </summary>
    public class ConnectForm : Form, IConnectForm
    {
        private Label lblMessage;
        private ListBox lstSources;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// The source selected in the list: the first one until the user picks another, so a
        /// single source counts as chosen without the form being shown.
        /// </summary>
        public ConnectSource SelSource
        {
            // The as cast gives null when nothing is selected, as with an empty list.
            get { return this.lstSources.SelectedItem as ConnectSource; }
        }

        public ConnectForm()
        {
            this.lblMessage = new Label { Dock = DockStyle.Top, Height = 30 };
            // Each source is shown by its InstanceName property.
            this.lstSources = new ListBox { Dock = DockStyle.Fill, Name = "lstSources", DisplayMember = "InstanceName" };
            // A button with a DialogResult closes the modal dialog with that result when clicked.
            this.btnOk = new Button { DialogResult = DialogResult.OK, Name = "btnOk" };
            this.btnCancel = new Button { DialogResult = DialogResult.Cancel, Name = "btnCancel" };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(this.btnCancel);
            buttons.Controls.Add(this.btnOk);
            this.Controls.Add(this.lstSources);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(buttons);
            // Enter presses OK and Escape presses Cancel.
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            // Setting DialogResult closes the modal dialog as OK; a double-click with nothing
            // selected does nothing.
            this.lstSources.DoubleClick += (s, e) => { if (this.lstSources.SelectedItem != null) { this.DialogResult = DialogResult.OK; } };
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new System.Drawing.Size(380, 220);
        }

        public DialogResponse ShowForm()
        {
            // ShowDialog blocks until the dialog closes; DialogUtil.Convert maps its result to the
            // controller's DialogResponse.
            return DialogUtil.Convert(this.ShowDialog());
        }

        /// <summary>
        /// Lists the sources with the first one selected.
        /// </summary>
        public void SetDataSources(List<ConnectSource> sources)
        {
            // Clearing first lets the list be refilled without duplicates.
            this.lstSources.Items.Clear();
            foreach (var source in sources)
            {
                this.lstSources.Items.Add(source);
            }
            // With no sources, SelectedIndex stays -1 and SelSource is null.
            if (this.lstSources.Items.Count > 0)
            {
                this.lstSources.SelectedIndex = 0;
            }
        }

        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            this.Text = langModel.ConnectFormTitle;
            this.lblMessage.Text = langModel.ConnectFormMessage;
            this.btnOk.Text = langModel.OkButton;
            this.btnCancel.Text = langModel.CancelButton;
        }
    }
}
