/*
 * Returns a new list of the eight object type names on each call, so a caller that changes its
 * list does not affect other callers.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Logic.Util
{
    [ExcludeFromCodeCoverage]
    public static class AllObjects
    {
        public static List<string> GetList()
        {
            return new List<string>() {
                "Feature",
                "CrossSection",
                "ComparisonPoint",
                "Caliper",
                "Airfoil",
                "FlushGap",
                "Profile",
                "CustomMeasurement"
            };
        }
    }
}
