using PWInspector.Common.Models;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// A task-pane panel that shows the tree node it accepts.
    /// </summary>
    public interface IViewTreeDisplay
    {
        UserControl GetUserControl();

        Task LoadDisplayAsync(TreeNodeObj obj, Context ctx);

        bool ShouldDisplay(TreeNodeObj obj);
    }
}
