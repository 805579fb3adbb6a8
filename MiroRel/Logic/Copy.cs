/*
 * Copies a report sheet to the end of a target workbook and gives the copy its own set of snaps.
 * CopySheetAtTheEnd saves the cache for the target before the copy and waits for it after the
 * copy. Only then does it attach the copied snaps to the new sheet and renew their ids.
 */
using MiroRel.Logic.Core;
using MiroRel.Util;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Excel;
using System.Collections.Generic;

namespace MiroRel.Logic
{
    public class Copy : ICopy
    {
        #region fields

        /// <summary>
        /// Set only by the constructors: the parameterless one builds a CacheUtil, and the other
        /// takes whatever ICacheUtil is passed in.
        /// </summary>
        private ICacheUtil Cache { get; set; }


        #endregion

        #region ctor
        public Copy()
        {
            Cache = new CacheUtil();
        }


        public Copy(ICacheUtil cache)
        {
            Cache = cache;
        }

        #endregion

        #region methods 

        public async Task<IReportSheet> CopySheetAtTheEnd(IReportSheet sheetOrigin, IReportWorkbook workbookTarget)
        {
            //sirve para hacer el copy y el cache en async, tenmer cuidado de si ya termino o no.
            //el cache debe ser inicializado antes del copysheet
            int countOrigin = workbookTarget.Sheets.Count;
            // countOrigin is taken before the copy, so the cache is saved with the sheet count the
            // workbook had before the new sheet exists.
            Cache.SaveCache(workbookTarget, sheetOrigin.GetFormulas(), countOrigin);
            
            var prevSheet = workbookTarget.GetLastSheet();
            
            await sheetOrigin.CopyAfter(prevSheet);

            // The last sheet is read again after the copy, passing the origin's visibility, and
            // the result may be null.
            IReportSheet newSheet = workbookTarget.GetLastSheet(sheetOrigin.IsVisible());
            
            await Cache.WaitForCache(new List<IReportWorkbook> { workbookTarget });

            try
            {
                // Each origin snap is passed through Copy(). If newSheet is null, the list is
                // built but never attached.
                var snaps = sheetOrigin.GetSnaps().Select(e=>e.Copy()).ToList();
                if (newSheet != null)
                {
                    newSheet.AssociateSnaps(snaps);
                    newSheet.ChangeSnapsIds();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the caller still sees the failure.
                Log.LogEntry(ex);
                throw;
            }

            
            return newSheet;
        }
        #endregion

    }
}
