using System.Drawing;
using System.Windows.Forms;

namespace MiroRel.UI.Controls
{
    /// <summary>
    /// A scrolling panel that keeps its scroll position when a child control takes the focus,
    /// instead of jumping to bring that control into view.
    /// </summary>
    public class PanelNoScrollOnFocus : Panel
    {
        protected override Point ScrollToControl(Control activeControl)
        {
            return this.DisplayRectangle.Location;
        }
    }
}
