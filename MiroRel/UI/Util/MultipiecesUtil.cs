/*
 * Keeps the pieces grid and its backing list of PieceData in matching order when sorting by
 * creation date, and fills destination labels into the grid. SortPiecesTableByCreationDate picks
 * the next direction from the column's current sort glyph, and SortGridAndPieces sorts the grid
 * rows with RowComparer, sorts the list by PieceDateTime the same way, updates the glyph and
 * records the change through SessionManager.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.Managers;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MiroRel.UI.Util
{
    class MultipiecesUtil
    {
        private class RowComparer : System.Collections.IComparer
        {
            private static int sortOrderModifier = 1;
            private int columnIndex;

            public RowComparer(SortOrder sortOrder, int creationDateColumnIndex)
            {
                columnIndex = creationDateColumnIndex;
                if (sortOrder == SortOrder.Descending)
                {
                    sortOrderModifier = -1;
                }
                else if (sortOrder == SortOrder.Ascending)
                {
                    sortOrderModifier = 1;
                }
            }

            int System.Collections.IComparer.Compare(object x, object y)
            {
                DataGridViewRow DataGridViewRow1 = (DataGridViewRow)x;
                DataGridViewRow DataGridViewRow2 = (DataGridViewRow)y;

                // Each comparison re-parses the cell text as a date, so every row's value in that
                // column must be non-null, parseable date text or the sort throws.
                DateTime date1 = DateTime.Parse(DataGridViewRow1.Cells[columnIndex].Value.ToString());
                DateTime date2 = DateTime.Parse(DataGridViewRow2.Cells[columnIndex].Value.ToString());

                return DateTime.Compare(date1, date2) * sortOrderModifier;
            }
        }

        public static void SortPiecesTableByCreationDate(DataGridViewTextBoxColumn creationDateColumn, DataGridView dgPieces, List<PieceData> pieces, int creationDateColumnIndex)
        {
            // No glyph or an ascending glyph leads to a descending sort, so the first click lists
            // the newest pieces first and later clicks alternate.
            if (creationDateColumn.HeaderCell.SortGlyphDirection == SortOrder.Ascending || creationDateColumn.HeaderCell.SortGlyphDirection == SortOrder.None)
            {
                SortGridAndPieces(SortOrder.Descending, dgPieces, creationDateColumn, pieces);
            }
            else
            {
                SortGridAndPieces(SortOrder.Ascending, dgPieces, creationDateColumn, pieces);
            }
        }

        public static void SortGridAndPieces(SortOrder direction, DataGridView dataGrid, DataGridViewTextBoxColumn creationDateColumn, List<PieceData> pieces)
        {
            if (direction == SortOrder.Descending)
            {
                dataGrid.Sort(new RowComparer(System.Windows.Forms.SortOrder.Descending, creationDateColumn.Index));
                creationDateColumn.HeaderCell.SortGlyphDirection = SortOrder.Descending;

                // Sorting ascending and then reversing gives the descending order the grid rows
                // now have.
                pieces.Sort(
                delegate (PieceData piece1, PieceData piece2)
                {
                    return DateTime.Compare((DateTime)piece1.PieceDateTime, (DateTime)piece2.PieceDateTime);
                });

                // La lista de piezas se ordena igual que la tabla
                pieces.Reverse();
            }
            else if (direction == SortOrder.Ascending)
            {
                dataGrid.Sort(new RowComparer(System.Windows.Forms.SortOrder.Ascending, creationDateColumn.Index));
                creationDateColumn.HeaderCell.SortGlyphDirection = SortOrder.Ascending;

                // La lista de piezas se ordena igual que la tabla
                pieces.Sort(
                    delegate (PieceData piece1, PieceData piece2)
                    {
                        return DateTime.Compare((DateTime)piece1.PieceDateTime, (DateTime)piece2.PieceDateTime);
                    });
            }

            // Runs for any direction; with SortOrder.None neither branch sorts, but the change is
            // still recorded.
            SessionManager.AddPiecesSortChange(creationDateColumn.Name, direction);
        }

        public static void KeepDestinationCellsColumn(DataGridView dgPieces, List<PieceData> pieces, List<DestinationData> listDestinationData, int start, int end)
        {
            // Bounds are inclusive, and index i addresses both grid rows and listDestinationData,
            // so both must hold positions start through end.
            for (int i = start; i <= end; i++)
            {
                // Column 2 shows the cell with its range, e.g. B4 and A1:D10 give "B4 (A1:D10)",
                // while the Tag keeps just B4.
                dgPieces.Rows[i].Cells[2].Value = (listDestinationData[i].DestinationCell + " (" + listDestinationData[i].DestinationRange + ")");
                dgPieces.Rows[i].Cells[2].Tag = listDestinationData[i].DestinationCell;
            }
        }
    }
}
