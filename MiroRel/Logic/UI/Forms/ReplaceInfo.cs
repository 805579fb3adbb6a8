/*
 * Pairs a piece with a destination string.
 */
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Logic.UI.Forms
{
    [ExcludeFromCodeCoverage]
    public class ReplaceInfo
    {
        public LanroVel.Inspector.PieceBase Piece { get; set; }
        public string Destiny { get; set; }
    }
}
