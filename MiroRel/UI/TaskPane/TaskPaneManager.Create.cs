using Microsoft.Office.Interop.Excel;
using MiroRel.Util;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Creation of a workbook's task pane.
    /// </summary>
    public partial class TaskPaneManager
    {
        /// <summary>
        /// Creates the pane of the active workbook, at the pane width kept in the preferences, and
        /// adds it to the list; hiding the pane raises Closed, and closing the workbook deletes its
        /// pane.
        /// </summary>
        private TaskPaneData Create()
        {
            Workbook wb = Excel.ActiveWorkbook;
            TaskPaneData ctp = TaskPaneFactory.Create(ControlType, Title, wb);
            ctp.Pane.Width = SessionManager.Preferences.Boundaries.TaskPanelWidth;
            ctp.Pane.VisibleStateChange += VisibleStateChange;
            wb.BeforeClose += ActiveWorkbook_BeforeClose;
            TaskPaneList.Add(ctp);
            return ctp;
        }
    }
}
