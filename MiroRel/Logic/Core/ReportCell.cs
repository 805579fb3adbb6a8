/*
 * Plain holder for one report cell: its value, sheet id, row and column indexes and formula text,
 * with no behaviour of its own.
 */
namespace MiroRel.Logic.Core
{
    public class ReportCell
    {
        public object Value { get; set; }

        public string SheetId { get; set; }

        public int IndexRow { get; set; }

        public int IndexColumn { get; set; }

        public string Formula { get; set; }
    }
}
