using Microsoft.Office.Interop.Excel;
using System;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Creates task panes bound to a specific workbook.
    /// </summary>
    public interface ITaskPaneFactory
    {
        /// <summary>
        /// Create a new task pane with a user control
        /// </summary>
        TaskPaneData Create( Type type, String title, Workbook wb );
    }
}
