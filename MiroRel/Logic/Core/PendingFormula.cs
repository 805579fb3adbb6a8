/*
 * Data holder for a formula awaiting an asynchronous result, pairing its sheet id, row, column and
 * cell range with its formula text and value.
 */
using Microsoft.Office.Interop.Excel;

namespace MiroRel.Logic.Core
{
    /// <summary>
    /// Represent a asynchronous pending formula.
    /// </summary>
    public class PendingFormula
    {
        public string SheetID { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public object Value { get; set; }
        public Range Cell { get; set; }
        public string Formula { get; set; }
    }
}
