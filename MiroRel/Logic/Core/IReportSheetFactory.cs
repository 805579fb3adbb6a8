/*
 * Creates an IReportSheet from an Interop Worksheet, a data source and the Excel Application.
 */
using Microsoft.Office.Interop.Excel;
using MiroRel.Polyworks;

namespace MiroRel.Logic.Core
{
    public interface IReportSheetFactory
    {
        IReportSheet Create(Worksheet sheet, IPolyworksDataSource ds, Application app);
    }
}
