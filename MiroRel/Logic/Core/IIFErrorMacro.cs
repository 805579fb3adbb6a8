/*
 * Runs an asynchronous pass over a list of formulas and reports progress through ProgressReport
 * events.
 */
using Microsoft.Office.Interop.Excel;
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface IIFErrorMacro
    {
        event EventHandler<ProgressReport> OnProgress;

        Task UpdateTableMacro(List<IFormula> formulaItems);
    }
}
