/*
 * Works out where copies of a selected cell range go when several pieces are inserted.
 * DetermineInsertDirection picks a direction from the selection's shape, and SuggestDestinations
 * moves the range that way once per piece.
 */
using MiroRel.Logic.Core;
using System.Collections.Generic;

namespace MiroRel.Logic.UI.Forms
{
    public class MultiPieceDestination
    {
        /// <summary>
        /// Each destination keeps the selection's size and sits one full width or height past the
        /// previous one. The first is already shifted, so the selection itself is never returned.
        /// For example, columns 2-4, rows 5-6, ByColum and two pieces give columns 5-7 and then
        /// 8-10, both on rows 5-6.
        /// </summary>
        public List<RangeSelection> SuggestDestinations(RangeSelection selection, int numberPieces, InsertDirection direction)
        {
            int incrementColumn = 0;
            int incrementRow = 0;
            int firstColumn = selection.IndexFirstColumn;
            int firstRow = selection.IndexFirstRow;
            int rows = selection.IndexLastRow - selection.IndexFirstRow + 1;
            int columns = selection.IndexLastColumn - selection.IndexFirstColumn + 1;

            List<RangeSelection> destinies = new List<RangeSelection>();

            // Any other direction leaves both increments at zero, so every destination equals the
            // selection.
            if (direction == InsertDirection.ByColum)
            {
                incrementColumn = selection.IndexLastColumn - selection.IndexFirstColumn + 1;
            }else if (direction == InsertDirection.ByRow)
            {
                incrementRow = selection.IndexLastRow - selection.IndexFirstRow + 1;
            }

            // A numberPieces of zero or less returns an empty list.
            for (int i = 0; i < numberPieces; i++)
            {
                firstColumn += incrementColumn;
                firstRow += incrementRow;

                RangeSelection newSelection = new RangeSelection
                {
                    IndexFirstColumn = firstColumn,
                    IndexFirstRow = firstRow,
                    IndexLastColumn = firstColumn + columns - 1,
                    IndexLastRow = firstRow + rows - 1
                };

                destinies.Add(newSelection);
            }

            return destinies;
        }

        public InsertDirection DetermineInsertDirection(RangeSelection selection)
        {
            InsertDirection direction = InsertDirection.ByColum;
            // Only a one-row strip that spans several columns stacks downward; anything else,
            // including a single cell, goes to the right.
            if (selection.IndexFirstColumn != selection.IndexLastColumn &&
                selection.IndexFirstRow == selection.IndexLastRow) 
            {
                direction = InsertDirection.ByRow;
            }

            return direction;
        }


    }
}
