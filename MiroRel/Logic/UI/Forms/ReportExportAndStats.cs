/*
 * Two plain data holders: one pairs a Udf string with a column and row position, the other carries
 * three separate lists of formulas.
 */
using System.Collections.Generic;
using MiroRel.Logic.Core;

namespace MiroRel.Logic.UI.Forms
{
    public class UdfInfo
    {
        public string Udf { get; set; }
        public int Col { get; set; }
        public int Row { get; set; }
    }

    public class FormulaData
    {
        public List<IFormula> AvailableFormulas { get; set; }
        public List<IFormula> DifferentProjectData { get; set; }
        public List<IFormula> NonPiecePropertiesData { get; set; }
    }
}
