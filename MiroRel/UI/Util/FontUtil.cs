/*
 * Keeps a current font size for a tree of controls, stepping by 2 between 9 and 13, applies
 * Microsoft Sans Serif at that size to every nested control, and stores the size in the session
 * preferences.
 */
using MiroRel.Util;
using System.Drawing;
using System.Windows.Forms;

namespace MiroRel.UI.Util
{
    public class FontUtil
    {
        public int FontSize { get; set; }

        public const int MaxFontSize = 13;
        public const int MinFontSize = 9;

        public const string FontFamily = "Microsoft Sans Serif";

        public FontUtil()
        {
            FontSize = MinFontSize;
        }

        public void IncreaseFontSize(Control.ControlCollection ctrls)
        {
            // From the starting 9 the steps go 11 then 13; at 13 or above the call does nothing.
            if(FontSize >= MaxFontSize) { return; }
            FontSize += 2;
            ApplyFontChange(ctrls);
        }

        public void DecreaseFontSize(Control.ControlCollection ctrls)
        {
            if (FontSize <= MinFontSize) { return; }
            FontSize -= 2;
            ApplyFontChange(ctrls);
        }

        public void ApplyFontSizeLabel(Control ctrl, int fontSize)
        {
            // Unlike ApplyFontSize, this sets one control and does not store the size in the
            // preferences; neither setter clamps to the min/max range.
            FontSize = fontSize;
            ctrl.Font = new Font(FontUtil.FontFamily, fontSize);
        }

        public void ApplyFontSize(Control.ControlCollection ctrls, int fontSize)
        {
            FontSize = fontSize;
            ApplyFontChange(ctrls);
        }

        private void ApplyFontChange(Control.ControlCollection ctrls)
        {
            foreach (Control c in ctrls)
            {
                if (c.Controls != null)
                    ApplyFontChange(c.Controls);

                c.Font = new Font(FontFamily, FontSize);
            }
            SessionManager.Preferences.FontSize = FontSize;
        }
    }
}
