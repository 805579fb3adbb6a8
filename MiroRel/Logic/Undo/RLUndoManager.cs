/*
 * Keeps an undo stack for report inserts. Before each normal insert it records the address and the
 * formula or value of every cell the inserted UDF block will cover, hands the record to
 * RLUndoLogic and raises OnAfterInsert. Multi-piece report inserts clear the stack instead. A
 * worksheet deletion is passed to RLUndoLogic before OnBeforeWorksheetDelete is raised. Undo
 * requests and stack size go straight to RLUndoLogic, and its object-not-found errors come back
 * out through OnUndoObjectNotFound.
 */
using Microsoft.Office.Interop.Excel;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Linq;


namespace MiroRel.Logic.Undo
{
public class RLUndoManager: IRLUndoManager
    {
        private IRLUndoLogic RLUndoLogic { get; set; }
        private Core.IReportWorkbook Book { get; set; }

        public event EventHandler<UndoErrorType> OnUndoObjectNotFound;
        public event EventHandler OnBeforeWorksheetDelete;
        public event EventHandler OnAfterInsert;

        /// <summary>
        /// Records what the workbook's inserts replace, and forgets a sheet's records when the
        /// sheet is deleted.
        /// </summary>
        public RLUndoManager(Core.IReportWorkbook book)
        {
            Book = book;
            RLUndoLogic = new RLUndoLogic();
            RLUndoLogic.OnObjectNotFound += RLUndoLogic_OnObjectNotFound;
            Book.BeforeInsert += App_BeforeInsert;
            Book.Workbook.SheetBeforeDelete += Workbook_SheetBeforeDelete;
        }


        /// <summary>
        /// Re-raises the error with this manager as the sender.
        /// </summary>
        private void RLUndoLogic_OnObjectNotFound(object sender, UndoErrorType e)
        {
            OnUndoObjectNotFound?.Invoke(this, e);
        }

        public void UndoLastInsert()
        {
            RLUndoLogic.UndoLastInsert() ;
        }


        public int GetStackSize()
        {
            return RLUndoLogic.GetStackSize();
        }

        private void Workbook_SheetBeforeDelete(object sheet)
        {
            RLUndoLogic.OnDeleteSheet((Worksheet)sheet);
            OnBeforeWorksheetDelete?.Invoke(this, null);
        }

        /// <summary>
        /// A snapshot insert records only the sheet and the snap, with no old cell data. A normal
        /// insert with an empty UDF array records nothing and raises no event. Insert types other
        /// than the normal one and the two multi-piece ones are ignored.
        /// </summary>
        private void App_BeforeInsert(object sender, BeforeInsertEventData e)
        {
            InsertType insertType = e.InsertType;
            if (insertType == InsertType.NormalInsert)
            {
                bool isSnapshot = e.IsSnapshot;
                Core.PWSnap snap = e.Snap;
                Worksheet sheet = e.Worksheet;
                RLStackInfo rlinfo = new RLStackInfo()
                {
                    Sheet = sheet,
                    OldData = new List<InsertData>(),
                    InsertType = insertType,
                    IsSnapshot = isSnapshot,
                    Snap = snap
                };

                if (!isSnapshot)
                {
                    var insertedUDFs = e.Udfs;
                    if (insertedUDFs.Length == 0)
                        return;
                    var colIndex = e.ColIndex;
                    var rowIndex = e.RowIndex;
                    // Dimension 0 of the UDF array runs down rows and dimension 1 across columns.
                    // Each index gets 1 added because Excel's Cells indexer starts at 1.
                    int unLimitX = insertedUDFs.GetUpperBound(0);
                    int unLimitY = insertedUDFs.GetUpperBound(1);
                    int ColDaWorkSheet = colIndex + 1;
                    int RowDaWorkSheet = rowIndex + 1;
                    var curX = ColDaWorkSheet;
                    var curY = RowDaWorkSheet;
                    for (int i = 0; i <= unLimitX; i++)
                    {
                        // A merged area is recorded by its top-left cell. The column moves on by
                        // the merge's width, and the next row starts below the tallest merge in
                        // this row. For example, starting at A1 with A1:B2 merged, the next column
                        // is C1 and the next row starts at row 3.
                        var max = 1;
                        curX = ColDaWorkSheet;
                        for (int j = 0; j <= unLimitY; j++)
                        {
                            Range mergeArea = sheet.Cells[curY, curX];
                            var mergeAreaColumnsCount = 1;

                            if (mergeArea.MergeCells == true)
                            {
                                mergeArea = mergeArea.MergeArea.Cells[1, 1];
                                mergeAreaColumnsCount = mergeArea.MergeArea.Columns.Count;
                                max = (mergeArea.MergeArea.Rows.Count) > max ? mergeArea.MergeArea.Rows.Count : max;
                            }
                            rlinfo.OldData.Add(CreateInsertInfoForStack(mergeArea));
                            curX += mergeAreaColumnsCount;

                        }

                        curY += max;

                    }

                }

                RLUndoLogic.AddInsertOperation(rlinfo);
                NotifyInsert();
                return;
            }

            if (insertType == InsertType.MultiPiecesReport ||
                insertType == InsertType.MultiPiecesReportResetCells)
            {
                RLUndoLogic.ClearStack();
                NotifyInsert();
            }

        }

        private void NotifyInsert()
        {
            OnAfterInsert?.Invoke(this, null);
        }

        /// <summary>
        /// Stores the relative address, such as "B3", and either the formula or the value as text,
        /// leaving the other one null. An empty cell's value is stored as an empty string.
        /// </summary>
        InsertData CreateInsertInfoForStack(Range cell)
        {
            InsertData data = new InsertData();

            data.Cell = cell.get_Address(false, false);

            if (cell.HasFormula)
            {
                data.Formula = cell.Formula.ToString();
                data.Value = null;
            }

            else
            {
                data.Value = (cell.Value == null) ? "": cell.Value.ToString();
                data.Formula = null;
            }


            return data;
        }

    }





}
