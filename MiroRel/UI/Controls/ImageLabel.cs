/*
 * Lays out a 16-pixel system warning icon and a label side by side in a panel that sizes itself to
 * them, and routes the control's Text to that label.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MiroRel.UI.Controls
{
    /// <summary>
    /// A warning text with the warning icon before it.
    /// </summary>
    public class ImageLabel : FlowLayoutPanel
    {
        private readonly PictureBox icon;
        private readonly Label label;

        public ImageLabel()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Without wrapping, a long text widens the panel instead of moving the label under the
            // icon.
            WrapContents = false;
            icon = new PictureBox
            {
                Image = SystemIcons.Warning.ToBitmap(),
                SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(16, 16),
                Margin = new Padding(0, 0, 3, 0)
            };
            label = new Label { AutoSize = true, Margin = new Padding(0) };
            Controls.Add(icon);
            Controls.Add(label);
        }

        public override string Text
        {
            get { return label.Text; }
            set { label.Text = value; }
        }
    }
}
