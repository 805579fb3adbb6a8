/*
 * Pairs a report sheet with the pieces its report objects reference, plus selection and emptiness
 * flags, as filled by the MultipieceUtils Determine methods. The constructor starts Pieces as an
 * empty list.
 */
using MiroRel.Logic.Core;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Logic.UI.Forms
{
    [ExcludeFromCodeCoverage]
    public class PiecesPerSheet
    {
        public IReportSheet Sheet { get; set; }

        public List<LanroVel.Inspector.PieceBase> Pieces { get; set; }

        public bool Selected { get; set; }

        public bool IsEmptySheet { get; set; }

        public PiecesPerSheet()
        {
            this.Pieces = new List<LanroVel.Inspector.PieceBase>();
        }
    }
}
