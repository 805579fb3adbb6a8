/*
 * When a chart sheet is reported for a workbook, marks the workbook as having chart sheets, shows
 * a message box built by the view factory and writes a warning to the log.
 */
using MiroRel.Logic.Core;
using MiroRel.Controller.Factory;
using MiroRel.Util;
using MiroRel.Resources.Language;
using PWInspector.Common.Util;
using Log = MiroRel.Util.Log;

namespace MiroRel.Addin
{
    class GraphSheetWarning : IGraphSheetWarning
    {
        public IViewFactory Views { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GraphSheetWarning(IViewFactory views)
        {
            this.Views = views;
        }

        public void HandleWarning(IReportWorkbook wb)
        {
            // An unconnected workbook gets no flag, no message and no log entry, so the method
            // does nothing for it.
            if (wb.IsConnected)
            {
                wb.ExistsChartSheets = true;
                this.Views.CreatePolyMessageBox().Show(language.RL0155, language.RL0037);
                Log.LogEntry(LoggingLevelType.Warning, "User has created a Chart Sheet, some ObmeVo functionalities might not work properly.");
            }
        }
    }
}
