/*
 * Runs the update commands for a sheet, selected cells, selected snapshots or the whole workbook.
 * Each public method wraps UpdateProcess with its UpdateType in a lambda and passes it, with its
 * own log text, to HandleUpdateError. That handler blocks the command while Excel is in edit mode,
 * runs it through IExcelTask, and turns failures into messages and log entries. UpdateProcess gets
 * an UpdateProcessController from the factory and reuses it only while it reports IsInProgress.
 */
using IMOpenAPI;
using MiroRel.Controller.Forms;
using MiroRel.Controller.Forms.Update;
using MiroRel.Logic.Core;
using MiroRel.Logic.Util;
using MiroRel.Resources.Language;
using MiroRel.Util;
using System;
using System.Threading.Tasks;

namespace MiroRel.Controller.Ribbon
{
    public class RibbonUpdateController
    {
        /// <summary>
        /// Holds the last controller started. It is kept between calls so that a run still in
        /// progress receives further Start calls instead of being replaced.
        /// </summary>
        private UpdateProcessController UpdateProcessController {  get; set; }
        private IExcelTask ExcelTask { get;  set; }
        private IPolyMessageBox MessageBox { get; set; }
        private IControllersFactory UpdateFactory { get; set; }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public RibbonUpdateController(IControllersFactory factory, IPolyMessageBox messageBox)
        {
            ExcelTask = new ExcelTask();
            UpdateFactory = factory;
            MessageBox = messageBox;
        }

        /// <summary>
        /// Lets callers supply IExcelTask; the other constructor builds a concrete ExcelTask.
        /// </summary>
        public RibbonUpdateController(IControllersFactory factory, IExcelTask excelTask, IPolyMessageBox polyMessageBox)
        {
            UpdateFactory = factory;
            ExcelTask = excelTask;
            MessageBox = polyMessageBox;
        }

        public string GetUpdateWorkbookLabel()
        {
            return language.RL0004;
        }
        public string GetUpdateSheetLabel()
        {
            return language.RL0005;
        }
        public string GetUpdateCellsLabel()
        {
            return language.RL0006;
        }
        public string GetUpdateSnapshotLabel()
        {
            return language.RL0007;
        }
        public string GetUpdateLabel()
        {
            return language.RL0003;
        }

        public string GetErrorMsgWhenRestException()
        {
            return language.RL0126;
        }

        public string GetWarningWindowCaption()
        {
            return language.RL0037;
        }

        public string GetErrorMsgWhenException()
        {
            return string.Format(language.RL0136, "2026");
        }

        public string GetMessageCaptionWhenException()
        {
            return language.RL0153;
        }

        public string GetExcelInEditModeMessage()
        {
            return language.RL0191;
        }

        /// <summary>
        /// Every Update*Async method follows this pattern. Only the UpdateType and the log text
        /// differ, so a logged error names the ribbon action that triggered it.
        /// </summary>
        public async Task UpdateCurrentSheetAsync(Func<bool> excelInEditMode)
        {
            Func<Task> updateFunc = async () =>
            {
                await UpdateProcess(UpdateType.Sheet); 
                return;
            };
            await HandleUpdateError(updateFunc, excelInEditMode, "Error OnUpdateSheetButton event in Ribbon");
        }
        public async Task UpdateSelectedCellsAsync(Func<bool> excelInEditMode)
        {
            Func<Task> updateFunc = async () => 
            {
                await UpdateProcess(UpdateType.SelectedCells); 
                return; 
            };
            await HandleUpdateError(updateFunc, excelInEditMode, "Error OnUpdateCellsButton event in Ribbon");
        }

        public async Task UpdateSelectedSnapshotsAsync(Func<bool> excelInEditMode)
        {
            Func<Task> updateFunc = async () => 
            { 
                await UpdateProcess(UpdateType.SelectedSnapshots);
                return; 
            };
            await HandleUpdateError(updateFunc, excelInEditMode, "Error OnUpdateSnapshotButton event in Ribbon");
        }
        public async Task UpdateWorkbookAsync(Func<bool> excelInEditMode)
        {
            Func<Task> updateFunc = async () =>
            {
                await UpdateProcess(UpdateType.Workbook);
                return;
            };
            await HandleUpdateError(updateFunc, excelInEditMode, "Error OnUpdateWorkbookButton event in Ribbon");
        }

        /// <summary>
        /// No exception escapes to the caller. A RestException that RestApiMessage recognises shows
        /// the fixed RL0126 text rather than the resolved message, and an unrecognised one is
        /// logged without msgError. Any other exception shows the generic error text and is logged
        /// with msgError. There is no data-source probe before running, unlike the multi-piece
        /// handler.
        /// </summary>
        private async Task HandleUpdateError(Func<Task> updateFunc, Func<bool> excelInEditMode, string msgError)
        {
            try
            {
                if (excelInEditMode.Invoke())
                {
                    MessageBox.Show(GetExcelInEditModeMessage(), GetWarningWindowCaption());
                }
                else
                {
                    await ExcelTask.Run(updateFunc);
                }
            }
            catch (RestException rex)
            {
                if (RestApiMessage.GetRestAPIMsg(rex, out var msg))
                {
                    MessageBox.Show(GetErrorMsgWhenRestException(), GetWarningWindowCaption());
                }
                else
                {
                    Log.LogEntry(rex);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetErrorMsgWhenException(), GetMessageCaptionWhenException());
                Log.LogEntry(msgError, ex);
            }
        }

        /// <summary>
        /// With no controller yet, one is created and started. Otherwise a finished controller is
        /// replaced by a new one, while one still in progress is kept and Start is called on it
        /// again with the new type. In every case the Start call is awaited.
        /// </summary>
        private async Task UpdateProcess(UpdateType t)
        {
            if (UpdateProcessController == null)
            {
                UpdateProcessController = CreateUpdateProcessController();
                await UpdateProcessController.Start(t);
            }
            else
            {
                if (!UpdateProcessController.IsInProgress)
                    UpdateProcessController = CreateUpdateProcessController();
                
                await UpdateProcessController.Start(t);
            }
        }

        private UpdateProcessController CreateUpdateProcessController()
        {
            return UpdateFactory.CreateUpdateProcess();
        }
    }
}
