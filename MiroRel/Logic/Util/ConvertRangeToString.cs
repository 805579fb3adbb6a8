/*
 * Turns a RangeSelection into text by passing it straight to the report sheet given at
 * construction.
 */
using MiroRel.Logic.Core;

namespace MiroRel.Logic.Util
{
    class ConvertRangeToString : IConvertRangeToString
    {
        private IReportSheet Sheet;

        public ConvertRangeToString(IReportSheet sheet)
        {
            Sheet = sheet;
        }
        public string Convert(RangeSelection selection)
        {
            return Sheet.GetStringFromRange(selection);
        }
    }
}
