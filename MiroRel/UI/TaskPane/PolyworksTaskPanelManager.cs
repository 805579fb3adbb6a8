/*
 * Fits the shared task pane manager to the PolyworksTaskPanel control by giving the base that
 * control type, then exposes the pane's controller and content control under their specific types.
 */
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Util;
using MiroRel.Controller.TaskPane;
using MiroRel.UI.TaskPane;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// TaskPane manager for polyworks.
    /// </summary>
    public class PolyworksTaskPanelManager : TaskPaneManager
    {

        public PolyworksTaskPanelManager(Application app, string title, IExcelSaveUtil saveutil, ITaskPaneFactory factory)
            : base(app, typeof(PolyworksTaskPanel), title, saveutil, factory) { }


        public PolyworksTaskPanelController PaneController
        {
            get
            {
                return this.TaskPaneData.Controller;
            }
        }

        public PolyworksTaskPanel Panel
        {
            get
            {
                // The cast expects the content control to be the PolyworksTaskPanel type given to
                // the base constructor; any other control type throws InvalidCastException.
                return (PolyworksTaskPanel)this.TaskPane.ContentControl;
            }
        }

    }
}
