namespace MiroRel.Logic.Core
{
    using System.Globalization;

    /// <summary>
    /// Reads the numbers of report table cells. The data source writes them with a point as
    /// decimal mark ("0.012", "-0.11", "1e-3") whatever the user's culture; text with anything
    /// else, such as a unit, a list "1, 2" or "NaN", stays text.
    /// </summary>
    public static class ReportTableParser
    {
        public static bool TryParse(string s, out double value)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
