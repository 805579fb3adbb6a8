/*
 * Static, process-wide store of grid layout. Column filters and the two sort states live in
 * Preferences, while row heights live in a separate list outside Preferences. Columns are matched
 * by name and rows by index through linear searches. Registration keeps the first entry for a key,
 * and updates to unregistered columns or rows are silently ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiroRel.Controller.TaskPane;
using System.Windows.Forms;
using MiroRel.Logic.IO;

namespace MiroRel.Util
{
    public class SessionManager
    {
        /// <summary>
        /// Replacing Preferences switches every column lookup to the new object's ColumnFilters
        /// list.
        /// </summary>
        public static RLPreferences Preferences { get; set; } = new RLPreferences();

        private static List<RowFilters> _Rows = new List<RowFilters>();

        private static ColumnFilters FindColumnByName(string columnName)
        {
            return Preferences.ColumnFilters.FirstOrDefault(h => h.ColumnName == columnName);
        }

        private static RowFilters FindRowById(int id)
        {
            return _Rows.FirstOrDefault(h => h.Index.Equals(id));
        }

        public static void SortChange(string columnName, SortOrder sortMode)
        {
            Preferences.ColumnSorted.ColumnName = columnName;
            Preferences.ColumnSorted.Sorting = sortMode;
        }
        public static void AddPiecesSortChange(string columnName, SortOrder sortMode)
        {
            Preferences.AddPiecesSorted.ColumnName = columnName;
            Preferences.AddPiecesSorted.Sorting = sortMode;
        }

        public static ColumnSorted GetColumnSorted()
        {
            return Preferences.ColumnSorted;
        }
        public static AddPiecesSorted GetAddPiecesColumnSorted()
        {
            return Preferences.AddPiecesSorted;
        }

        public static void RegisterColumn(ColumnFilters col)
        {
            // If a column is already registered under the same name, the existing entry is kept
            // and the new one dropped, so its settings are not overwritten.
            if (FindColumnByName(col.ColumnName) == null)
            {
                Preferences.ColumnFilters.Add(col);
            }
        }

        public static void RegisterRow(RowFilters row)
        {
            if (FindRowById(row.Index) == null)
            {
                _Rows.Add(row);
            }
        }

        public static void DisplayColumn(ColumnFilters col)
        {
            if (string.IsNullOrEmpty(col.ColumnName))
            {
                return;
            }

            var column = FindColumnByName(col.ColumnName);
            
            // Only IsDisplayed is copied; the registered column's width and display index stay as
            // they are.
            if (column != null)
            {
                column.IsDisplayed = col.IsDisplayed;
            }
        }

        public static bool IsColumnDisplayed(string columnName)
        {
            var column = FindColumnByName(columnName);
            
            // An unregistered column counts as displayed.
            return column == null || column.IsDisplayed;
        }

        public static List<string> GetHiddenColumnsNames()
        {
            List<string> hiddenColumns = new List<string>();

            foreach (var filter in Preferences.ColumnFilters)
            {
                if (!filter.IsDisplayed)
                {
                    hiddenColumns.Add(filter.ColumnName);
                }
            }

            return hiddenColumns;
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so changes made by the caller alter
        /// session state; GetRowsFilters does the same for rows.
        /// </summary>
        public static List<ColumnFilters> GetColumnsFilters()
        {
            return Preferences.ColumnFilters;
        }

        public static List<RowFilters> GetRowsFilters()
        {
            return _Rows;
        }

        public static void UpdateIndex(string colName, int colIndex)
        {
            var column = FindColumnByName(colName);
            
            if(column != null) column.DisplayIndex = colIndex;
        }

        public static void UpdateWidth(string colName, int width)
        {
            var column = FindColumnByName(colName);
            
            if(column != null) column.Width = width;
        }

        public static void UpdateHeight(int id, int height)
        {
            var row = FindRowById(id);
            
            if(row != null) row.Height = height;
        }

        /// <summary>
        /// The ColumnSorted and AddPiecesSorted settings are kept.
        /// </summary>
        public static void Clear()
        {
            Preferences.ColumnFilters.Clear();
            _Rows.Clear();
        }
    }
}
