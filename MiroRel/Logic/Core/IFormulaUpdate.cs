/*
 * Runs a cancellable, asynchronous update over a list of report objects and reports progress
 * through ProgressUpdate events. The workbook context is set by a separate call rather than passed
 * to UpdateAsync. UseChangePieces is a settable flag that the update reads.
 */
using PWInspector.Common.Models;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static MiroRel.Logic.Core.FormulaUpdate;

namespace MiroRel.Logic.Core
{
    public interface IFormulaUpdate
    {
        /// <summary>
        /// ProgressUpdate resolves through the static import of FormulaUpdate.
        /// </summary>
        event EventHandler<ProgressUpdate> OnProgress;
        
        void SetWorkbookContext(WorkbookContext context);

        Task UpdateAsync(List<IReportObject> formulas, CancellationToken token = default);

        bool UseChangePieces { get; set; }
    }
}
