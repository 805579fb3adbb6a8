namespace MiroRel.Logic.UI
{
    using MiroRel.Logic.Core;
    using MiroRel.Logic.Util;
    using MiroRel.Util;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Inserts a snapshot of the data source as a new picture at the active cell of the workbook.
    /// </summary>
    public class AllSnapshotLogic : LogicBase, IAllSnapshotLogic
    {
        private IExcelTask ExcelTask { get; set; }

        public AllSnapshotLogic()
        {
            this.ExcelTask = new ExcelTask();
        }

        /// <summary>
        /// Runs in Excel's macro context, as the sheet's pictures are changed; a failure is
        /// logged, since callers start this without waiting for it.
        /// </summary>
        public async Task InserNewImageASync(PWSnap tempPW)
        {
            var book = this.ReportWorkbook;
            await this.ExcelTask.Run(async () =>
            {
                try
                {
                    var image = await book.ActiveSheet.GetOnlyImage(tempPW);
                    book.InsertSnapshot(tempPW, image);
                }
                catch (Exception ex)
                {
                    Log.LogEntry(ex);
                }
            });
        }
    }
}
