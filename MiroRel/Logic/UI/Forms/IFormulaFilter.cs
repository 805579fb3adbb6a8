/*
 * Filters a list of formulas and returns a list.
 */
using MiroRel.Logic.Core;
using System.Collections.Generic;

namespace MiroRel.Logic.UI.Forms
{
    public interface IFormulaFilter
    {
        List<IFormula> Filter(List<IFormula> formulas);
    }
}
