/*
 * Builds a WinForms dialog in code for each call, shows it modally and turns the clicked button
 * into a DialogResponse through DialogUtil. Both public methods go through ShowDialog.
 * GetConfirmResponse folds the answer and the check box state into one bool, while GetResponse
 * returns the raw answer. The form is disposed as ShowDialog returns, after its check box has been
 * read.
 */
using MiroRel.Controller.Forms;
using MiroRel.UI.Util;
using System.Drawing;
using System.Windows.Forms;

namespace MiroRel.UI.Forms
{
    /// <summary>
    /// Shows a confirmation dialog built from its model: the caption, the text (Title), an optional
    /// warning icon and "don't show again" check box, and the model's buttons with their texts.
    /// </summary>
    public class ConfirmDialogManager : IConfirmDialog
    {
        /// <summary>
        /// Confirmed means OK or Yes was chosen and, when the check box is shown, it was ticked.
        /// </summary>
        public bool GetConfirmResponse(ConfirmDialogModel model)
        {
            bool isChecked;
            DialogResponse response = ShowDialog(model, out isChecked);

            // E.g. YES with ShowCheck true and the box left empty gives false; with ShowCheck
            // false the box is ignored and YES alone gives true.
            return (response == DialogResponse.OK || response == DialogResponse.YES) && (!model.ShowCheck || isChecked);
        }

        public DialogResponse GetResponse(ConfirmDialogModel model)
        {
            bool isChecked;
            return ShowDialog(model, out isChecked);
        }

        /// <summary>
        /// Closing the window without a button answers Cancel.
        /// </summary>
        private DialogResponse ShowDialog(ConfirmDialogModel model, out bool isChecked)
        {
            using (Form form = new Form())
            {
                form.Text = model.Caption;
                form.TopMost = model.TopMost;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new Size(400, 150);

                Label lblTitle = new Label();
                lblTitle.Text = model.Title;
                // With the icon the text starts at 60, clearing the 32-pixel icon at 12. The width
                // shrinks so the right edge stays at 388 either way (60 + 328 = 12 + 376).
                lblTitle.SetBounds(model.ShowIcon ? 60 : 12, 12, model.ShowIcon ? 328 : 376, 70);
                form.Controls.Add(lblTitle);

                if (model.ShowIcon)
                {
                    PictureBox pbIcon = new PictureBox();
                    pbIcon.Image = SystemIcons.Warning.ToBitmap();
                    pbIcon.SetBounds(12, 12, 32, 32);
                    form.Controls.Add(pbIcon);
                }

                CheckBox chkDontShow = new CheckBox();
                chkDontShow.Text = model.CheckTitle;
                // The check box is always created and read; when it is hidden it stays unticked,
                // so isChecked is false.
                chkDontShow.Visible = model.ShowCheck;
                chkDontShow.SetBounds(12, 88, 376, 20);
                form.Controls.Add(chkDontShow);

                FlowLayoutPanel buttons = new FlowLayoutPanel();
                // Right-to-left flow puts the first added button rightmost: Cancel, then No, then
                // Yes or OK to their left.
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.SetBounds(0, 112, 400, 36);
                form.Controls.Add(buttons);

                // yesNo holds for YesNo and YesNoCancel. cancel holds for every value except OK
                // and YesNo, e.g. YesNoCancel.
                bool yesNo = model.Buttons == PolyMessageBoxButtons.YesNo || model.Buttons == PolyMessageBoxButtons.YesNoCancel;
                bool cancel = model.Buttons != PolyMessageBoxButtons.OK && model.Buttons != PolyMessageBoxButtons.YesNo;

                if (cancel)
                {
                    // As CancelButton it answers Escape, giving Cancel.
                    form.CancelButton = AddButton(buttons, model.CancelBtnText, DialogResult.Cancel);
                }
                if (yesNo)
                {
                    AddButton(buttons, model.NoBtnText, DialogResult.No);
                    // Enter clicks Yes.
                    form.AcceptButton = AddButton(buttons, model.YesBtnText, DialogResult.Yes);
                }
                else
                {
                    form.AcceptButton = AddButton(buttons, model.OkBtnText, DialogResult.OK);
                }

                // Each button's DialogResult ends the modal loop and is returned here.
                DialogResult result = form.ShowDialog();
                // Read before the using block disposes the form.
                isChecked = chkDontShow.Checked;

                return DialogUtil.Convert(result);
            }
        }

        private Button AddButton(FlowLayoutPanel buttons, string text, DialogResult result)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            buttons.Controls.Add(button);

            return button;
        }
    }
}
