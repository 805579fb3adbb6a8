using PWInspector.Common.Models;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Collects the tree-view display panels found on tab pages and picks which one shows a given
    /// node, falling back to DefaultDisplay.
    /// </summary>
    class TreeViewPanelManager
    {
        public List<IViewTreeDisplay> DisplayPanels { get; set; }
        public IViewTreeDisplay DefaultDisplay { get; set; }

        public TreeViewPanelManager()
        {
            this.DisplayPanels = new List<IViewTreeDisplay>();

            this.DefaultDisplay = null;
        }

        /// <summary>
        /// Add panels to list
        /// </summary>
        /// <param name="TabControl TabPageCollection"></param>
        public void AddPanels(TabControl.TabPageCollection t)
        {
            foreach (TabPage tabPage in t)
            {
                var myPanel = FindPanel(tabPage.Controls);
                // Reference comparison keeps a panel from being added twice when AddPanels is
                // called again for the same tabs.
                if(myPanel!= null && this.DisplayPanels.Find(e => e == myPanel) == null)
                {
                    this.DisplayPanels.Add(myPanel);
                }
            }
        }

        /// <summary>
        /// Find the first panel in the collection of controls that implements the IviewTreeDisplay interface
        /// </summary>
        /// <param name="t Control collection"></param>
        /// <returns></returns>
        private IViewTreeDisplay FindPanel(Control.ControlCollection controls)
        {
            IViewTreeDisplay panelViewTreeDisplay = null;
            // Stops at the first matching direct child; nested controls are not searched, so a
            // panel inside a container is missed.
            for (int i = 0; i < controls.Count && panelViewTreeDisplay == null; i++)
            {
                var control = controls[i];
                if (control is IViewTreeDisplay)
                {
                    panelViewTreeDisplay = (IViewTreeDisplay)control;
                }
            }

            return panelViewTreeDisplay;
        }
        /// <summary>
        /// Search for the main panel that should display the selected node
        /// </summary>
        /// <param name="node TreeNodeObj"></param>
        /// <returns></returns>
        public IViewTreeDisplay FindPanelToDisplay(TreeNodeObj node)
        {
            IViewTreeDisplay panel2Display = null;
            // No break, so when several panels accept the node the last one in the list wins.
            foreach (IViewTreeDisplay panel in this.DisplayPanels)
            {
                if (panel.ShouldDisplay(node)) panel2Display = panel;
            }
            // May still return null if no panel matches and DefaultDisplay was never set.
            if (panel2Display == null) panel2Display = this.DefaultDisplay;

            return panel2Display;
        }
    }
}
