/*
 * Stores the height of one grid row, identified by its index, as held by SessionManager.
 */
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Util
{
    [ExcludeFromCodeCoverage]
    public class RowFilters
    {
        public int Index { get; set; }
        public int Height { get; set; }
    }
}
