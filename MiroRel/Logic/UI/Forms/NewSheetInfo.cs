/*
 * Holds the piece and the name for a sheet that is to be created.
 */
using LanroVel.Inspector;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Logic.UI.Forms
{
    [ExcludeFromCodeCoverage]
    public class NewSheetInfo
    {
        public PieceBase PieceBase { get; set; }

        public string NewSheetName { get; set; }
    }
}
