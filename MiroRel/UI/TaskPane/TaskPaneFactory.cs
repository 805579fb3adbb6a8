/*
 * Creates an Excel-DNA custom task pane for a workbook and attaches a
 * PolyworksTaskPanelController. That controller is built from the pane's content control, the
 * ribbon held by the factory, and new view and controller factories.
 */
namespace MiroRel.UI.TaskPane
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using ExcelDna.Integration.CustomUI;
    using Microsoft.Office.Interop.Excel;
    using MiroRel.Controller.Factory;
    using MiroRel.Controller.Forms;
    using MiroRel.Controller.Ribbon;
    using MiroRel.Controller.TaskPane;
    using MiroRel.Controller;
    using MiroRel.UI.Forms;
    using MiroRel.UI.Ribbon;
    using MiroRel.Ribbon.Polyworks;

    [ExcludeFromCodeCoverage]
    public class TaskPaneFactory : ITaskPaneFactory
    {
        private IPolyworksRibbon Ribbon { get; set; }

        public TaskPaneFactory(IPolyworksRibbon ribbon)
        {
            this.Ribbon = ribbon;
        }

        public TaskPaneData Create(Type type, string title, Workbook wb)
        {
            var aTaskPane = CustomTaskPaneFactory.CreateCustomTaskPane(type, title);
            // If the content control does not implement IPolyworksTaskPanel, the as cast yields
            // null and the controller receives null as its panel.
            var polyworksTaskPanelController = new PolyworksTaskPanelController(aTaskPane.ContentControl as IPolyworksTaskPanel, this.Ribbon, new ViewFactory(), new ControllersFactory());

            return new TaskPaneData(aTaskPane, wb, polyworksTaskPanelController);
        }
    }
}
