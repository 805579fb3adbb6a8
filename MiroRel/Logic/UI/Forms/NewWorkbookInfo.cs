/*
 * Carries the name of a new workbook, the ids of the sheets to copy into it, and a replacement
 * piece.
 */
using LanroVel.Inspector;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Logic.UI.Forms
{
    [ExcludeFromCodeCoverage]
    public class NewWorkbookInfo
    {
        public string NewWorkbookName { get; set; }

        public List<string> SheetIdsToCopy { get; set; }

        public PieceBase PieceReplacement { get; set; }
    }
}
