/*
 * Builds UDF cache entries for formula cells, registers them with a workbook's UDF store and waits
 * for that store to drain. CreateCacheData evaluates a formula, optionally through a given
 * inspector client, and captures either the value or the error in a single-cell UDFData whose Func
 * returns that value or a cell message for the error. SaveCache instead registers one-shot entries
 * that cover each formula's own cell range and return the formula's Value. WaitForCache polls each
 * workbook's PendingCache count until it reaches zero or about ten seconds pass.
 */
namespace MiroRel.Logic.Core
{
    using MiroRel.Logic.Core.UDF;
    using MiroRel.Polyworks;
    using MiroRel.Util;
    using PWInspector.Common.Util;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Log = MiroRel.Util.Log;

    public class CacheUtil : ICacheUtil
    {
        public void AddCache(IReportWorkbook workbook, UDFData cacheData)
        {
            workbook.UDF.AddUDFCacheValue(cacheData);
        }

        public async Task<UDFData> CreateCacheData(IReportSheet report, IFormula f, int indexCol, int indexRow)
        {
            return await CreateCacheData(report, f, indexCol, indexRow, null);
        }

        /// <summary>
        /// Evaluation errors are not thrown. They are logged and stored in LastError, Value stays
        /// null, and the cell's function returns the message from IntegrityUtil.CellMessage.
        /// </summary>
        public async Task<UDFData> CreateCacheData(IReportSheet report, IFormula f, int indexCol, int indexRow, IInspectorClient client)
        {
            Exception error = null;
            Func<object> getData = null;
            object value = null;
            RangeSelection range;
            UDFData cacheData;

            try
            {
                object val = await CalcValue(f, client);
                // The computed value is captured in a local, so the cache function returns that
                // same result on every call without recalculating.
                getData = () => val;
                value = val;
            }
            catch (Exception e)
            {
                getData = () => IntegrityUtil.CellMessage(e);
                error = e;
                Log.LogEntry(e);
            }

            range = new RangeSelection
            {
                IndexFirstColumn = indexCol,
                IndexFirstRow = indexRow,
                IndexLastColumn = indexCol,
                IndexLastRow = indexRow
            };

            cacheData = new UDFData
            {
                Cell = range,
                Func = getData,
                ReportSheetId = report.Id,
                Value = value,
                LastError = error
            };

            // Project property formulas get a ConsumeCount of 1; every other formula keeps the
            // default set by UDFData.
            if (f is PW_ProjectProperty)
            {
                cacheData.ConsumeCount = 1;
            }

            return cacheData;
        }

        private async Task<object> CalcValue(IFormula f, IInspectorClient client)
        {
            // A null client selects the parameterless GetValueFunc overload.
            if (client == null)
            {
                return await f.GetValueFunc();
            }
            else
            {
                return await f.GetValueFunc(client);
            }
        }

        /// <summary>
        /// The sheet-index form passes a null sheet id and the sheet-id form passes -1 as the
        /// index, so each call identifies the sheet one way only.
        /// </summary>
        public void SaveCache(IReportWorkbook wb, List<IFormula> formulas, int sheetIndex)
        {
            SaveCache(wb, formulas, null, sheetIndex);
        }

        public void SaveCache(IReportWorkbook wb, List<IFormula> formulas, string reportSheetId)
        {
            SaveCache(wb, formulas, reportSheetId, -1);
        }

        public async Task WaitForCache(IReportWorkbook book)
        {
            await WaitForCache(new List<IReportWorkbook> { book });
        }

        public async Task WaitForCache(List<IReportWorkbook> newWorkbooks)
        {
            for (var i = 0; i < newWorkbooks.Count; i++)
            {
                int currentTime = 0;
                IReportWorkbook nw = newWorkbooks[i];
                // Workbooks are waited for one after another, each starting with a fixed 100 ms
                // pause before PendingCache is first checked.
                await Task.Delay(100);
                // Polls every 10 ms. The loop runs while currentTime is 0 through 10000 and so
                // ends at 10010 ms of polling, about ten seconds after the initial pause.
                while (nw.UDF.PendingCache > 0 && currentTime <= 10000)
                {
                    await Task.Delay(10);
                    currentTime += 10;
                }

                // A timeout only logs an error; the method still returns normally and goes on to
                // the next workbook.
                if (currentTime >= 10000)
                {
                    Log.LogEntry(LoggingLevelType.Error, "Timeout Expired MultipiecesReportLogic.WaitForCache");
                }
            }
        }

        private void SaveCache(IReportWorkbook wb, List<IFormula> formulas, string reportSheetId, int sheetIndex)
        {
            foreach(IFormula f in formulas)
            {
                RangeSelection range = new RangeSelection
                {
                    IndexFirstColumn = f.Cell.ColumnFirst,
                    IndexLastColumn = f.Cell.ColumnLast,
                    IndexFirstRow = f.Cell.RowFirst,
                    IndexLastRow = f.Cell.RowLast
                };
                wb.UDF.AddUDFCacheValue(new UDFData()
                {
                    Cell = range,
                    OnlyOnce = true,
                    ReportSheetId = reportSheetId,
                    SheetIndex = sheetIndex,
                    Func = () => f.Value
                });
            }
        }
    }
}
