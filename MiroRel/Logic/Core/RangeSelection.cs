using System;
using System.Collections.Generic;
using System.Linq;

namespace MiroRel.Logic.Core
{
    /// <summary>
    /// This structure is nice to wrap the range structure.
    /// </summary>
    public class RangeSelection
    {
        /// <summary>
        /// 0 if you want the whole column.
        /// 0 based index. Example : 1 means B in normal excel coordinates.
        /// </summary>
        public int IndexFirstColumn { get; set; }

        /// <summary>
        /// 0 if you want the whole row.
        /// 1 based index.
        /// </summary>
        public int IndexFirstRow { get; set; }

        /// <summary>
        /// 0 if you want the whole column.
        /// 0 based index. Example : 1 means B in normal excel coordinates.
        /// </summary>
        public int IndexLastColumn { get; set; }

        /// <summary>
        /// 0 if you want the whole row.
        /// 1 based index.
        /// </summary>
        public int IndexLastRow { get; set; }

        /// <summary>
        /// Inclusive count. First row 2 and last row 5 give 4.
        /// </summary>
        public int Rows
        {
            get
            {
                return (IndexLastRow - IndexFirstRow) + 1;
            }
            private set { }
        }

        public int Cols
        {
            get
            {
                return (IndexLastColumn - IndexFirstColumn) + 1;
            }

            private set { }
        }

        public RangeSelection()
        {
            IndexFirstColumn = 0;
            IndexFirstRow = 0;
            IndexLastColumn = 0;
            IndexLastRow = 0;
        }

        public RangeSelection(int indexRow, int indexCol)
        {
            IndexFirstRow = indexRow;
            IndexFirstColumn = indexCol;
            IndexLastRow = indexRow;
            IndexLastColumn = indexCol;
        }

        /// <summary>
        /// The last indices are inclusive. Row 3 with 2 rows ends at row 4.
        /// </summary>
        public RangeSelection(int indexRow, int indexCol, int numberOfRows, int numberOfColumns)
        {
            IndexFirstRow = indexRow;
            IndexFirstColumn = indexCol;
            IndexLastRow = indexRow + numberOfRows - 1;
            IndexLastColumn = indexCol + numberOfColumns - 1;
        }

        public bool Equals(RangeSelection p)
        {
            // If parameter is null, return false.
            if (p == null)
            {
                return false;
            }

            // Optimization for a common success case.
            if (ReferenceEquals(this, p))
            {
                return true;
            }

            // If run-time types are not exactly the same, return false.
            if (GetType() != p.GetType())
            {
                return false;
            }

            // Return true if the fields match.
            return IndexFirstRow == p.IndexFirstRow && IndexFirstColumn == p.IndexFirstColumn && IndexLastColumn == p.IndexLastColumn && IndexLastRow == p.IndexLastRow;
        }

        /// <summary>
        /// Copy rebuilds the range from its start and size, which reproduces the same last indices.
        /// </summary>
        public RangeSelection Copy()
        {
            return new RangeSelection(IndexFirstRow, IndexFirstColumn, Rows, Cols);
        }

        /// <summary>
        /// Calculate the cell range using the list of formulas.
        /// </summary>
        public static RangeSelection CalculateCellRange(RangeSelection range, List<IFormula> formulas)
        {
            // Assumes a non-empty list, because Max throws on an empty sequence.
            int lastRowIndex = formulas.Max(y => y.RowIndex);
            int lastColumnIndex = formulas.Max(y => y.ColumnIndex);

            int updatedRowSize = lastRowIndex - range.IndexFirstRow + 1;
            int updatedColumnSize = lastColumnIndex - range.IndexFirstColumn + 1;

            return new RangeSelection() { IndexLastRow = updatedRowSize, IndexLastColumn = updatedColumnSize };
        }

        /// <summary>
        /// Function to know if a Range selection contains a range.
        /// </summary>
        internal bool Contains(int indexColumnFirst, int indexRowFirst, int indexColumnLast, int indexRowLast)
        {
            RangeSelection o = new RangeSelection()
            {
                IndexFirstColumn = indexColumnFirst,
                IndexLastColumn = indexColumnLast,
                IndexFirstRow = indexRowFirst,
                IndexLastRow = indexRowLast
            };

            return Contains(o);
        }

        /// <summary>
        /// Function to know if a Range selection contains a RangeSelection object.
        /// </summary>
        internal bool Contains(RangeSelection o)
        {
            // Containment is inclusive on all four edges, so a range contains itself.
            return IndexFirstColumn <= o.IndexFirstColumn && IndexFirstRow <= o.IndexFirstRow && (IndexLastColumn >= o.IndexLastColumn) && (IndexLastRow >= o.IndexLastRow);
        }
    }
}
