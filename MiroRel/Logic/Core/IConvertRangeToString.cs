/*
 * Converts a RangeSelection into its string form.
 */
namespace MiroRel.Logic.Core
{
    public interface IConvertRangeToString
    {
        string Convert(RangeSelection selection);
    }
}
