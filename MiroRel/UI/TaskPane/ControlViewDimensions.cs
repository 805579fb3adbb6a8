/*
 * Detail panel for control-view nodes; everything it shows comes from its DimensionsGrid, which
 * reads through a DimensionsGridCVLogic.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using MiroRel.Logic.UI.Controls;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.UI.Controls;
using PWInspector.Common.Models;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Task-pane panel that shows the dimensions of the control view selected in the tree, in a
    /// dimensions grid reading that control view.
    /// </summary>
    public class ControlViewDimensions : UserControl, IViewTreeDisplay
    {
        private DimensionsGrid dimensionsGrid;

        public ControlViewDimensions()
        {
            this.Dock = DockStyle.Fill;
            this.dimensionsGrid = new DimensionsGrid
            {
                Logic = new DimensionsGridCVLogic(),
                Dock = DockStyle.Fill
            };
            this.Controls.Add(this.dimensionsGrid);
        }

        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            // The grid holds all of this panel's texts.
            this.dimensionsGrid.SetLangModel(langModel);
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        public async Task LoadDisplayAsync(TreeNodeObj obj, Context ctx)
        {
            // The grid loads the node with the tree's context; the panel only waits for it.
            await this.dimensionsGrid.LoadDisplayAsync(obj, ctx);
        }

        public bool ShouldDisplay(TreeNodeObj obj)
        {
            // Accepts control-view nodes only, leaving other node types to other panels.
            return obj.Type == TreeNodeObj.TreeNodeType.ControlView;
        }
    }
}
