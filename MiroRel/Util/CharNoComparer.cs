/*
 * Natural-order string comparer. Each trimmed string is split into runs of digits and runs of
 * non-digits, and the runs are compared in pairs: numerically when both are numbers and ordinally
 * otherwise, so "A9" sorts before "A10". Null or empty strings sort after all others in ascending
 * order, and the descending flag negates every result, so they then come first.
 */
#region

using System.Collections.Generic;
using System.Text.RegularExpressions;

#endregion

namespace MiroRel.Util
{
    public class CharNoComparer : IComparer<string>
    {
        #region Constructors

        public CharNoComparer()
        {
            this.Ascendent = true;
        }

        public CharNoComparer(bool e)
        {
            Ascendent = e;
        }
        #endregion

        #region Fields, Properties

        private bool Ascendent { get; set; }

        #endregion

        #region Methods

        public int Compare(string x, string y)
        {
            if (Ascendent)
            {
                return CompareStrings(x, y);
            }

            return CompareStrings(x, y) * -1;
        }

        private int CompareStrings(string x, string y)
        {
            var emptyX = string.IsNullOrEmpty(x);
            var emptyY = string.IsNullOrEmpty(y);

            if (emptyX && emptyY)
            {
                return 0;
            }

            if (!emptyX && emptyY)
            {
                return -1;
            }

            if (emptyX)
            {
                return 1;
            }

            // Trimming first makes leading and trailing spaces irrelevant, so " A1" compares equal
            // to "A1".
            var xx = x.Trim();
            var yy = y.Trim();
            var xTokens = Regex.Match(xx, @"\d+|\D+");
            var yTokens = Regex.Match(yy, @"\d+|\D+");

            while (xTokens.Success && yTokens.Success)
            {
                var res = StringOrNumberComparator(xTokens.Value, yTokens.Value);
                if (res != 0)
                {
                    return res;
                }

                xTokens = xTokens.NextMatch();
                yTokens = yTokens.NextMatch();
            }

            // All shared runs were equal, so the string with more runs sorts later: "A1" precedes
            // "A1b".
            if (xTokens.Success)
            {
                return 1;
            }

            if (yTokens.Success)
            {
                return -1;
            }

            return 0;
        }

        private int StringOrNumberComparator(string x, string y)
        {
            var isNumX = double.TryParse(x, out var intX);
            var isNumY = double.TryParse(y, out var intY);

            // A digit run against a letter run falls back to ordinal order, which puts "1" before
            // "A" because digits have lower code points.
            return isNumX && isNumY ? intX.CompareTo(intY) : string.CompareOrdinal(x, y);
        }
        #endregion
    }
}
