/*
 * Same update contract as IFormulaUpdate: a cancellable, asynchronous update over report objects
 * with ProgressUpdate events. Here, though, the workbook context is a settable property rather
 * than a setter method.
 */
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static MiroRel.Logic.Core.FormulaUpdate;

namespace MiroRel.Logic.Core
{


    public interface IUpdateAlgorithm
    {
        event EventHandler<ProgressUpdate> OnProgress;

        /// <summary>
        /// Read and written as a property, unlike IFormulaUpdate.SetWorkbookContext.
        /// </summary>
        WorkbookContext WorkbookContext { get; set; }

        Task Update(List<IReportObject> topics, CancellationToken token = default);
    }
}
