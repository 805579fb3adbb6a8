/*
 * Keeps deferred cell computations that a cell can read a limited number of times. AddCacheValue
 * files a UDFData under a key built from its report sheet id, or from its sheet index when that id
 * is empty. ContainsCache and ConsumeCache rebuild the key from the caller's sheet and cell, so
 * both sides must use the same kind of sheet identifier to meet.
 */
namespace MiroRel.Logic.Core.UDF
{
    using MiroRel.Util;
    using System;
    using System.Collections.Generic;

    public class CustomValueFilter
    {
        private Dictionary<string, UDFData> Pending { get; set; }

        private int ConsumeCount { get; set; }

        public CustomValueFilter()
        {
            this.Pending = new Dictionary<string, UDFData>();
            this.ConsumeCount = 2;
        }

        public int PendingCacheCount
        {
            get { return this.Pending.Count; }
            private set { }
        }

        public void AddCacheValue(UDFData data)
        {
            string id = this.CreateId(data);

            // When a key is already pending, the new data is dropped, so the first entry for a
            // cell stays until it is consumed away or the cache is cleared.
            if (!this.Pending.ContainsKey(id))
            {
                this.Pending.Add(id, data);
            }
        }

        public void ClearCache()
        {
            this.Pending.Clear();
        }

        public bool ContainsCache(string sheetId, int indexCol, int indexRow)
        {
            string id = this.CreateId(sheetId, indexCol, indexRow);
            return this.ContainsCache(id);
        }

        public bool ContainsCache(int sheetIndex, int indexCol, int indexRow)
        {
            string id = this.CreateId(sheetIndex, indexCol, indexRow);
            return this.ContainsCache(id);
        }

        public bool ContainsCache()
        {
            return this.Pending.Count > 0;
        }

        public object ConsumeCache(string sheetid, int indexCol, int indexRow)
        {
            string id = this.CreateId(sheetid, indexCol, indexRow);
            return this.ConsumeCacheById(id, indexCol, indexRow);
        }

        public object ConsumeCache(int sheetIndex, int indexCol, int indexRow)
        {
            string id = this.CreateId(sheetIndex, indexCol, indexRow);
            return this.ConsumeCacheById(id, indexCol, indexRow);
        }

        private object ConsumeCacheById(string id, int indexCol, int indexRow)
        {
            object val = null;

            if (this.Pending.ContainsKey(id))
            {
                UDFData data = this.Pending[id];

                // The count drops before the function runs, so a throwing function still uses up a
                // read; with UDFData's default of 2, the first read keeps the entry and the second
                // removes it. A null count stays null, so such an entry is not removed here.
                data.ConsumeCount--;
                if (data.ConsumeCount == 0)
                {
                    this.Pending.Remove(id);
                }
                try
                {
                    // The function runs again on every read, and any exception turns into a null
                    // result, the same as a missing key.
                    val = data.Func();
                }
                catch (Exception)
                {
                    val = null;
                }
            }

            return val;
        }

        private bool ContainsCache(string id)
        {
            return this.Pending.ContainsKey(id);
        }

        private string CreateId(UDFData data)
        {
            if (string.IsNullOrEmpty(data.ReportSheetId))
            {
                return this.CreateId(data.SheetIndex, data.Cell.IndexFirstColumn, data.Cell.IndexFirstRow);
            }
            else
            {
                return this.CreateId(data.ReportSheetId, data.Cell.IndexFirstColumn, data.Cell.IndexFirstRow);
            }
        }

        /// <summary>
        /// Parts are joined with "@", e.g. sheet id "R1", column 3, row 5 gives "R1@3@5".
        /// </summary>
        private string CreateId(string reportsheetId, int indexCol, int indexRow)
        {
            return reportsheetId + "@" + indexCol + "@" + indexRow;
        }

        private string CreateId(int reportsheetIndex, int indexCol, int indexRow)
        {
            // Index keys carry the "sheetindex" prefix, e.g. index 2, column 3, row 5 gives
            // "sheetindex2@3@5".
            return "sheetindex" + reportsheetIndex + "@" + indexCol + "@" + indexRow;
        }
    }
}
