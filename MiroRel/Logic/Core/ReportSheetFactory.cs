/*
 * Builds a report sheet for a worksheet, its data source and its application, each time with a new
 * SheetCopy.
 */
using Microsoft.Office.Interop.Excel;
using MiroRel.Polyworks;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Logic.Core
{
    public class ReportSheetFactory : IReportSheetFactory
    {
        [ExcludeFromCodeCoverage]
        public IReportSheet Create(Worksheet sheet, IPolyworksDataSource ds, Application app)
        {
            return new ReportSheet(sheet, ds, app, new SheetCopy());
        }
    }
}
