using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Util;
using ExcelDna.Integration.CustomUI;
using MiroRel.Logic.IO;
using MiroRel.Util;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Manages the custom task pane for the specified Excel control.
    /// </summary>
    public partial class TaskPaneManager
    {

        #region Properties
        /// <summary>
        /// Gets the list of task panes managed by this class.
        /// </summary>
        private System.Collections.Generic.List<TaskPaneData> TaskPaneList { get; set; }
        Application Excel { get; set; }

        /// <summary>
        /// Type of .net control
        /// </summary>
        private Type ControlType { get; set; }

        /// <summary>
        /// Title of control
        /// </summary>
        private string Title { get; set; }

        private IExcelSaveUtil ExcelUtilObj { get; set; }

        public event EventHandler<CustomTaskPane> Closed;

        /// <summary>
        /// Refers to the task pane currently visible inside the active workbook.
        /// </summary>
        public CustomTaskPane TaskPane
        {
            get
            {
                // Reading TaskPaneData creates a pane for the active workbook when none exists
                // yet, so this getter can add a new pane.
                return TaskPaneData.Pane;
            }
        }
        public ITaskPaneFactory TaskPaneFactory { get; set; }
        /// <summary>
        /// Stores the currently visible task pane, the workbook where the task pane is going to be visible and a reference to the user control inside it.
        /// </summary>
        public TaskPaneData TaskPaneData
        {
            get
            {
                // Workbooks are matched by COM reference equality on the active workbook, so each
                // open workbook keeps its own pane entry.
                Workbook wb = Excel.ActiveWorkbook;
                TaskPaneData ctp = null;
                if (Contains(wb))
                {
                    ctp = Find(wb);
                }
                else
                {
                    // Create is called whenever the active workbook has no entry, so the list
                    // grows by one pane per workbook that gets a pane.
                    ctp = Create();
                }
                return ctp;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the task pane is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                // Any exception while reading the pane, including one from creating it, is
                // reported as not visible instead of being thrown.
                try
                {
                    return TaskPane.Visible;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }
        #endregion

        #region Default Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="type">Type of the .net control to be loaded on custom task pane.
        /// The type must derive from System.Windows.Forms.Control</param>
        /// <param name="title">Title of the task pane.</param>
        public TaskPaneManager(Application excel, Type type, string title, IExcelSaveUtil saveUtil, ITaskPaneFactory factory)
        {
            Excel = excel;
            ControlType = type;
            Title = title;
            TaskPaneList = new List<TaskPaneData>();
            ExcelUtilObj = saveUtil;
            TaskPaneFactory = factory;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Shows the current task pane
        /// </summary>
        public void Show()
        {
            TaskPane.Visible = true;
        }
        /// <summary>
        /// Checks if the task pane list contains the currently active workbook.
        /// </summary>
        /// <param name="wb">Workbook that wants to be checked.</param>
        /// <returns>Returns True if task pane list contains the task pane reserved for the specified workbook, otherwise returns False.</returns>

        bool Contains(Microsoft.Office.Interop.Excel.Workbook wb)
        {
            return TaskPaneList.Exists(e =>
            {
                return e.Wb == wb;
            });
        }

        /// <summary>
        /// Finds and returns the task pane reserved for the specified Excel Workbook
        /// </summary>
        /// <param name="wb">The Excel Workbook to search</param>
        /// <returns>Returns the task pane if it founds the pane, otherwise returns null</returns>

        TaskPaneData Find(Workbook wb)
        {
            TaskPaneData ctp = TaskPaneList.FirstOrDefault(e =>
            {
                return e.Wb == wb;
            });
            return ctp;
        }
        /// <summary>
        /// Raises the Closed event when the custom task pane gets hidden.
        /// </summary>
        protected virtual void OnClosed()
        {

            // The handler receives TaskPane, which belongs to the active workbook and may be
            // created by this access.
            if (Closed != null)
                this.Closed(this, TaskPane);

        }
        private void VisibleStateChange(CustomTaskPane customTaskPanel)
        {
            // Only a change to hidden raises Closed; showing the pane raises nothing.
            if (!customTaskPanel.Visible)
            {
                OnClosed();
            }
        }

        /// <summary>
        /// Hides the current task pane
        /// </summary>
        public void Hide()
        {
            TaskPane.Visible = false;
        }

        /// <summary>
        /// Deletes the task pane reserved for the specified workbook and removes it from the list
        /// </summary>
        /// <param name="wb"></param>
        void Delete(Workbook wb)
        {
            // Does nothing for a workbook without a pane, so calling it twice is harmless.
            if (Contains(wb))
            {
                TaskPaneData ctp = Find(wb);
                // The pane is deleted before its entry leaves the list, so a failing Delete keeps
                // the entry in the list.
                ctp.Delete();
                TaskPaneList.Remove(ctp);
            }
        }

        /// <summary>
        /// Event handler for destroying the task pane when it is not needed anymore.
        /// </summary>
        void ActiveWorkbook_BeforeClose(ref bool cancel)
        {
            // The save prompt can set cancel; when the close is cancelled, the pane and
            // preferences are left untouched.
            ExcelUtilObj.DefaultSaveExcel(Excel.ActiveWorkbook, ref cancel);
            if (!cancel)
            {
                try
                {
                    // TaskPane is read before Delete, while the closing workbook still owns its
                    // pane; after Delete the same access would create a new one.
                    RLPreferencesHelper.SaveAllPreferences(TaskPane.Width);
                }
                catch(Exception ex)
                {
                    // A preference save failure is only logged, so the workbook still closes and
                    // its pane is still removed.
                    Log.LogEntry("Error On Saving Preferences. ",ex);
                }
                Delete(Excel.ActiveWorkbook);
                InvokeGC();
            }
        }

        /// <summary>
        /// Invokes the Garbage Collector to free memory of no-longer used COM Objects.
        /// </summary>
        private void InvokeGC()
        {
            // Finalizers run, then a collection, then both again, so COM wrappers freed by the
            // first finalizer pass are collected too.
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }


        #endregion


    }
}
