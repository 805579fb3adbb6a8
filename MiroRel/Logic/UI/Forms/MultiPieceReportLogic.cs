using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanroVel.Inspector;
using PWInspector.Common.Util;
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.UI.Controls;
using MiroRel.Logic.UI.Properties;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Logic.Undo;
using MiroRel.Logic.Util;
using MiroRel.Polyworks;
using MiroRel.Util;
using Log = MiroRel.Util.Log;

namespace MiroRel.Logic.UI.Forms
{
    /// <summary>
    /// The only per-operation state kept between calls is ExistsDataInNewRange. ReportWorkbook and
    /// DataSource come from LogicBase, and the collaborators in the properties below are set by the
    /// constructors.
    /// </summary>
    public class MultiPieceReportLogic : LogicBase, IMultiPiecesReportLogic
    {
        /// <summary>
        /// Written only by OverwritesExistingData: true when a probe returned -1, false after a
        /// full scan without one. ReplaceFormulasAcrossSheets reads it to choose
        /// MultiPiecesReportInsertData over MultiPiecesReport, so a value left by an earlier check
        /// carries over if the check is not repeated.
        /// </summary>
        public bool ExistsDataInNewRange { get; set; }

        /// <summary>
        /// Reads the formulas of the whole workbook once and derives both lists from that single
        /// read through the utility: the formulas belonging to a different project, and those
        /// eligible for adding pieces across sheets.
        /// </summary>
        public FormulaData GetWorkbookFormulas()
        {
            var data = new FormulaData();

            var sheetFormulas = ReportWorkbook.GetFormulas();

            data.DifferentProjectData = Util.FilterByDifferentProject(ReportWorkbook, sheetFormulas);
            data.AvailableFormulas = Util.FilterForAddPiecesAcrossSheets(ReportWorkbook, sheetFormulas);

            return data;
        }
        /// <summary>
        /// Keeps, in input order, the formulas whose last parameter ends with the Id of a selected
        /// property. The match is EndsWith, not equality, so an Id that is the tail of a longer
        /// name also matches. Formulas of any other function are dropped.
        /// </summary>
        public List<IFormula> FilterFormulasByProperty(List<IFormula> formulas, PropertiesToReport propertiesToReport)
        {
            var filteredFormulas = new List<IFormula>();
            // The three function names are resolved once per call and compared with each formula's
            // FuncName.
            var puf = PW_PieceProperty.GetName();
            var cpuf = PW_ControlPropertyFromObject.GetName();
            var cpucv = PW_ControlPropertyFromControlView.GetName();
            foreach (var formula in formulas)
            {
                // For piece-property formulas the last parameter is first passed through
                // UserProperties.GetParamName. Exists stops at the first selected property whose
                // Id ends the result, so this branch adds a formula at most once.
                if (formula.FuncName == puf
                    && propertiesToReport.PieceProperties.Exists(e =>
                        Logic.Util.UserProperties.GetParamName(formula.Params.Last().ToString()).EndsWith(e.Id) && e.Selected)
                )
                {
                    filteredFormulas.Add(formula);
                }

                if (formula.FuncName == cpuf
                    || formula.FuncName == cpucv)
                {
                    // Both control-property variants are tested on the raw text of the last
                    // parameter, with no normalisation.
                    if (propertiesToReport.ControlProperties.Exists(e => formula.Params.Last().ToString().EndsWith(e.Id) && e.Selected))
                    {
                        filteredFormulas.Add(formula);
                    }
                }
            }
            return filteredFormulas;
        }

        /// <summary>
        /// Builds the checklist of properties that the given piece reports: one entry per distinct
        /// property Id found in its piece-property and control-property formulas, every entry
        /// preselected and each list sorted by display name. A formula belongs to the piece when
        /// either its context piece name or its piece id-or-name equals the argument.
        /// </summary>
        public PropertiesToReport GetPropertiesToReport(List<IFormula> formulas, string piece)
        {
            var pieceProperties = new List<PropertyModel>();
            var controlProperties = new List<PropertyModel>();

            // Known piece property descriptors (standard piece columns, user properties and
            // template columns), searched by exact Id below to find a display name.
            var pieceProps = PiecesModel.CreateList().Concat(PieceUserPropertiesModel.CreateList()).Concat(PiecesTemplateModel.CreateList()).ToArray();
            // Control descriptors are matched by prefix against the raw parameter, so their Ids
            // act as column-name prefixes.
            var controlProps = DimensionsSentences.CreateColumns();

            var puf = PW_PieceProperty.GetName();
            var cpuf = PW_ControlPropertyFromObject.GetName();
            var cpucv = PW_ControlPropertyFromControlView.GetName();

            foreach (var formula in formulas)
            {
                if (formula.FuncName == puf)
                {
                    if (formula.Context.PieceName == piece || formula.Context.PieceIdOrName == piece)
                    {
                        var lastParam = formula.Params.Last().ToString();
                        var propId = Logic.Util.UserProperties.GetParamName(lastParam);
                        var propertyDesc = pieceProps.FirstOrDefault(e => e.Id.Equals(propId));
                        // Unknown Ids are skipped unless the raw parameter starts with one of the
                        // two user-property prefixes. Such properties are kept, with the Id
                        // doubling as the name.
                        if (propertyDesc == null
                            && !lastParam.StartsWith(Logic.Util.UserProperties.DeprecatedName)
                            && !lastParam.StartsWith(Logic.Util.UserProperties.DefaultName))
                        {
                            continue;
                        }

                        var propModel = new PropertyModel
                        {
                            Id = propId,
                            Name = propertyDesc != null ? propertyDesc.Name : propId,
                            Selected = true
                        };

                        // Duplicate Ids collapse to one entry. The name is derived from the Id
                        // alone, so it makes no difference which copy is kept.
                        if (pieceProperties.Exists(e => e.Id == propModel.Id)) continue;

                        pieceProperties.Add(propModel);
                    }
                }
                if (formula.FuncName == cpuf || formula.FuncName == cpucv)
                {
                    if (formula.Context.PieceName == piece || formula.Context.PieceIdOrName == piece)
                    {
                        var lastParam = formula.Params.Last().ToString();
                        // Removes every occurrence of the text, not only a leading one. Example:
                        // "CustomProperties.Gap" yields Id "Gap", and a parameter without that
                        // text keeps its full value as the Id.
                        var idProp = lastParam.Replace("CustomProperties.", "");
                        // The descriptor is looked up by prefix on the unstripped parameter. A
                        // formula whose parameter matches no control column contributes nothing.
                        var control = controlProps.FirstOrDefault(e => lastParam.StartsWith(e.Id));
                        if (control == null)
                        {
                            continue;
                        }

                        // When text was stripped, the stripped Id becomes the name; otherwise the
                        // column descriptor's name is used. "CustomProperties.Gap" is therefore
                        // shown as "Gap".
                        var propModel = new PropertyModel
                        {
                            Id = idProp,
                            Name = lastParam.Length > idProp.Length ? idProp : control.Name,
                            Selected = true
                        };

                        if (controlProperties.Exists(e => e.Id == propModel.Id)) continue;

                        controlProperties.Add(propModel);
                    }
                }
            }

            // OrderBy on strings uses the default comparer, which is culture-sensitive.
            return new PropertiesToReport
            {
                PieceProperties = pieceProperties.OrderBy(e=> e.Name).ToList(),
                ControlProperties = controlProperties.OrderBy(e=> e.Name).ToList()
            };
        }

        /// <summary>
        /// Checks whether spreading each source formula across the replacement pieces would reach
        /// cells that already hold data. Only the sheets listed in the first replacement's
        /// SheetIdsToCopy are examined, so replacements must not be empty. For each formula of the
        /// source piece whose property is selected, it probes consecutive slots from the formula
        /// cell: to the right when isColumn is true, downward otherwise.
        /// </summary>
        public bool OverwritesExistingData(string sourcePieceName, List<NewWorkbookInfo> replacements, PropertiesToReport propertiesToReport, bool isColumn)
        {
            var wb = ReportWorkbook;
            var sheets = wb.Sheets.Where(e => replacements[0].SheetIdsToCopy.Exists(id =>
                                              id == e.Id));
            int piecesCount = replacements.Count;

            foreach (var sheet in sheets)
            {
                try
                {
                    var sourceSheetFormulas = Util.FilterByProject(ReportWorkbook, sheet.GetFormulas(), sourcePieceName);
                    var formulasToReplace = FilterFormulasByProperty(sourceSheetFormulas, propertiesToReport);
                    foreach (var f in formulasToReplace)
                    {
                        var placeholderPosIndex = 0;
                        // There is one slot for the source plus one per replacement. Example with
                        // two replacements and merged lengths of 1: offsets 0, 1 and 2 are probed,
                        // while a slot merged over three cells moves the next probe three cells
                        // on. The last argument tells GetMergedLength whether the slot lies past
                        // the source cell.
                        for (var pieceIndex = 1; pieceIndex <= piecesCount + 1; pieceIndex++)
                        {
                            var length = 1;
                            if (isColumn)
                            {
                                length = sheet.GetMergedLength(f.RowIndex, f.ColumnIndex + placeholderPosIndex, isColumn, pieceIndex > 1);
                            }
                            else
                            {
                                length = sheet.GetMergedLength(f.RowIndex + placeholderPosIndex, f.ColumnIndex, isColumn, pieceIndex > 1);
                            }
                            // A length of -1 is taken to mean the new range holds data. The flag
                            // is set and the scan ends at the first such slot, without visiting
                            // further formulas or sheets.
                            if (length == -1)
                            {
                                ExistsDataInNewRange = true;
                                return true;
                            }
                            placeholderPosIndex += length;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure on one sheet is logged and counts as no overlap for that sheet;
                    // the scan continues with the next one.
                    Log.LogEntry(e);
                }
            }
            // Reached only when no probe returned -1, which also clears a true left by an earlier
            // call.
            ExistsDataInNewRange = false;
            return false;
        }

        /// <summary>
        /// For each replacement piece, writes a copy of every selected-property formula of the
        /// source piece into the next free slot beside its source cell, on each sheet listed by the
        /// first replacement. ReplaceFormulasAcrossSheets advances the positions in
        /// sourceCellsIndexes in place, so piece N lands after piece N-1 instead of on top of it.
        /// Cancellation is checked only between pieces.
        /// </summary>
        public async Task ReplaceInputAcrossSheets(List<IFormula> availableFormulas, string sourcePieceName, PropertiesToReport propertiesToReport, List<NewWorkbookInfo> replacements, CancellationToken token = default(CancellationToken), bool isColumn = true)
        {
            var wb = ReportWorkbook;
            var ds = wb.DataSource;
            var ctx = wb.Context;
            var activePiece = ctx.ActivePiece;
            var activePieceId = activePiece.Id;
            // Property filtering comes first and the project filter second. Their combined result
            // feeds the per-sheet lists, while formulasWithNoName feeds only the preparation step.
            var filteredFormulas = FilterFormulasByProperty(availableFormulas, propertiesToReport);
            var formulasToReplace = Util.FilterByProject(ReportWorkbook, filteredFormulas, sourcePieceName);
            var formulasWithNoName = Util.FilterIfNeedsNameUpdate(formulasToReplace);

            // Only connected workbooks that still had notifications enabled are captured, so the
            // finally block re-enables exactly those and leaves already silenced workbooks as they
            // were.
            var workbooksDisabledNotifications = ExcelApp.Workbooks.Where(e => e.IsConnected && !e.DisableNotifications).ToList();
            try
            {
                workbooksDisabledNotifications.ForEach(e => e.DisableNotifications = true);

                // Listening stays stopped while pieces are opened and cells are written.
                // StartListening runs only on the normal path at the end of the try block, not in
                // finally.
                await ds.StopListening();

                var obj = new List<IReportObject>();

                obj.AddRange(formulasWithNoName);

                // This is a deferred query, re-evaluated each time it is enumerated: here and
                // again once per replacement. The per-sheet lists built next are indexed by each
                // sheet's position in that enumeration, so every enumeration must yield the same
                // sheets in the same order.
                var sheetsToCopy = wb.Sheets.Where(e => replacements[0].SheetIdsToCopy.Exists(id =>
                                              id == e.Id));

                var sourceCellsIndexes = new List<List<UdfInfo>>();
                var sourceFormulas = new List<List<IFormula>>();
                foreach (var sheetToCopy in sheetsToCopy)
                {
                    var cellsIndexes = new List<UdfInfo>();
                    // Formulas are grouped by the sheet id they report to. A sheet without any
                    // still gets an empty entry, so the indexes stay aligned.
                    var formulasOnSheet = formulasToReplace.Where(x => x.ReportSheetId == sheetToCopy.Id).ToList();
                    sourceFormulas.Add(formulasOnSheet);
                    foreach (var formula in formulasOnSheet)
                    {
                        // Fresh UdfInfo objects are used because ReplaceFormulasAcrossSheets moves
                        // them forward after each piece, while the formulas keep their original
                        // cells.
                        cellsIndexes.Add(new UdfInfo() { Col = formula.ColumnIndex, Row = formula.RowIndex });
                    }
                    sourceCellsIndexes.Add(cellsIndexes);
                }

                // This value decides how objects are prepared and whether each replacement piece
                // is opened through OpenPieceCOM before its cells are computed.
                var updatableInActivePiece = Util.OnlyUpdatableInActivePiece(formulasToReplace);
                await Util.PrepareObjs(ReportWorkbook, obj, updatableInActivePiece);

                var increments = 1;
                foreach (var replacement in replacements)
                {
                    if (token.IsCancellationRequested) break;

                    var piece = replacement.PieceReplacement;

                    OnRestoreCursor?.Invoke(this, null);
                    // Status arrays have the layout [piece id, state, flag, current, total];
                    // "Done" and "error" messages leave out the last two entries.
                    NotifyStatus(new[] { piece.Id, "Processing", "true", "0", "0" });

                    try
                    {
                        // A piece that cannot be opened throws into the outer catch, which reports
                        // that piece as error and moves on. The positions are not advanced for the
                        // failed piece.
                        if (updatableInActivePiece
                            && !ds.OpenPieceCOM(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name, GetPieceName(piece.Id),
                                false))
                        {
                            throw new Exception("Could not open piece " + GetPieceName(piece.Id));
                        }

                        var sheetProgress = 0;

                        foreach (var sheet in sheetsToCopy)
                        {
                            try
                            {
                                // Sheets without matching formulas are skipped, because an empty
                                // list would give ReplaceFormulasAcrossSheets an inverted bounding
                                // box.
                                if (sourceFormulas[sheetProgress].Count > 0)
                                {
                                    await ReplaceFormulasAcrossSheets(piece, sourceFormulas[sheetProgress], sheet, increments, isColumn, sourceCellsIndexes[sheetProgress]);
                                }

                                // The counter is also the index into the per-sheet lists, so it
                                // has to move forward even for sheets with no formulas. It is
                                // advanced in the finally block, so an exception on a sheet does
                                // not shift the index for the sheets that follow.
                                // The total shown is every sheet in the workbook, not only the
                                // copied ones, so the progress may never reach the total.
                                NotifyStatus(new[] { piece.Id, "Processing", "true", (sheetProgress + 1).ToString(), wb.Sheets.Count.ToString() });
                            }
                            catch (Exception e)
                            {
                                Log.LogEntry(e);
                            }
                            finally
                            {
                                sheetProgress++;
                            }
                        }

                        NotifyStatus(new[] { piece.Id, "Done", "false" });
                        increments++;
                    }
                    catch (Exception e)
                    {
                        Log.LogEntry(e);
                        NotifyStatus(new[] { piece.Id, "error", "false" });
                    }
                }

                // Each cleanup step logs its own failure and does not stop the next. The selection
                // is cleared, the piece active before the run is reopened (as a template when it
                // is one), and the project is saved.
                Log.LogIfFails(() => ExcelApp.ClearSelection());
                Log.LogIfFails(() => ds.OpenPieceCOM(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name, GetPieceName(activePieceId), IsPieceTemplate(activePieceId)));
                Log.LogIfFails(() => ds.SaveProject(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name));

                await ds.StartListening();
            }
            finally
            {
                // Runs on success, failure and cancellation alike.
                workbooksDisabledNotifications.ForEach(e => e.DisableNotifications = false);
                NotifyFinish();
            }
        }

        /// <summary>
        /// Computes and inserts one piece's copy of a sheet's formulas. Each position is moved by
        /// the merged length measured there (in columns when isColumn is true, in rows otherwise)
        /// and written back into sourceCells, so the next piece starts from the new spot.
        /// formulasToReplaceInSheet and sourceCells are paired by index and must have the same
        /// length and order. The cells are packed into the smallest covering rectangle, which is
        /// inserted with its top-left corner at firstCol, firstRow.
        /// </summary>
        private async Task ReplaceFormulasAcrossSheets(PieceBase piece, List<IFormula> formulasToReplaceInSheet, IReportSheet currentSheet, int increments, bool isColumn, List<UdfInfo> sourceCells)
        {
            var table = new List<UdfInfo>();
            int firstRow = int.MaxValue;
            int firstCol = int.MaxValue;
            int lastRow = 0;
            int lastCol = 0;

            int i = 0;
            foreach (var f in formulasToReplaceInSheet)
            {
                var col = sourceCells[i].Col;
                var row = sourceCells[i].Row;

                var length = 0;
                
                // Example: if GetMergedLength returns 2 for row 4, column 2 and isColumn is true,
                // the cell moves to column 4, and the next piece measures from column 4.
                length += currentSheet.GetMergedLength(row, col, isColumn);

                if (isColumn)
                {
                    col += length;
                }
                else
                {
                    row += length;
                }

                sourceCells[i].Col = col;
                sourceCells[i].Row = row;

                // Rebuilds the formula with the replacement piece as input, preferring parameter
                // names where the formula has them.
                var udfParams = f.GetParamsPreferringNames();
                var replacedFormula = f.ReplaceInput(piece, udfParams);

                // The cached value is computed for the new position, and any error it carries is
                // appended to the formula text through AppendIfError.
                var cachedValue = await CreateCacheData(currentSheet, replacedFormula, col, row);
                var udf = FormulaString.ToStringUsingNames(replacedFormula, null);
                udf = FormulaString.AppendIfError(udf, cachedValue.Value, cachedValue.LastError);
                ReportWorkbook.UDF.AddUDFCacheValue(cachedValue);

                if (col > lastCol)
                {
                    lastCol = col;
                }

                if (row > lastRow)
                {
                    lastRow = row;
                }

                if (col < firstCol)
                {
                    firstCol = col;
                }

                if (row < firstRow)
                {
                    firstRow = row;
                }

                table.Add(new UdfInfo { Udf = udf, Col = col, Row = row });

                i++;
            }

            // Example: new cells at row 2, column 5 and row 5, column 5 give a 4 by 1 array
            // anchored at row 2, column 5; the entries for rows 3 and 4 stay null.
            var udfTable = new string[((lastRow + 1) - firstRow), ((lastCol + 1) - firstCol)];
            foreach (var u in table)
            {
                udfTable[u.Row - firstRow, u.Col - firstCol] = u.Udf;
            }

            // The insert type records, for undo, whether the preceding OverwritesExistingData call
            // found data in the target range.
            InsertType type = Logic.Undo.InsertType.MultiPiecesReport;
            if (ExistsDataInNewRange)
            {
                type = Logic.Undo.InsertType.MultiPiecesReportInsertData;
            }
            var udfTableObj = new UDFTable(table.Count(), udfTable);
            await currentSheet.InsertUDFTableAsync(udfTableObj, firstCol, firstRow, false, type, piece.Id);
        }

        /// <summary>
        /// Raised once per processed snapshot, with the 1-based position and the size of the list
        /// being processed.
        /// </summary>
        public event EventHandler<SnapshotProgress> OnSnapshotProgress;
        /// <summary>
        /// Raised each time a snapshot without an image gets the not-found picture instead.
        /// </summary>
        public event EventHandler OnSnapshotMissing;
        /// <summary>
        /// Entry point for a range typed against the active sheet. The parsed range and the
        /// workbook context form the filter that decides which formulas and snapshots take part,
        /// and missing snapshots are removed from the sheet.
        /// </summary>
        public async Task ReplaceInput(string rangeInput, List<ReplaceInfo> replacements, CancellationToken token = default(CancellationToken))
        {
            var ctx = ReportWorkbook.Context;
            var sheet = ReportWorkbook.ActiveSheet;
            var inputRange = sheet.ParseRange(rangeInput);
            var objFilter = new ReportObjectFilterByRangeAndProjectAndNoSnaps(inputRange, ctx);
            await ReplaceInput(sheet, inputRange, replacements, objFilter, MissingSnapshotBehaviorOpts.RemoveImageFromSheet, token);
        }

        /// <summary>
        /// Replaces each filtered formula and snapshot of the sheet once per replacement piece.
        /// Formulas go to each replacement's Destiny range, while snapshots are updated in place on
        /// the same sheet. Nothing is written when replacements is empty. When the filter leaves
        /// neither formulas nor snapshots, every replacement is reported as an error and logged
        /// instead. Cancellation is checked before and after opening each piece.
        /// </summary>
        public async Task ReplaceInput(IReportSheet sheet, RangeSelection inputRange, List<ReplaceInfo> replacements, IReportObjectFilter objFilter, MissingSnapshotBehaviorOpts missingSnapOpt = MissingSnapshotBehaviorOpts.RemoveImageFromSheet, CancellationToken token = default(CancellationToken))
        {
            var workbook = ReportWorkbook;
            var formulas = objFilter.Filter(sheet.GetFormulas()).ToList().ConvertAll(e => (IFormula)e);
            var formulasWithNoName = Util.FilterIfNeedsNameUpdate(formulas);
            var snaps = objFilter.Filter(sheet.GetSnaps()).ToList();

            var datasource = workbook.DataSource;
            var ctx = workbook.Context;
            var activePiece = ctx.ActivePiece;
            var activePieceId = activePiece.Id;

            var workbooksDisabledNotifications = ExcelApp.Workbooks.Where(e => e.IsConnected && !e.DisableNotifications).ToList();
            // This default applies only if the try block throws before the current mode is read;
            // otherwise the real mode is restored in finally.
            var interactiveModeBackup = true;
            try
            {
                workbooksDisabledNotifications.ForEach(e => e.DisableNotifications = true);

                interactiveModeBackup = ExcelApp.InteractiveMode;
                // Interactive mode stays off for the whole run and is restored in finally.
                ExcelApp.InteractiveMode = false;
                await datasource.StopListening();
                if (formulas.Count > 0 || snaps.Count > 0)
                {
                    if (replacements.Count > 0)
                    {
                        OnRestoreCursor?.Invoke(this, null);
                        var obj = new List<IReportObject>();
                        obj.AddRange(formulasWithNoName);
                        obj.AddRange(snaps);
                        await Util.PrepareObj(workbook, obj);
                        var updatableInActivePiece = Util.OnlyUpdatableInActivePiece(formulas);
                        foreach (var replacement in replacements)
                        {
                            if (token.IsCancellationRequested) break;

                            try
                            {
                                NotifyStatus(new[] { replacement.Piece.Id, "Processing", "true", "0", "0" });
                                var piece = GetPieceName(replacement.Piece.Id);
                                // The replacement piece is opened whenever there are snapshots;
                                // for formulas, only when they are updatable in the active piece
                                // alone.
                                if (updatableInActivePiece || snaps.Count > 0)
                                {
                                    if (!datasource.OpenPieceCOM(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name, piece,
                                        false))
                                    {
                                        throw new Exception("Unable to change piece " + piece);
                                    }
                                }

                                if (token.IsCancellationRequested) break;

                                if (formulas.Count > 0)
                                {
                                    await ReplaceInput(inputRange, formulas, replacement, sheet, token);
                                }

                                // The same sheet is passed as both source and target, so the
                                // snapshot pictures are replaced where they already stand.
                                await ReplaceSnaps(replacement.Piece, sheet, sheet, snaps.ConvertAll(e => (PWSnap)e), missingSnapOpt);
                                NotifyStatus(new[] { replacement.Piece.Id, "Done", "false" });
                            }
                            catch (Exception e)
                            {
                                // A failed piece is reported with zero progress, and the loop
                                // continues with the next replacement.
                                NotifyStatus(new[] { replacement.Piece.Id, "error", "false", "0", "0" });
                                Log.LogEntry(e);
                            }
                        }
                    }
                }
                else
                {
                    // Reached when the filter found nothing at all; no replacement is attempted.
                    foreach (var replacement in replacements)
                    {
                        NotifyStatus(new[] { replacement.Piece.Id, "error", "false", "0", "0" });
                        Log.LogEntry(LoggingLevelType.Info, " : No formulas of " + replacement.Piece.BaseName + " for the open project were found.");
                    }
                }

                Log.LogIfFails(() => ExcelApp.ClearSelection());
                Log.LogIfFails(() => datasource.OpenPieceCOM(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name, GetPieceName(activePieceId), IsPieceTemplate(activePieceId)));
                Log.LogIfFails(() => datasource.SaveProject(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name));

                await datasource.StartListening();
            }
            finally
            {
                workbooksDisabledNotifications.ForEach(e => e.DisableNotifications = false);
                ExcelApp.InteractiveMode = interactiveModeBackup;
                NotifyFinish();
            }
        }

        /// <summary>
        /// Builds one piece's copy of the formulas as a table keyed by each formula's offset from
        /// the input range's top-left cell, then inserts it at the top-left cell of the
        /// replacement's Destiny. The table is sized from CalculateCellRange's last column and row
        /// indexes, so every offset must fall inside those bounds. Cancellation stops building
        /// cells, but the cells built so far are still inserted.
        /// </summary>
        public async Task ReplaceInput(RangeSelection inputRange, List<IFormula> formulas, ReplaceInfo replacement, IReportSheet sheet, CancellationToken token = default(CancellationToken))
        {
            var piece = replacement.Piece;
            var destiny = sheet.ParseRange(replacement.Destiny);
            var formulasSize = CalculateCellRange(inputRange, formulas);
            var cols = formulasSize.IndexLastColumn;
            var rows = formulasSize.IndexLastRow;
            var udfTable = new string[rows, cols];
            var udfCachedValues = new List<UDFData>();
            int firstRow = int.MaxValue;
            int firstCol = int.MaxValue;
            foreach (var f in formulas)
            {
                if (f.ColumnIndex < firstCol)
                {
                    firstCol = f.ColumnIndex;
                }

                if (f.RowIndex < firstRow)
                {
                    firstRow = f.RowIndex;
                }
            }


            foreach (var formula in formulas)
            {
                if (token.IsCancellationRequested) break;

                var udfParams = formula.GetParamsPreferringNames();
                var newformula = formula.ReplaceInput(piece, udfParams);

                // Example: an input range starting at row 10, column 2 and a formula at row 12,
                // column 3 give offsets 2 and 1. With Destiny starting at row 20, column 5, the
                // cached value is computed for row 22, column 6 and the text goes to udfTable[2,
                // 1].
                int rowPosIndex = formula.RowIndex - inputRange.IndexFirstRow;
                int colPosIndex = formula.ColumnIndex - inputRange.IndexFirstColumn;

                var row = rowPosIndex + destiny.IndexFirstRow;
                var col = colPosIndex + destiny.IndexFirstColumn;

                var cachedValue = await CreateCacheData(sheet, newformula, col, row);
                udfCachedValues.Add(cachedValue);
                var udf = FormulaString.ToStringUsingNames(newformula, null);
                udf = FormulaString.AppendIfError(udf, cachedValue.Value, cachedValue.LastError);
                udfTable[rowPosIndex, colPosIndex] = udf;
            }

            // Cached values are registered only after every cell has been built, so an exception
            // while building leaves the workbook's UDF cache untouched for this piece.
            foreach (var cachedValue in udfCachedValues)
            {
                ReportWorkbook.UDF.AddUDFCacheValue(cachedValue);
            }

            // Removing the handler before adding it keeps a single subscription, even if an
            // earlier call left it attached; finally detaches it once the insert ends.
            sheet.OnInsertProgress -= OnInsertProgress;
            sheet.OnInsertProgress += OnInsertProgress;
            try
            {
                var udfTableObj = new UDFTable(formulas.Count(), udfTable);
                await sheet.InsertUDFTableAsync(
                    udfTableObj,
                    destiny.IndexFirstColumn,
                    destiny.IndexFirstRow,
                    false,
                    Logic.Undo.InsertType.MultiPiecesReport,
                    replacement.Piece.Id);
                NotifyStatus(new[] { piece.Id, "Done", "false" });
            }
            finally
            {
                sheet.OnInsertProgress -= OnInsertProgress;
            }
        }

        /// <summary>
        /// Forwards snapshot progress to OnSnapshotProgress subscribers, if any.
        /// </summary>
        private void NotifySnapshotProgress(int current, int total)
        {
            OnSnapshotProgress?.Invoke(this, new SnapshotProgress { Current = current, Total = total });
        }

        private void NotifyMissingSnap()
        {
            OnSnapshotMissing?.Invoke(this, null);
        }


        public IExcelAsyncUtil ExcelAsyncUtil { get; set; }
        /// <summary>
        /// The Excel application wrapper used to enumerate workbooks, toggle interactive mode,
        /// clear the selection and create new workbooks.
        /// </summary>
        public IObmeVo ExcelApp { get; set; }
        private IFileService FileService { get; set; }
        /// <summary>
        /// Shared helpers that do the filtering, object preparation, cache creation and piece-name
        /// lookups for every workflow here.
        /// </summary>
        private MultipieceUtils Util { get; set; }
        private DataSourceSnapUtil DataSourceSnap { get; set; }
        private IFormulaString FormulaString { get; set; }
        /// <summary>
        /// Copies whole sheets, either to the end of this workbook or into another workbook.
        /// </summary>
        private ICopy Copy { get; set; }
        public IExcelTask ExcelTask { get; set; }

        /// <summary>
        /// OnFinish is raised at the end of each bulk operation from its finally block; OnUpdate
        /// carries the arrays built by NotifyStatus; OnError accompanies each "error" status.
        /// </summary>
        public event EventHandler OnFinish;
        public event EventHandler<string[]> OnUpdate;
        public event EventHandler OnRestoreCursor;
        public event EventHandler<ProgressReport> OnProgress;
        public event EventHandler<Exception> OnError;

        /// <summary>
        /// Builds its own collaborators and takes the application from ObmeVoApp.App.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public MultiPieceReportLogic(IReportWorkbook workbook) : base(workbook)
        {
            ExcelTask = new ExcelTask();
            ExcelAsyncUtil = new ExcelAsyncUtilImp();
            ExcelApp = ObmeVoApp.App;
            FileService = new FileService();
            Util = new MultipieceUtils();
            DataSourceSnap = new DataSourceSnapUtil(workbook);
            FormulaString = new FormulaString();
            Copy = new Copy();
        }

        /// <summary>
        /// Receives the application, formula-string helper, copier and file service from the
        /// caller; the utilities are still created here.
        /// </summary>
        public MultiPieceReportLogic(IReportWorkbook workbook, IObmeVo app, IFormulaString formulaString, ICopy copy, IFileService fileService) : base(workbook)
        {
            ExcelTask = new ExcelTask();
            ExcelApp = app;
            Util = new MultipieceUtils();
            DataSourceSnap = new DataSourceSnapUtil(workbook);
            FormulaString = formulaString;
            Copy = copy;
            FileService = fileService;
        }

        public RangeSelection CalculateCellRange(RangeSelection rannge, List<IFormula> formulas)
        {
            return RangeSelection.CalculateCellRange(rannge, formulas);
        }


        /// <summary>
        /// These three lookups delegate to the utility with this workbook and the base class's data
        /// source.
        /// </summary>
        public async Task<List<PiecesPerSheet>> DetermineWorkbookPieces()
        {
            return await Util.DetermineWorkbookPieces(ReportWorkbook, DataSource);
        }

        public async Task<List<PiecesPerSheet>> DetermineSheetPieces()
        {
            return await Util.DetermineSheetPieces(ReportWorkbook, DataSource);
        }

        public async Task<List<PieceBase>> GetPieceList()
        {
            return await Util.GetPieceList(ReportWorkbook, DataSource);
        }

        /// <summary>
        /// Returns the active sheet's formulas, unfiltered.
        /// </summary>
        public List<IFormula> GetAllFormulas()
        {
            var sheet = ReportWorkbook.ActiveSheet;
            return sheet.GetFormulas();
        }

        public WorkbookContext GetWorkbookContext()
        {
            return ReportWorkbook.Context;
        }



        /// <summary>
        /// Re-targets one snapshot at the given piece. It rewrites the snapshot's context, resolves
        /// the matching ids from the data source, renames the picture and then fetches the image
        /// for the new context. The context is rewritten first because the lookups and the image
        /// fetch receive the snapshot as changed by then.
        /// </summary>
        private async Task ReplaceSnapData(PieceBase piece, PWSnap pwsnap, IReportSheet sheet)
        {
            pwsnap.Context.Piece = piece.Id;
            pwsnap.Context.PieceIdOrName = piece.Id;
            pwsnap.Context.PieceName = piece.BaseName;
            // Report-item snapshots re-resolve only their snapshot id. Other snapshots resolve
            // their control view by name first, then the snapshot id.
            if (pwsnap.RI)
            {
                pwsnap.Context.ReportItemSnapshot = await DataSourceSnap.GetSnapshotId(pwsnap);
                pwsnap.Id = pwsnap.RenamePicture(pwsnap.Id);
            }
            else
            {
                // The name is read before ControlView is overwritten, and GetControlViewId
                // resolves against it.
                var originalCv = pwsnap.Context.ControlViewName;
                try
                {
                    pwsnap.Context.ControlView = await DataSourceSnap.GetControlViewId(pwsnap, originalCv);
                    pwsnap.Context.ControlViewSnapshot = await DataSourceSnap.GetSnapshotId(pwsnap);
                }
                catch (Exception)
                {
                    // If either lookup fails, both ids are cleared together, and the picture is
                    // renamed regardless in finally.
                    pwsnap.Context.ControlView = string.Empty;
                    pwsnap.Context.ControlViewSnapshot = string.Empty;
                }
                finally
                {
                    pwsnap.Id = pwsnap.RenamePicture(pwsnap.Id);
                }

            }

            try
            {
                pwsnap.Source = await sheet.GetOnlyImage(pwsnap);
            }
            catch (Exception)
            {
                // A failed image fetch leaves Source null, which ReplaceSnaps handles like a
                // missing snapshot.
                pwsnap.Source = null;
            }
        }

        /// <summary>
        /// Re-targets every snapshot listed on newSheet, fetching images through sheet, and removes
        /// those whose image is not found.
        /// </summary>
        public async Task ReplaceSnaps(PieceBase piece, IReportSheet newSheet, IReportSheet sheet)
        {
            await ReplaceSnaps(piece, newSheet, sheet, newSheet.ListSnap);
        }

        /// <summary>
        /// Handles snapshots one at a time. A failure on one is logged and the rest still run, but
        /// no progress is reported for the failed one.
        /// </summary>
        private async Task ReplaceSnaps(PieceBase piece, IReportSheet newSheet, IReportSheet sheet, List<PWSnap> snaps, MissingSnapshotBehaviorOpts missingSnapOpt = MissingSnapshotBehaviorOpts.RemoveImageFromSheet)
        {
            for (int i = 0; i < snaps.Count; i++)
            {
                try
                {
                    var s = snaps[i];
                    // The Id is captured before ReplaceSnapData renames the picture, because the
                    // sheet still knows the snapshot by its old Id.
                    var backupId = s.Id;

                    await ReplaceSnapData(piece, s, sheet);

                    // Three outcomes. With an image found, the snapshot is updated. Without one,
                    // it either gets the not-found picture and OnSnapshotMissing is raised, or it
                    // is removed, depending on missingSnapOpt.
                    if (s.Source != null)
                    {
                        newSheet.UpdateSnap(backupId, s);
                    }
                    else if (missingSnapOpt == MissingSnapshotBehaviorOpts.PlaceNotFoundImage)
                    {
                        newSheet.PlaceNotFoundImageInSnap(backupId, s);
                        NotifyMissingSnap();
                    }
                    else
                    {
                        newSheet.RemoveSnap(backupId);
                    }

                    NotifySnapshotProgress(i + 1, snaps.Count);
                }
                catch (Exception e)
                {
                    Log.LogEntry(e);
                }
            }
        }

        /// <summary>
        /// Delegates to the utility to compute the cached result of a formula placed at the given
        /// column and row of the sheet.
        /// </summary>
        public async Task<UDFData> CreateCacheData(IReportSheet report, IFormula f, int indexCol, int indexRow)
        {
            return await Util.CreateCacheData(report, f, indexCol, indexRow);
        }

        /// <summary>
        /// Passes each formula's first and last column and row to the selection's Contains, so a
        /// formula spanning several cells is judged by its whole span.
        /// </summary>
        private List<IFormula> GetSelectedFormulas(IReportSheet sheet, RangeSelection selection)
        {
            return sheet.GetFormulas().Where(e => selection.Contains(e.Cell.ColumnFirst, e.Cell.RowFirst, e.Cell.ColumnLast, e.Cell.RowLast)).ToList();
        }

        /// <summary>
        /// Runs synchronously; it parses the range text against the active sheet before filtering.
        /// </summary>
        public List<IFormula> GetSelectedFormulasAsync(string rangeInput)
        {
            var sheet = ReportWorkbook.ActiveSheet;
            var selection = sheet.ParseRange(rangeInput);
            return GetSelectedFormulas(sheet, selection);
        }

        /// <summary>
        /// Piece names are resolved through the utility; the second overload searches a supplied
        /// piece list by id or name.
        /// </summary>
        public string GetPieceName(string pieceId)
        {
            return Util.GetPieceName(ReportWorkbook, pieceId);
        }

        public string GetPieceName(List<PieceBase> pieces, string pieceIdOrName)
        {
            return Util.GetPieceName(ReportWorkbook, pieces, pieceIdOrName);
        }

        public bool IsPieceTemplate(string pieceId)
        {
            return Util.IsPieceTemplate(ReportWorkbook, pieceId);
        }

        public void NotifyFinish()
        {
            OnFinish?.Invoke(this, null);
        }

        /// <summary>
        /// Publishes the array to OnUpdate. When its second element is "error", OnError also
        /// receives an exception naming the first element; an array shorter than two elements is
        /// only published.
        /// </summary>
        private void NotifyStatus(string[] args)
        {
            OnUpdate?.Invoke(this, args);
            if (args.Length >= 2 && args[1] == "error")
            {
                OnError?.Invoke(this, new Exception("Error replacing piece " + args[0]));
            }
        }

        /// <summary>
        /// Forwards the sheet's insert progress unchanged to OnProgress and also turns it into a
        /// Processing status for the piece the report names.
        /// </summary>
        public void OnInsertProgress(object sender, ProgressReport e)
        {
            OnProgress?.Invoke(this, e);
            NotifyStatus(new[] { e.PieceID, "Processing", "true", e.IndexProgress.ToString(), e.TotalProgress.ToString() });
        }

        /// <summary>
        /// Turns a control-view property formula into the equivalent object property formula by
        /// looking up the view's dimension in the data source; any other formula is returned
        /// unchanged. The new formula keeps the original cell, indexes, context, sheet id, value
        /// and last error, and its context then receives the dimension's feature and control names.
        /// On failure the problem is logged at Info level and the original formula is returned.
        /// </summary>
        public async Task<IFormula> FilterCVFormula(IFormula f)
        {
            var ds = ReportWorkbook.DataSource;
            var formula = f;
            if (formula is PW_ControlPropertyFromControlView)
            {
                try
                {
                    var dim = await ds.GetControlViewDimension(formula.Context.Workspace, formula.Context.Project, formula.Context.Piece, formula.Context.ControlView, formula.Context.Control);
                    var icClient = ReportWorkbook.UDF.InspectorCached;
                    // Argument order is workspace, project, piece, object name, control, then the
                    // original's PropertyParam read by reflection. If that property is absent,
                    // GetProperty returns null, the call fails, and the catch below handles it.
                    var udfParams = new object[] { formula.Context.Workspace, formula.Context.Project, formula.Context.Piece, dim.ObjectName, dim.Control, formula.GetType().GetProperty("PropertyParam").GetValue(formula) };
                    var args = formula.CopyArguments(udfParams);

                    formula = new PW_ControlPropertyFromObject(icClient, args)
                    {
                        Cell = formula.Cell,
                        ColumnIndex = formula.ColumnIndex,
                        Context = formula.Context,
                        ReportSheetId = formula.ReportSheetId,
                        RowIndex = formula.RowIndex,
                        Value = formula.Value,
                        LastError = formula.LastError
                    };
                    formula.Context.FeatureName = dim.ObjectName;
                    formula.Context.ControlName = dim.Control;
                }
                catch (Exception e)
                {
                    Log.LogEntry(LoggingLevelType.Info, "Error - Transform ControlView udf to Object property udf. " + e.Message);
                }
            }
            return formula;
        }

        /// <summary>
        /// Counts the formulas on the given sheet that belong to a different project.
        /// </summary>
        public int GetDifferentProjectCount(IReportSheet sourceSheet)
        {
            return Util.FilterByDifferentProject(ReportWorkbook, sourceSheet.GetFormulas()).Count;
        }

        /// <summary>
        /// Scans the whole workbook and returns, for each sheet that has formulas from a different
        /// project, the first such formula.
        /// </summary>
        public List<IFormula> GetDifferentProjectData()
        {
            var wb = ReportWorkbook;
            var inspector = wb.DataSource;
            var version = inspector.GetVersion();
            var activePiece = wb.Context.ActivePiece;
            var piece = activePiece.Id;
            var sheetsWorkbook = wb.GetFormulas();
            var differentProjectData = Util.FilterByDifferentProject(ReportWorkbook, sheetsWorkbook);

            // GroupBy keeps groups in order of first appearance, so the result follows the
            // workbook's formula order.
            return differentProjectData.GroupBy(x => x.ReportSheetId).Select(x => x.First()).ToList();
        }

        /// <summary>
        /// Creates one new workbook per replacement piece. Each holds copies of the sheets named by
        /// the first replacement's SheetIdsToCopy, with formulas and snapshots re-targeted at that
        /// piece, and is saved under the replacement's NewWorkbookName and closed. Unlike
        /// ReplaceInputAcrossSheets, formulas are filtered by project only, not by selected
        /// property.
        /// </summary>
        public async Task ReplaceInputInNewWorkbook(List<NewWorkbookInfo> replacements, CancellationToken token = default(CancellationToken))
        {
            var wb = ReportWorkbook;
            var ds = wb.DataSource;
            // The version is read once and registered on every new workbook.
            var sourceVersion = wb.DataSource.GetVersion();
            var ctx = wb.Context;
            var activePiece = ctx.ActivePiece;
            var activePieceId = activePiece.Id;

            var sheetFormulas = wb.GetFormulas();
            var formulasToReplace = Util.FilterByProject(ReportWorkbook, sheetFormulas);
            var formulasWithNoName = Util.FilterIfNeedsNameUpdate(formulasToReplace);

            var workbooksDisabledNotifications = ExcelApp.Workbooks.Where(e => e.IsConnected && !e.DisableNotifications).ToList();
            var interactiveModeBackup = true;

            try
            {
                interactiveModeBackup = ExcelApp.InteractiveMode;
                ExcelApp.InteractiveMode = false;
                workbooksDisabledNotifications.ForEach(e => e.DisableNotifications = true);
                await ds.StopListening();

                var obj = new List<IReportObject>();
                obj.AddRange(formulasWithNoName);
                obj.AddRange(wb.GetSnaps());

                var sheetsToCopy = wb.Sheets.Where(e => replacements[0].SheetIdsToCopy.Exists(id =>
                                              id == e.Id));
                // Materialised once, so whether any copied sheet has snapshots is decided before
                // the first piece is processed.
                var sheetsWithSnaps = sheetsToCopy.Where(x => x.GetSnaps().Count > 0).ToList();

                var updatableInActivePiece = Util.OnlyUpdatableInActivePiece(formulasToReplace);
                // Having snapshots requires pieces to be opened, just as formulas that are
                // updatable only in the active piece do.
                await Util.PrepareObjs(ReportWorkbook, obj, updatableInActivePiece || sheetsWithSnaps.Count() > 0);

                foreach (var replacement in replacements)
                {
                    if (token.IsCancellationRequested) break;

                    var piece = replacement.PieceReplacement;

                    OnRestoreCursor?.Invoke(this, null);
                    NotifyStatus(new[] { piece.Id, "Processing", "true", "0", "0" });

                    try
                    {
                        // Optimization
                        if (updatableInActivePiece || sheetsWithSnaps.Count() > 0)
                        {
                            if (!ds.OpenPieceCOM(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name, GetPieceName(piece.Id),
                                false))
                            {
                                throw new Exception("Could not open piece " + GetPieceName(piece.Id));
                            }
                        }

                        IReportSheet defaultSheet = null;

                        // The new workbook's first sheet gets a random name while the source
                        // sheets are copied in, and it is deleted afterwards, so the saved file
                        // holds only the copied sheets.
                        var newWb = ExcelApp.CreateWorkbook();
                        if (newWb.Sheets.Count > 0)
                        {
                            defaultSheet = newWb.Sheets.First();
                            var sheetName = CreateUniqueSheetName();
                            defaultSheet.Rename(sheetName);
                        }

                        // Project data and the report source are taken from the source workbook
                        // and its active context before any sheet is copied.
                        newWb.ProjectData = wb.ProjectData;
                        newWb.RegisterReportSource(ctx.ActiveWorkspace.FullPath, ctx.ActiveWorkspace.Id, ctx.ActiveProject.Id, ctx.ActiveProject.Name, sourceVersion);

                        var sheetProgress = 0;
                        foreach (var sheet in sheetsToCopy)
                        {
                            // The copy is outside the inner try blocks. If it fails, the outer
                            // catch reports the piece as error and skips its remaining steps,
                            // including saving.
                            var newSheet = await CopySheetNewWorkbook(newWb, sheet);
                            try
                            {
                                // Formulas are read again from the source sheet for each piece.
                                // Formula and snapshot replacement have separate try blocks, so a
                                // failure in one still lets the other run.
                                var sourceSheetFormulas = Util.FilterByProject(ReportWorkbook, sheet.GetFormulas());
                                await ReplaceFormulasInSheet(piece, newWb, newSheet, sourceSheetFormulas, sheet);
                                // The counter advances only after the formulas were replaced, and
                                // the total shown is the source workbook's full sheet count.
                                sheetProgress += 1;
                                NotifyStatus(new[] { piece.Id, "Processing", "true", sheetProgress.ToString(), wb.Sheets.Count.ToString() });
                            }
                            catch (Exception e)
                            {
                                Log.LogEntry(e);
                            }

                            try
                            {
                                await ReplaceSnaps(piece, newSheet, sheet);
                            }
                            catch (Exception e)
                            {
                                Log.LogEntry(e);
                                Log.LogEntry("Snaps > WKReplace", e);
                            }
                        }

                        if (defaultSheet != null)
                        {
                            defaultSheet.Delete();
                        }

                        SaveNewWorkbook(newWb, replacement.NewWorkbookName);
                        newWb.Close(false);

                        NotifyStatus(new[] { piece.Id, "Done", "false" });
                        defaultSheet = null;
                    }
                    catch (Exception e)
                    {
                        Log.LogEntry(e);
                        NotifyStatus(new[] { piece.Id, "error", "false" });
                    }
                }

                Log.LogIfFails(() => ExcelApp.ClearSelection());
                Log.LogIfFails(() => ds.OpenPieceCOM(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name, GetPieceName(activePieceId), IsPieceTemplate(activePieceId)));
                Log.LogIfFails(() => ds.SaveProject(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name));

                await ds.StartListening();
            }
            finally
            {
                ExcelApp.InteractiveMode = interactiveModeBackup;
                workbooksDisabledNotifications.ForEach(e => e.DisableNotifications = false);
                NotifyFinish();
            }
        }

        public async Task<IReportSheet> CopySheetNewWorkbook(IReportWorkbook newWb, IReportSheet sheet)
        {
            return await Copy.CopySheetAtTheEnd(sheet, newWb);
        }

        /// <summary>
        /// A GUID without hyphens is 32 hex characters; cutting it to 30 keeps it under Excel's
        /// 31-character limit for sheet names, so this check always succeeds for that format.
        /// </summary>
        private string CreateUniqueSheetName()
        {
            var sheetName = Guid.NewGuid().ToString().Replace("-", "");
            if (sheetName.Length > 30)
            {
                sheetName = sheetName.Substring(0, 30);
            }

            return sheetName;
        }

        /// <summary>
        /// Saves the new workbook in the source workbook's folder, in the source's file format,
        /// named workbookName plus the source's extension. A null or empty name saves with a null
        /// path instead. When neither Path nor DefaultPath is set, the bare file name is used.
        /// </summary>
        public void SaveNewWorkbook(IReportWorkbook newWb, string workbookName)
        {
            var sourceWB = ReportWorkbook;

            if (string.IsNullOrEmpty(workbookName))
            {
                newWb.Save(null);
                return;
            }
            var format = sourceWB.GetFileFormat();
            var extension = GetNewWorkbookExtension();
            var path = sourceWB.Path ?? sourceWB.DefaultPath;

            var newPath = workbookName + extension;
            if (!string.IsNullOrEmpty(path))
            {
                // Example: path "D:\out", name "PieceA" and extension ".xlsx" give
                // "D:\out\PieceA.xlsx"; a path already ending in a backslash gets no second one.
                newPath = (path.EndsWith(@"\") ? path : path + @"\") + newPath;
            }

            // The candidate path goes through FindValidName with the file service, and the
            // returned path is the one saved.
            newPath = Util.FindValidName(FileService, newPath);

            newWb.Save(newPath, format, true);
        }

        /// <summary>
        /// Uses the source workbook's own extension when its name has one, for example ".xlsm" for
        /// "report.xlsm"; a name without an extension falls back to ".xlsx".
        /// </summary>
        private string GetNewWorkbookExtension()
        {
            var extension = ".xlsx";
            var name = ReportWorkbook.GetName();
            if (!string.IsNullOrEmpty(extension))
            {
                var workbookExtension = Path.GetExtension(name);
                if (!string.IsNullOrEmpty(workbookExtension))
                {
                    extension = workbookExtension;
                }
            }
            return extension;
        }

        /// <summary>
        /// Packs cells the same way as ReplaceFormulasAcrossSheets, with three differences: each
        /// formula keeps its original cell, the cached values go into the new workbook's UDF cache,
        /// and the insert uses the ResetCells type. It then waits for that workbook's cache before
        /// returning. With an empty list, firstRow stays int.MaxValue and an array dimension is
        /// negative, so creating the array throws an OverflowException, which the caller logs.
        /// </summary>
        private async Task ReplaceFormulasInSheet(PieceBase piece, IReportWorkbook newWb, IReportSheet newSheet, List<IFormula> formulasToReplaceInSheet, IReportSheet currentSheet)
        {
            var table = new List<UdfInfo>();
            int firstRow = int.MaxValue;
            int firstCol = int.MaxValue;
            int lastRow = 0;
            int lastCol = 0;
            foreach (var f in formulasToReplaceInSheet)
            {
                var col = f.Cell.ColumnFirst;
                var row = f.Cell.RowFirst;

                var udfParams = f.GetParamsPreferringNames();
                var replacedFormula = f.ReplaceInput(piece, udfParams);

                // The cache is computed against the copied sheet, at the same coordinates the
                // formula has in the source.
                var cachedValue = await CreateCacheData(newSheet, replacedFormula, col, row);
                newWb.UDF.AddUDFCacheValue(cachedValue);
                var udf = FormulaString.ToStringUsingNames(replacedFormula, null);
                udf = FormulaString.AppendIfError(udf, cachedValue.Value, cachedValue.LastError);

                if (col > lastCol)
                {
                    lastCol = col;
                }

                if (row > lastRow)
                {
                    lastRow = row;
                }

                if (col < firstCol)
                {
                    firstCol = col;
                }

                if (row < firstRow)
                {
                    firstRow = row;
                }

                table.Add(new UdfInfo { Udf = udf, Col = col, Row = row });
            }

            var udfTable = new string[((lastRow + 1) - firstRow), ((lastCol + 1) - firstCol)];
            foreach (var u in table)
            {
                udfTable[u.Row - firstRow, u.Col - firstCol] = u.Udf;
            }

            var udfTableObj = new UDFTable(table.Count(), udfTable);
            await newSheet.InsertUDFTableAsync(udfTableObj, firstCol, firstRow, false, Logic.Undo.InsertType.MultiPiecesReportResetCells, piece.Id);
            await Util.WaitForCache(new List<IReportWorkbook> { newWb });
        }


        /// <summary>
        /// For each replacement piece, copies the source sheet to the end of this workbook and
        /// re-targets the copy's formulas and snapshots at that piece. Replacements whose piece is
        /// a PieceTemplate are skipped without any status. The private overload wraps each piece in
        /// its own try block, so one failure does not stop the rest.
        /// </summary>
        public async Task ReplaceInputInNewSheet(IReportSheet sourceSheet, List<NewSheetInfo> replacements, CancellationToken token = default(CancellationToken))
        {
            var ctx = ReportWorkbook.Context;
            var activePiece = ctx.ActivePiece;
            var activePieceId = activePiece.Id;
            var ds = ReportWorkbook.DataSource;

            // The source sheet's formulas, filtered by the context's project, are read once and
            // reused for every copy.
            var formulas = Util.FilterByProject(ReportWorkbook, sourceSheet.GetFormulas());
            var snaps = sourceSheet.GetSnaps();
            var formulasWithNoName = Util.FilterIfNeedsNameUpdate(formulas);

            var workbooksDisabledNotifications = ExcelApp.Workbooks.Where(e => e.IsConnected && !e.DisableNotifications).ToList();
            // Restored as false if the try block throws before the real mode is read.
            var interactiveModeBackup = false;

            try
            {
                workbooksDisabledNotifications.ForEach(e => e.DisableNotifications = true);

                interactiveModeBackup = ExcelApp.InteractiveMode;
                ExcelApp.InteractiveMode = false;
                await ds.StopListening();

                var obj = new List<IReportObject>();
                obj.AddRange(formulasWithNoName);
                obj.AddRange(snaps);
                var updatableInActivePiece = Util.OnlyUpdatableInActivePiece(formulas);
                await Util.PrepareObjs(ReportWorkbook, obj, updatableInActivePiece || snaps.Count() > 0);

                OnRestoreCursor?.Invoke(this, null);

                foreach (var replacement in replacements)
                {
                    if (token.IsCancellationRequested) break;

                    if (replacement.PieceBase is PieceTemplate) continue;

                    NotifyStatus(new[] { replacement.PieceBase.Id, "Processing", "true", "0", "0" });

                    await ReplaceInputInNewSheet(formulas, sourceSheet, replacement, updatableInActivePiece, snaps.Count);
                }

                Log.LogIfFails(() => ExcelApp.ClearSelection());
                Log.LogIfFails(() => ds.OpenPieceCOM(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name, GetPieceName(activePieceId), IsPieceTemplate(activePieceId)));
                Log.LogIfFails(() => ds.SaveProject(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name));

                await ds.StartListening();
            }
            finally
            {
                workbooksDisabledNotifications.ForEach(e => e.DisableNotifications = false);
                ExcelApp.InteractiveMode = interactiveModeBackup;
                NotifyFinish();
            }
        }



        /// <summary>
        /// Handles one replacement in order: validate the requested sheet name, copy the source
        /// sheet, rename the copy, open the piece when required, rewrite formulas, then snapshots,
        /// and report Done. Any failure other than a snapshot one is reported as error for this
        /// piece and logged.
        /// </summary>
        private async Task ReplaceInputInNewSheet(List<IFormula> formulas, IReportSheet activeSheet, NewSheetInfo replacement, bool updatableInActivePiece, int snapsCount)
        {
            try
            {
                var ctx = ReportWorkbook.Context;
                // The name is validated before copying, against the workbook's sheets as they are
                // at that moment.
                var newSheetName = ReportWorkbook.ValidateNewSheetName(replacement.NewSheetName);
                var newSheet = await CopySheetAtTheEnd(activeSheet);
                // A null copy, or one whose name equals the source's, is not renamed.
                if (newSheet != null && newSheet.Name != activeSheet.Name)
                {
                    newSheet.Rename(newSheetName);
                }

                // Optimization
                if (updatableInActivePiece || snapsCount > 0)
                {
                    if (!ReportWorkbook.DataSource.OpenPieceCOM(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name,
                        GetPieceName(replacement.PieceBase.Id), false))
                    {
                        throw new Exception("could not load piece: " + GetPieceName(replacement.PieceBase.Id));
                    }
                }

                await ReplaceInput(formulas, replacement.PieceBase, newSheet, activeSheet);
                // A snapshot failure is only logged; the piece still ends as Done because its
                // formulas were already written.
                try
                {
                    await ReplaceSnaps(replacement.PieceBase, newSheet, activeSheet);
                }
                catch (Exception e)
                {
                    Log.LogEntry("Snaps > ShReplace", e);
                }
                NotifyStatus(new[] { replacement.PieceBase.Id, "Done", "false" });
            }
            catch (Exception e)
            {
                NotifyStatus(new[] { replacement.PieceBase.Id, "error", "false" });
                Log.LogEntry(e);
            }
        }

        private async Task<IReportSheet> CopySheetAtTheEnd(IReportSheet activeSheet)
        {
            return await Copy.CopySheetAtTheEnd(activeSheet, ReportWorkbook);
        }


        /// <summary>
        /// Rebuilds each formula for the piece at its original cell and writes them as one table
        /// into destinySheet. Each cache value is registered in this workbook's UDF cache. The
        /// insert is skipped for an empty list, and an empty piece id is passed to it.
        /// </summary>
        public async Task ReplaceInput(List<IFormula> originalFormulas, PieceBase piece, IReportSheet destinySheet, IReportSheet originSheet)
        {
            var formulas = originalFormulas;

            // tratar UDF
            var cacheList = new List<UDFData>();
            var udfs = new List<string>();
            var cols = new List<int>();
            var rows = new List<int>();
            int minCol = 0;
            int minRow = 0;
            int maxCol = 0;
            int maxRow = 0;

            foreach (var item in formulas)
            {
                var udfParams = item.GetParamsPreferringNames();
                var newFormula = item.ReplaceInput(piece, udfParams);

                var cachedValue = await CreateCacheData(destinySheet, newFormula, item.Cell.ColumnFirst, item.Cell.RowFirst);
                cacheList.Add(cachedValue);
                var udf = FormulaString.ToStringUsingNames(newFormula, null);
                udf = FormulaString.AppendIfError(udf, cachedValue.Value, cachedValue.LastError);

                udfs.Add(udf);
                cols.Add(item.Cell.ColumnFirst);
                rows.Add(item.Cell.RowFirst);

                var colIndex = item.Cell.ColumnFirst;
                var rowIndex = item.Cell.RowFirst;

                if (colIndex < minCol)
                {
                    minCol = colIndex;
                }

                if (rowIndex < minRow)
                {
                    minRow = rowIndex;
                }

                if (colIndex > maxCol)
                {
                    maxCol = colIndex;
                }

                if (rowIndex > maxRow)
                {
                    maxRow = rowIndex;
                }
            }

            var cols_table = (maxCol - minCol) + 1;
            var udfTable = new string[(maxRow - minRow) + 1, cols_table];


            for (var i = 0; i < udfs.Count; i++)
            {
                ReportWorkbook.UDF.AddUDFCacheValue(cacheList[i]);
                var colIndex = cols[i];
                var rowIndex = rows[i];
                var udf = udfs[i];
                // Progress is reported per cell as it is placed; the total is the number of
                // formulas.
                NotifyStatus(new[] { piece.Id, "Processing", "true", (i + 1).ToString(), udfs.Count.ToString() });
                udfTable[rowIndex - minRow, colIndex - minCol] = udf;
            }

            if (formulas.Count() > 0)
            {
                await destinySheet.InsertUDFTableAsync(new UDFTable(formulas.Count(), udfTable), minCol, minRow, false, Logic.Undo.InsertType.MultiPiecesReportResetCells, "");
            }
        }
    }
}
