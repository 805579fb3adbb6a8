/*
 * Orders strings that parse as integers ascending by value and puts every non-integer string after
 * them. Two non-integer strings compare equal, so the sort decides their relative order.
 */
using System.Collections;
using System.Collections.Generic;

namespace MiroRel.Util
{
    class Comparers
    {
    }

    class IntegerInStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Compare numbers
            var isNumX = int.TryParse(x, out var intX);
            var isNumY = int.TryParse(y, out var intY);

            if (isNumX && isNumY)
                return intX - intY;
            else if (isNumX && !isNumY)
                return -int.MaxValue;
            else if (!isNumX && isNumY)
                return int.MaxValue;

            return 0;
        }
    }
}
