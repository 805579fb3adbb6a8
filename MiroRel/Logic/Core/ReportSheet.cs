/*
 * Wraps one Excel worksheet as a report sheet: gives it a lasting id, writes tables of formulas
 * into its cells, tracks registered formulas and snapshot pictures, copies content to other sheets
 * and raises events around inserts and edits. Public methods take zero-based row and column
 * indices and add one before touching Excel's one-based cells. Long COM work goes through
 * ExcelTask.Run wrapping ComExecution.ExecuteWithFilter. Snapshot work is handed to a
 * SnapshotManager built with this sheet, and ListSnap is the snap list that GetSnaps rebuilds. The
 * data source assigned here is also forwarded to that manager.
 */
using PWInspector.Common.Models;
using MiroRel.Polyworks;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Excel = Microsoft.Office.Interop.Excel;
using MiroRel.Logic.Util;
using MiroRel.Logic.Undo;
using PWInspector.Common.Util;
using PWInspectorCOM.Util;
using Log = MiroRel.Util.Log;

namespace MiroRel.Logic.Core
{

    public class ReportSheet : IReportSheet
    {
        /// <summary>
        /// Names of the custom properties this class stores on the worksheet.
        /// </summary>
        public class CUSTOM_PROP
        {
            /// <summary>
            /// Property name read by ReadSheetId, written by WriteSheetId and matched by
            /// IsIdOfAnotherSheet when looking for copied ids.
            /// </summary>
            public static readonly string REPORT_SHEET_ID = "PolyworksSheetId";
        }

        #region Events
        /// <summary>
        /// Raised with null arguments before each single or table insert; the matching After event
        /// fires from a finally block, so it also fires when the insert throws.
        /// </summary>
        public event EventHandler BeforeUDFTableInsert;
        public event EventHandler AfterUDFTableInsert;
        /// <summary>
        /// Raised once for each formula written by InsertUDFTable_, with a running index and the
        /// table's formula count.
        /// </summary>
        public event EventHandler<ProgressReport> OnInsertProgress;
        public event EventHandler<ProgressReport> OnCleanTableProgress;
        /// <summary>
        /// Carries the sheet, the formula array, the start position and the insert type, or the
        /// snap for snapshot inserts.
        /// </summary>
        public event EventHandler<BeforeInsertEventData> BeforeInsert;

        public event EventHandler OnSelectionChanged;
        /// <summary>
        /// Receives the edited range converted to zero-based start indices plus row and column
        /// counts.
        /// </summary>
        public event EventHandler<RangeSelection> OnChange;

        #endregion

        private void Worksheet_Change(Excel.Range target)
        {
            // Excel reports one-based positions, so one is subtracted from each; editing B3:C4
            // gives row 2, column 1, 2 rows, 2 columns.
            var cell = new RangeSelection(target.Row - 1, target.Column - 1, target.Rows.Count, target.Columns.Count);
            OnChange?.Invoke(this, cell);
        }

        /// <summary>
        /// A worksheet keeps its id in a custom property, so the id survives saving; a worksheet
        /// without one gets a new id, and so does a copy, whose property holds its origin's id.
        /// </summary>
        public ReportSheet(Excel.Worksheet sheet, IPolyworksDataSource ds, Excel.Application app, ISheetCopy sheetCopy)
        {
            Worksheet = sheet;
            ExcelApp = app;
            SheetCopier = sheetCopy;
            ExcelTask = new ExcelTask();
            ComExecution = new ComExecution();
            FormulasContainer = new FormulaContainer();
            ListSnap = new List<PWSnap>();
            // Snapshots must exist before DataSource is assigned, because the DataSource setter
            // passes the value on to Snapshots.
            Snapshots = new SnapshotManager(this);
            DataSource = ds;
            Id = ReadSheetId();
            if (Id == null)
            {
                Id = Guid.NewGuid().ToString();
                WriteSheetId(Id);
            }
            else if (IsIdOfAnotherSheet(Id))
            {
                // The id already belongs to another sheet, so this sheet is a copy and gets a
                // fresh id of its own.
                Id = Guid.NewGuid().ToString();
                // ReadSheetId found the property, so First cannot fail here; the existing property
                // is overwritten rather than a second one added.
                Worksheet.CustomProperties.Cast<Excel.CustomProperty>().First(e => e.Name == CUSTOM_PROP.REPORT_SHEET_ID).Value = Id;
            }
            // Handlers are attached only after the id is settled.
            Worksheet.Change += Worksheet_Change;
            Worksheet.SelectionChange += NotifySelectionChange;
        }

        public string Id { get; private set; }

        public string Name => Worksheet.Name;

        public void Rename(string name)
        {
            Worksheet.Name = name;
        }

        #region Methods

        private FormulaContainer FormulasContainer { get; set; }


        public void InsertUDF(string udf, int colIndex, int rowIndex, InsertType insertType = InsertType.NormalInsert)
        {
            // A null or empty formula is ignored without raising any event.
            if (string.IsNullOrEmpty(udf))
                return;

            try
            {
                BeforeUDFTableInsert?.Invoke(this, null);
                NotifyBeforeInsert(new BeforeInsertEventData(Worksheet, new string[,] { { udf } }, colIndex, rowIndex, insertType));

                // Writes one cell synchronously on the calling thread, with no merged-cell
                // handling.
                var range = Worksheet.Cells[rowIndex + 1, colIndex + 1];
                range.Value = udf;


            }
            finally
            {
                AfterUDFTableInsert?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Wraps the formula in a 1x1 table and inserts it with merged-cell handling turned off.
        /// </summary>
        public async Task InsertUDFAsync(string udf, int colIndex, int rowIndex, InsertType insertType = InsertType.NormalInsert)
        {
            if (string.IsNullOrEmpty(udf))
                return;

            var udfs = new string[1, 1];
            udfs[0, 0] = udf;
            await InsertUDFTableAsync(new UDFTable(1, udfs), colIndex, rowIndex, false, insertType);

        }

        public async Task InsertUDFTableAsync(UDFTable udfs, int colIndex, int rowIndex)
        {
            // The short overload turns merged-cell handling on.
            await InsertUDFTableAsync(udfs, colIndex, rowIndex, true);
        }

        /// <summary>
        /// Writes in up to two passes: a clearing pass, then the writing pass, each run on the
        /// Excel task with Excel made non-interactive.
        /// </summary>
        public async Task InsertUDFTableAsync(UDFTable table, int colIndex, int rowIndex, bool calculateMergedCells, InsertType insertType = InsertType.NormalInsert, string pieceId="")
        {
            var udfs = table.Table;
            try
            {
                BeforeUDFTableInsert?.Invoke(this, null);
                NotifyBeforeInsert(new BeforeInsertEventData(Worksheet, udfs, colIndex, rowIndex, insertType));
                // Except for UpdateFormula and MultiPiecesReportResetCells, the target cells are
                // first emptied with resetCell set, so stale values do not linger.
                if (insertType != InsertType.UpdateFormula && insertType != InsertType.MultiPiecesReportResetCells)
                {
                    await ExcelTask.Run(() => ComExecution.ExecuteWithFilter(() => InsertUDFTableOffInterative_(table, colIndex, rowIndex, calculateMergedCells, pieceId, true)));
                }

                var watcher = new System.Diagnostics.Stopwatch();
                watcher.Start();
                // The logged time covers only this writing pass, not the clearing pass.
                await ExcelTask.Run(() => ComExecution.ExecuteWithFilter(() => InsertUDFTableOffInterative_(table, colIndex, rowIndex, calculateMergedCells, pieceId)));

                watcher.Stop();
                // GetUpperBound returns the last index, so one is added; a 3x2 array has upper
                // bounds 2 and 1 and logs 3x2.
                var rowsCount = udfs.GetUpperBound(0) + 1;
                var colsCount = udfs.GetUpperBound(1) + 1;
                var message = $"Inserted UDF table {rowsCount}x{colsCount} in {watcher.ElapsedMilliseconds} miliseconds";
                Log.LogEntry(LoggingLevelType.Info, message);
            }
            finally
            {
                AfterUDFTableInsert?.Invoke(this, null);
            }

        }

        public void InsertSnapshot(PWSnap tempPW, Image image)
        {
            Snapshots.InsertSnapshot(tempPW, image);
            // Takes the last entry of ListSnap as the inserted snap, so ListSnap is expected to
            // hold at least one item after the insert.
            NotifyBeforeInsert(new BeforeInsertEventData(Worksheet, null, 0, 0, InsertType.NormalInsert, ListSnap[ListSnap.Count - 1], true));

        }

        public async Task InsertDuplicatedSnapshot(PWSnap tempPW, Image image)
        {
            await Snapshots.InsertDuplicatedSnapshot(tempPW, image);
            // Duplicated snapshots are announced as MultiPiecesReport inserts with no snap object
            // attached.
            NotifyBeforeInsert(new BeforeInsertEventData(Worksheet, null, 0, 0, InsertType.MultiPiecesReport, null, true));

        }

        public async Task<Image> GetOnlyImage(PWSnap tempPW)
        {
            return await Snapshots.GetOnlyImage(tempPW);

        }

        public void AssociateSnaps(List<PWSnap> listnap)
        {
            Snapshots.AssociateSnaps(listnap);
        }

        public List<PWSnap> GetSnaps(Excel.Pictures selection)
        {
            return Snapshots.GetSnaps(selection);
        }

        public List<PWSnap> GetSnaps(Excel.DrawingObjects selection)
        {
            return Snapshots.GetSnaps(selection);
        }

        public List<PWSnap> GetSnaps(Excel.Picture selection)
        {
            return Snapshots.GetSnaps(selection);
        }

        public void ChangeSnapsIds()
        {

            // GetSnaps first drops snaps whose picture no longer exists, so only snaps still on
            // the sheet get new ids.
            foreach (var item in GetSnaps())
            {
                Snapshots.ChangeSnapId(item);
            }

        }

        public void RemoveSnap(string id)
        {
            Snapshots.RemoveSnap(id);
        }
        public void UpdateSnap(string id, PWSnap snap)
        {
            Snapshots.UpdateSnap(id, snap);
        }

        public void UpdateSnapContext(string id, Context ctx)
        {
            Snapshots.UpdateSnapContext(id, ctx);
        }

        public PWPicture GetSnapPreview(string snapId)
        {
            // Copies the found picture's position and size into a PWPicture, as single-precision
            // values.
            var result = new PWPicture();
            var pic = Snapshots.FindImageInSheet(snapId);
            result.Pic = pic;
            result.Width = (float)pic.Width;
            result.Height = (float)pic.Height;
            result.Left = (float)pic.Left;
            result.Top = (float)pic.Top;
            return result;

        }

        /// <summary>
        /// Keeps only snaps whose id equals the name of a picture on the sheet, refreshes each
        /// match with AddSnapData and replaces ListSnap with the filtered list, keeping its order;
        /// snaps whose picture was deleted drop out.
        /// </summary>
        public List<PWSnap> GetSnaps()
        {
            var result = new List<PWSnap>();
            foreach (var snap in ListSnap)
            {
                foreach (var pic in Worksheet.Pictures(Missing.Value) as Excel.Pictures)
                {
                    var currPic = pic as Excel.Picture;
                    if (currPic != null && currPic.Name == snap.Id)
                    {
                        Snapshots.AddSnapData(snap, currPic);
                        result.Add(snap);
                        // Only the first picture with a matching name is used for each snap.
                        break;
                    }

                }
            }
            ListSnap = result;
            return ListSnap;
        }

        /// <summary>
        /// Collects every picture that is not a snapshot, judged by IsPWSnap on its name, together
        /// with its geometry.
        /// </summary>
        public List<PWPicture> GetPics()
        {
            var pics = Worksheet.Pictures(Missing.Value) as Excel.Pictures;
            var result = new List<PWPicture>();
            foreach (var pic in pics)
            {
                var currPic = pic as Excel.Picture;
                if (currPic != null && !IsPWSnap(currPic.Name))
                {
                    var newPic = new PWPicture();
                    newPic.Pic = currPic;
                    newPic.Top = (float)currPic.Top;
                    newPic.Left = (float)currPic.Left;
                    newPic.Height = (float)currPic.Height;
                    newPic.Width = (float)currPic.Width;
                    result.Add(newPic);
                }
            }
            return result;
        }

        public void CopySnapsAndPics(IReportSheet to)
        {
            foreach (var item in GetSnaps())
            {
                // Snapshots are recreated in the target from their source image rather than copied
                // through the clipboard.
                to.InsertDuplicatedSnapshot(item, item.Source);
            }
            foreach (var real in GetPics())
            {
                // Plain pictures go through the clipboard and are pasted into the target sheet.
                real.Pic.Copy();
                to.Worksheet.Paste();

                int lastPicIndex = to.Worksheet.Shapes.Count;

                // The last shape of the target is taken as the one just pasted and gets the source
                // picture's position and size.
                var pic = to.Worksheet.Shapes.Item(to.Worksheet.Shapes.Count);
                pic.Top = real.Top;
                pic.Left = real.Left;
                pic.Width = real.Width;
                pic.Height = real.Height;
            }
        }

        public bool IsVisible()
        {
            // Only xlSheetHidden counts as hidden; any other visibility value returns true.
            return Worksheet.Visible != Excel.XlSheetVisibility.xlSheetHidden;
        }

        public bool RangeIsEmpty(int row, int col)
        {
            // A cell holding any value, even an empty string, counts as non-empty, because only a
            // null ToString result counts as empty.
            return Worksheet.Cells[row + 1, col + 1].Value?.ToString() == null;
        }

        public bool IsEmpty()
        {
            // For a used range of more than one cell Value returns an array, so only a single-cell
            // used range without a value reads as empty.
            return Worksheet.UsedRange.Cells.Value == null;
        }
        #endregion

        private MiroRel.Polyworks.IPolyworksDataSource DataSource_ { get; set; }
        public MiroRel.Polyworks.IPolyworksDataSource DataSource
        {
            get
            {
                return DataSource_;
            }
            set
            {
                DataSource_ = value;
                // Keeps the snapshot manager on the same data source as the sheet.
                Snapshots.DataSource = value;
            }

        }

        public List<IFormula> GetFormulas()
        {
            return FormulasContainer.GetFormulas();
        }

        public List<IReportObject> GetReportObjects()
        {
            var reportObjects = new List<IReportObject>();
            var formulas = GetFormulas();
            reportObjects.AddRange(formulas);
            // CleanErased runs before ListSnap is read, so the snaps added are the list after that
            // cleanup.
            Snapshots.CleanErased();
            reportObjects.AddRange(ListSnap);
            return reportObjects;
        }

        /// <summary>
        /// Converts an A1 address to zero-based inclusive bounds; "B2:D5" gives columns 1 to 3 and
        /// rows 1 to 4.
        /// </summary>
        public RangeSelection ParseRange(string range)
        {
            var excelRange = Worksheet.Range[range];
            var startCol = excelRange.Column - 1;
            var startRow = excelRange.Row - 1;
            var endCol = startCol + excelRange.Columns.Count - 1;
            var endRow = startRow + excelRange.Rows.Count - 1;
            return new RangeSelection()
            {
                IndexFirstColumn = startCol,
                IndexLastColumn = endCol,
                IndexFirstRow = startRow,
                IndexLastRow = endRow
            };
        }

        /// <summary>
        /// True only when the first cell is merged and the selection's size equals its merge area's
        /// size; the merge area's position is not compared.
        /// </summary>
        public bool IsMergedCell(RangeSelection selection)
        {
            var anchor = Worksheet.Cells[selection.IndexFirstRow + 1, selection.IndexFirstColumn + 1] as Excel.Range;
            if (anchor.MergeCells is bool && anchor.MergeCells == true && selection.Cols == anchor.MergeArea.Columns.Count && selection.Rows == anchor.MergeArea.Rows.Count)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the merge area's width or height, or 1 for an unmerged cell; with C2:E2 merged,
        /// byColumn gives 3.
        /// </summary>
        public int GetMergedLength(int row, int col, bool byColumn)
        {
            var cell = Worksheet.Cells[row + 1, col + 1] as Excel.Range;
            if (cell.MergeCells is bool && cell.MergeCells == true)
            {
                return byColumn ? cell.MergeArea.Columns.Count : cell.MergeArea.Rows.Count;
            }
            return 1;
        }

        public int GetMergedLength(int row, int col, bool byColumn, bool checkIfEmpty)
        {
            // Returns -1 when an empty cell is required but the cell holds a value.
            if (checkIfEmpty && !RangeIsEmpty(row,col)) return -1;
            return GetMergedLength(row, col, byColumn);
        }

        public async Task Copy(IReportSheet target)
        {
            Exception error = null;
            // The exception is caught inside the task and rethrown after the await, so the caller
            // receives it.
            await ExcelTask.Run(()=>
            {
                try
                {
                    ComExecution.ExecuteWithFilter(() => Copy_(target));

                }
                catch(Exception ex)
                {
                    error = ex;
                }
            });

            if (error != null)
                throw error;
        }

        public async Task CopyAfter(IReportSheet sheet)
        {
            Exception error = null;
            await ExcelTask.Run(() =>
            {
                try
                {
                    ComExecution.ExecuteWithFilter(() => CopyAfter_(sheet));

                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            if (error != null)
                throw error;
        }

        /// <summary>
        /// Lists Polyworks formula cells that FormulasContainer does not hold at their position;
        /// Row and Column keep Excel's one-based values.
        /// </summary>
        public List<PendingFormula> FindPendingFormulas()
        {
            var result = new List<PendingFormula>();
            var cells = GetAllPWUDF();
            foreach (var cell in cells)
            {
                if (!IsRegistered(cell))
                {

                    result.Add(new PendingFormula()
                    {

                        Row = cell.Row,
                        Column = cell.Column,
                        Value = cell.Value,
                        Cell = cell,
                        SheetID = Id,
                        Formula = (cell.Formula is string) ? cell.Formula : ""

                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Calls the selector on each Polyworks formula cell and stops at the first match.
        /// </summary>
        public bool ExistsFormula(Func<string, bool> selector)
        {
            var cells = GetAllPWUDF();
            foreach (var cell in cells)
            {
                if (selector(cell.Formula))
                    return true;
            }
            return false;
        }

        public string GetCellFormula(int column, int row)
        {
            var cell = Worksheet.Cells[row + 1, column + 1] as Excel.Range;
            return cell.Formula;
        }

        public int GetUsedRangeCount()
        {
            return Worksheet.UsedRange.Count;
        }

        public void Delete()
        {
            // Alerts are suppressed so Excel does not ask the user to confirm the deletion.
            DisableAlerts(() => Worksheet.Delete());
        }

        /// <summary>
        /// Lazily yields cells whose formula contains a Polyworks UDF, so COM reads happen while
        /// the caller enumerates.
        /// </summary>
        private IEnumerable<Excel.Range> GetAllPWUDF()
        {
            const int LIMIT_ROW_SEARCH = 30;
            var fu = new FormulaUtil();
            var usedRange = Worksheet.UsedRange;
            if (!ContainsFormula(usedRange))
                yield break;
            var lastRowUsed = usedRange.Row + usedRange.Rows.Count - 1;
            var firstCol = usedRange.Column;
            var lastColUsed = usedRange.Column + usedRange.Columns.Count - 1;

            // Scans the used range in blocks of 30 rows and skips blocks with no formula; rows 5
            // to 70 give blocks 5-34, 35-64 and 65-70.
            for (int startRow = usedRange.Row; startRow <= lastRowUsed; startRow += LIMIT_ROW_SEARCH)
            {

                var endRow = startRow + LIMIT_ROW_SEARCH - 1;
                if (endRow > lastRowUsed)
                    endRow = lastRowUsed;

                var startCell = Worksheet.Cells[startRow, firstCol];
                var endCell = Worksheet.Cells[endRow, lastColUsed];

                var limitedRng = Worksheet.Range[startCell, endCell];
                if (!ContainsFormula(limitedRng))
                    continue;

                foreach (var item in limitedRng)
                {
                    var c = item as Excel.Range;
                    // Skips empty cells and cells whose Formula is not a single string.
                    if (string.IsNullOrEmpty(c.Formula) || !(c.Formula is string))
                        continue;
                    var formulaStr = (string)c.Formula;

                    if (!fu.ContainsPolyworksUDF(formulaStr))
                        continue;
                    yield return c;
                }
            }
        }

        public IEnumerable<ReportCell> FindPWFormulas()
        {
            var cells = GetAllPWUDF();
            foreach (var c in cells)
            {

                // Reports zero-based positions, unlike FindPendingFormulas.
                yield return new ReportCell()
                {
                    IndexColumn = c.Column - 1,
                    IndexRow = c.Row - 1,
                    SheetId = Id,
                    Value = c.Value,
                    Formula = c.Formula
                };


            }
        }

        /// <summary>
        /// Copies the whole worksheet to just after the given sheet, with alerts off and their
        /// earlier setting restored even on failure.
        /// </summary>
        public void CopyAfter_(IReportSheet after)
        {
            bool displayAlerts = ExcelApp.DisplayAlerts;
            ExcelApp.DisplayAlerts = false;
            try
            {
                (Worksheet as Excel._Worksheet).Copy(Type.Missing, after.Worksheet);
            }
            finally
            {
                ExcelApp.DisplayAlerts = displayAlerts;
            }

        }

        /// <summary>
        /// Copies the used range through the clipboard to the same address in the target, so
        /// content keeps its position.
        /// </summary>
        public void Copy_(IReportSheet target)
        {
            bool displayAlerts = ExcelApp.DisplayAlerts;
            ExcelApp.DisplayAlerts = false;

            try
            {
                Worksheet.UsedRange.Copy();

                var startCol = Worksheet.UsedRange.Column;
                var startRow = Worksheet.UsedRange.Row;

                dynamic dstFirstCell = target.Worksheet.Cells[startRow, startCol];

                // Pasting everything does not carry column widths, so a second paste applies them,
                // and row heights are copied separately afterwards.
                dstFirstCell.PasteSpecial(Excel.XlPasteType.xlPasteAll, Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
                dstFirstCell.PasteSpecial(Excel.XlPasteType.xlPasteColumnWidths, Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);

                SheetCopier.CopyRowsHeight(Worksheet, target.Worksheet);
            }
            finally
            {
                ExcelApp.DisplayAlerts = displayAlerts;
            }


        }


        #region Formulas
        /// <summary>
        /// FormulasContainer is looked up by zero-based column first, then row.
        /// </summary>
        private bool IsRegistered(Excel.Range cell)
        {
            return FormulasContainer.Exists(cell.Column - 1, cell.Row - 1);
        }
        public void AddFormula(IFormula formula)
        {
            // A formula that the container already reports as existing is not added twice.
            if (!FormulasContainer.Exists(formula))
                FormulasContainer.Add(formula);
        }

        public void RemoveFormula(IFormula e)
        {
            FormulasContainer.Remove(e);
        }
        #endregion
        /// <summary>
        /// Returns the value of the first property with the id name, or null when the sheet has
        /// none.
        /// </summary>
        private string ReadSheetId()
        {
            string sheetId = null;
            foreach (Excel.CustomProperty item in Worksheet.CustomProperties)
            {
                if (item.Name == CUSTOM_PROP.REPORT_SHEET_ID)
                {
                    item.ToString();
                    sheetId = item.Value;
                    break;
                }
            }
            return sheetId;
        }

        /// <summary>
        /// Called only when ReadSheetId found no id, so no duplicate property is created.
        /// </summary>
        private void WriteSheetId(string id)
        {
            Worksheet.CustomProperties.Add(CUSTOM_PROP.REPORT_SHEET_ID, id);
        }

        /// <summary>
        /// Whether another worksheet of the workbook holds the id, as the origin of a copied sheet does.
        /// </summary>
        private bool IsIdOfAnotherSheet(string id) => ((Excel.Workbook)Worksheet.Parent).Worksheets.Cast<Excel.Worksheet>()
            .Any(e => e != Worksheet && e.CustomProperties.Cast<Excel.CustomProperty>().Any(p => p.Name == CUSTOM_PROP.REPORT_SHEET_ID && Equals(p.Value, id)));

        /// <summary>
        /// Compares the text before the first underscore; "PWSNAP_12" and "PWSNAP" match,
        /// "PWSNAPX_1" does not.
        /// </summary>
        private bool IsPWSnap(string name) => name.Split(new char[] { '_' })[0] == "PWSNAP";

        public SnapData GetSnapData(string snap)
        {
            return Snapshots.GetSnapData(snap);
        }

        public RangeSelection GetRangeFromString(string rangestring)
        {
            var range = Worksheet.Range[rangestring];
            return ConvertRange(range);
        }

        /// <summary>
        /// Builds a relative A1 address without dollar signs; rows 0 to 2 and columns 0 to 1 give
        /// "A1:B3".
        /// </summary>
        public string GetStringFromRange(RangeSelection range)
        {
            var sheet = Worksheet;
            var initRng = sheet.Cells[range.IndexFirstRow + 1, range.IndexFirstColumn + 1];
            var lastRng = sheet.Cells[range.IndexLastRow + 1, range.IndexLastColumn + 1];
            var excelRange = sheet.Range[initRng, lastRng];
            return excelRange.Address[false, false, Excel.XlReferenceStyle.xlA1];
        }

        public RangeSelection GetUsedRange()
        {
            return ConvertRange(Worksheet.UsedRange);
        }

        public void SelectRange(string range)
        {
            // Acts on the application's active sheet, which need not be this worksheet.
            Excel.Worksheet sheet = (Excel.Worksheet)ExcelApp.ActiveSheet;

            Excel._Worksheet _wsheet = sheet;
            _wsheet.Range[range].Select();
        }

        public string GetSelection()
        {
            // Returns the current selection's address in relative A1 form.
            Excel.Range sel = ExcelApp.Selection as Excel.Range;
            return sel.Address[false, false, Excel.XlReferenceStyle.xlA1];
        }

        /// <summary>
        /// Turns off sheet calculation and application interactivity while writing, and restores
        /// both earlier settings in the finally block.
        /// </summary>
        private void InsertUDFTableOffInterative_(UDFTable udfs, int colIndex, int rowIndex, bool calculateMergedCells, string pieceID="",bool resetCell=false)
        {
            var prevInteractive = ExcelApp.Interactive;
            var prevCalculate = Worksheet.EnableCalculation;

            try
            {
                Worksheet.EnableCalculation = false;
                // SetAppInactive swallows any exception from the assignments, so the loop repeats
                // until Interactive actually reads false.
                while (ExcelApp.Interactive)
                {

                    SetAppInactive();
                }

                InsertUDFTable_(udfs, colIndex, rowIndex, calculateMergedCells,pieceID,resetCell);
            }
            finally
            {

                ExcelApp.Interactive = prevInteractive;
                Worksheet.EnableCalculation = prevCalculate;

            }
        }

        private void SetAppInactive()
        {
            try
            {
                Worksheet.EnableCalculation = false;
                ExcelApp.Interactive = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps table cells to sheet cells; with merged-cell handling, a merged cell moves the next
        /// column past its full width and the next table row starts below the tallest merge in the
        /// row.
        /// </summary>
        private void InsertUDFTable_(UDFTable udfsTable, int colIndex, int rowIndex, bool calculateMergedCells, string pieceID = "", bool resetCell=false)
        {
            int totalformulas = udfsTable.NumFormulas;

            var udfs = udfsTable.Table;
            var rows = udfs.GetUpperBound(0);
            var cols = udfs.GetUpperBound(1);
            Excel.Worksheet sheet = Worksheet;
            var indexprogress = 0;
            var colAux = colIndex + 1;
            var rowAux = rowIndex + 1;

            // With C1:D1 merged and a row [a, b] starting at C1, a goes to C1 and b to E1; a
            // two-row merge in that row moves the next table row two sheet rows down.
            var actualCol = colAux;
            var actualRow = rowAux;
            for (int r = 0; r <= rows; r++)
            {
                var maxRowMerge = 1;
                actualCol = colAux;
                for (int c = 0; c <= cols; c++)
                {
                    var cell = sheet.Cells[actualRow, actualCol] as Excel.Range;
                    var formula = udfs[r, c];
                    var merge = 1;
                    if (!string.IsNullOrEmpty(formula))
                    {
                        // In the clearing pass each non-empty entry's cell is emptied, with no
                        // progress events.
                        if (!resetCell)
                        {
                            // "noIfError" entries are counted as progress but nothing is written
                            // for them.
                            if (!formula.Equals("noIfError"))
                            {
                                // Writing to the merge area fills the whole merged block.
                                if (calculateMergedCells && cell.MergeCells is bool && (bool)cell.MergeCells == true)
                                    cell.MergeArea.Value = formula;
                                else cell.Value = formula;
                            }
                            indexprogress++;
                            NotifyUpdate(new ProgressReport() { IndexProgress = indexprogress, TotalProgress = totalformulas, PieceID = pieceID });
                        }
                        else
                            cell.Value = string.Empty;
                    }
                    // Empty entries are not written but still advance the position, including past
                    // merged cells.
                    if (calculateMergedCells && cell.MergeCells is bool && (bool)cell.MergeCells == true)
                    {
                        merge = cell.MergeArea.Columns.Count;
                        maxRowMerge = cell.MergeArea.Rows.Count > maxRowMerge ? cell.MergeArea.Rows.Count : maxRowMerge;
                    }
                    actualCol = actualCol + merge;
                }
                actualRow = actualRow + maxRowMerge;
            }
        }
        #region Support Methods
        /// <summary>
        /// Zero-based inclusive bounds; B2:D5 gives last column 2+3-2=3 and last row 2+4-2=4.
        /// </summary>
        public RangeSelection ConvertRange(Excel.Range range)
        {
            return new RangeSelection
            {
                IndexFirstColumn = range.Column - 1,
                IndexFirstRow = range.Row - 1,
                IndexLastColumn = range.Column + range.Columns.Count - 2,
                IndexLastRow = range.Row + range.Rows.Count - 2
            };
        }
        #endregion




        #region Notifiers
        private void NotifySelectionChange(Excel.Range target)
        {
            // The changed range is dropped; listeners get only the notice.
            OnSelectionChanged?.Invoke(this, null);
        }

        private void NotifyUpdate(ProgressReport e)
        {
            OnInsertProgress?.Invoke(this, e);
        }

        private void NotifyCleanTable(ProgressReport e)
        {
            OnCleanTableProgress?.Invoke(this, e);
        }



        private void NotifyBeforeInsert(BeforeInsertEventData e)
        {
            BeforeInsert?.Invoke(this, e);
        }
        #endregion

        #region private methods

        /// <summary>
        /// HasFormula returns a non-bool value when a range mixes formula and non-formula cells, so
        /// such ranges count as containing formulas and still get scanned.
        /// </summary>
        private bool ContainsFormula(Excel.Range e)
        {
            dynamic f = e.HasFormula;
            if (f is bool)
                return f;
            return true;
        }



        public async Task CopyCells(List<CopyData> copyDataList)
        {
            await ExcelTask.Run(() => ComExecution.ExecuteWithFilter(() => CopyCells_(copyDataList)));
        }

        /// <summary>
        /// Copies within this sheet from each origin's top-left cell to each destination's top-left
        /// cell, taking the formula when it is not null and the value otherwise.
        /// </summary>
        private void CopyCells_(List<CopyData> copyDataList)
        {
            foreach (var copyData in copyDataList)
            {

                var cellOrigin = copyData.CellOrigin;
                var cellDestiny = copyData.CellDestiny;

                Excel.Range origin = Worksheet.Cells[cellOrigin.IndexFirstRow + 1, cellOrigin.IndexFirstColumn + 1];
                Excel.Range dest = Worksheet.Cells[cellDestiny.IndexFirstRow + 1, cellDestiny.IndexFirstColumn + 1];

                if (origin.Formula != null)
                    dest.Formula = origin.Formula;
                else
                    dest.Value = origin.Value;
            }
        }

        /// <summary>
        /// Runs the action with alerts off and restores the earlier setting even if the action
        /// throws.
        /// </summary>
        private void DisableAlerts(Action func)
        {
            var prev = ExcelApp.DisplayAlerts;
            ExcelApp.DisplayAlerts = false;
            try
            {
                func();
            }
            finally
            {
                ExcelApp.DisplayAlerts = prev;
            }
        }

        public void PlaceNotFoundImageInSnap(string id, PWSnap snap)
        {
            Snapshots.PlaceNotFoundImageInSnap(id, snap);
        }


        #endregion


        #region properties
        private Excel.Application ExcelApp { get; set; }
        private IExcelTask ExcelTask { get; set; }
        ISheetCopy SheetCopier { get; set; }

        private IComExecution ComExecution { get; set; }

        public Excel.Worksheet Worksheet { get; set; }
        public Excel.Chart Chart { get; set; }

        /// <summary>
        /// Snaps tracked for this sheet; GetSnaps replaces the list with the snaps whose pictures
        /// still exist.
        /// </summary>
        public List<PWSnap> ListSnap { get; set; }

        /// <summary>
        /// Built in the constructor with this sheet; it receives every snapshot call and the data
        /// source.
        /// </summary>
        public ISnapshotManager Snapshots { get; set; }


        #endregion




    }
}
