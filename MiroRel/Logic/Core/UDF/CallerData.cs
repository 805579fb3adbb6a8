/*
 * Describes the cell calling a worksheet function: workbook and sheet names, top-left row and
 * column, sheet handle and Excel reference.
 */
namespace MiroRel.Logic.Core.UDF
{
    using ExcelDna.Integration;
    using System;

    public class CallerData
    {
        public string WorkbookName { get; set; }
        public string SheetName { get; set; }
        public int ColumnFirst { get; set; }
        public int RowFirst { get; set; }
        public IntPtr SheetId { get; set; }
        public ExcelReference Reference { get; set; }
    }
}
