/*
 * Refreshes a list of report objects through one of two update algorithms, chosen per call by
 * UseChangePieces, which starts true. Both algorithms are built or injected at construction, and
 * both have their progress events hooked. Progress from whichever one runs is re-raised through
 * OnProgress with this object as sender. Only the change-piece algorithm receives a workbook
 * context, so SetWorkbookContext must be called before an update that relies on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public class FormulaUpdate : IFormulaUpdate
    {
        /// <summary>
        /// Event handler notification when an udpate is made.
        /// </summary>
        public event EventHandler<ProgressUpdate> OnProgress;

        internal IUpdateAlgorithm ChangePieceUpdate { get; private set; }

        internal IUpdateAlgorithm NormalUpdate { get; private set; }

        /// <summary>
        /// Change Piece Stream used to update (GetDataChangePiece)
        /// </summary>
        public bool UseChangePieces { get; set; }

        [ExcludeFromCodeCoverage]
        public FormulaUpdate(IPieceController controller, IIFErrorMacro errorMacro)
        {
            UseChangePieces = true;

            ChangePieceUpdate = new UpdateAlgorithmChangePiece(controller, errorMacro);

            NormalUpdate = new UpdateAlgorithm(errorMacro);

            NormalUpdate.OnProgress += NormalUpdate_OnProgress;
            ChangePieceUpdate.OnProgress += ChangePieceUpdate_OnProgress;
        }

        public FormulaUpdate(IUpdateAlgorithm changePieceAlgo, IUpdateAlgorithm normal)
        {
            UseChangePieces = true;

            ChangePieceUpdate = changePieceAlgo;

            NormalUpdate = normal;

            // Both handlers stay attached for the object's lifetime, because nothing in this class
            // detaches them.
            NormalUpdate.OnProgress += NormalUpdate_OnProgress;
            ChangePieceUpdate.OnProgress += ChangePieceUpdate_OnProgress;
        }

        public void SetWorkbookContext(WorkbookContext context)
        {
            // The plain algorithm gets no context, so this setting matters only while
            // UseChangePieces is true.
            ChangePieceUpdate.WorkbookContext = context;
        }

        private void ChangePieceUpdate_OnProgress(object sender, ProgressUpdate e)
        {
            OnProgress?.Invoke(this, e);
        }

        private void NormalUpdate_OnProgress(object sender, ProgressUpdate e)
        {
            OnProgress?.Invoke(this, e);
        }

        /// <summary>
        /// Refresh the formulas with a list of formulas.
        /// </summary>
        /// <param name="formulas">List to be updated</param>
        public async Task UpdateAsync(List<IReportObject> formulas, CancellationToken token = default(CancellationToken))
        {
            // The flag is read once when the call starts, so changing it during an await affects
            // only later calls.
            if (UseChangePieces)
            {
                await ChangePieceUpdate.Update(formulas, token);
            }
            else
            {
                await NormalUpdate.Update(formulas, token);
            }
        }
    }
}
