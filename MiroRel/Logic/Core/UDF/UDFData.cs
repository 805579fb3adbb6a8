/*
 * One deferred cell computation held by CustomValueFilter; with these defaults it is keyed by
 * sheet index until ReportSheetId is set, and it can be consumed twice before removal.
 */
namespace MiroRel.Logic.Core.UDF
{
    using System;

    public class UDFData
    {
        public UDFData()
        {
            this.ConsumeCount = 2;
            this.OnlyOnce = true;
            this.SheetIndex = -1;
            this.ReportSheetId = null;
        }

        public RangeSelection Cell { get; set; }
        public string ReportSheetId { get; set; }
        public int SheetIndex { get; set; }
        public Func<object> Func { get; set; }
        public bool OnlyOnce { get; set; }
        public object Value { get; set; }
        public Exception LastError { get; internal set; }
        public int? ConsumeCount { get; set; }
    }
}
