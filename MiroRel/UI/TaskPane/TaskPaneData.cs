using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.TaskPane;
using ExcelDna.Integration.CustomUI;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Data object to save task pane information for a Excel workbook. 
    /// </summary>
    public class TaskPaneData
    {
        /// <summary>
        /// Custom property name that tags a workbook with its task pane id.
        /// </summary>
        public const string TaskPaneIdCustomProp = "ObmeVo_Polyworks_TaskPaneId";

        public PolyworksTaskPanelController Controller { get; set; }
        /// <summary>
        /// Gets or sets the custom task pane value.
        /// </summary>
        public CustomTaskPane Pane { get; set; }

        /// <summary>
        /// Gets or sets the Excel Workbook for the task pane.
        /// </summary>
        public Workbook Wb { get; set; }

        /// <summary>
        /// Ties one Excel workbook to its custom task pane and the panel controller shown in it.
        /// </summary>
        public TaskPaneData(CustomTaskPane pane, Workbook wb, PolyworksTaskPanelController c)
        {
            Controller = c;
            Pane = pane;
            Wb = wb;
        }

        /// <summary>
        /// Sets all the properties of this object to null and proceeds to delete the task pane.
        /// </summary>
        public void Delete()
        {
            // Only the workbook reference is cleared; Controller and Pane stay set after Delete.
            Wb = null;
            Pane.Delete();
        }
    }
}
