using MiroRel.Logic.Core;
using System;
using System.Collections.Generic;

namespace MiroRel.Logic.Core
{
    /// <summary>
    /// Tracks formulas waiting to register with the real-time server, so that cell values are not
    /// lost while they wait.
    /// </summary>
    public interface IPendingRegistration
    {
        /// <summary>
        /// Triggered when the pending registration finishes
        /// </summary>
        event EventHandler OnFinish;

        /// <summary>
        /// Triggered when the pending registration starts
        /// </summary>
        event EventHandler OnStart;

        /// <summary>
        /// Triggered when the pending registration times out
        /// </summary>
        event EventHandler OnTimeout;

        /// <summary>
        /// Returns the value the cell had before it was registered again, so it can be shown
        /// meanwhile.
        /// </summary>
        object GetValuePreviousRegistration(string sheetName, int indexRow, int indexCol);

        bool IsRegistering();

        void ListenPendingRegistration(List<PendingFormula> formulasPending, IPendingFormulaCreator creator = null);

        /// <summary>
        /// The registration is reported first, and the cell execution is reported separately in
        /// NotifyRegistrationCellExecuted.
        /// </summary>
        void NotifyRegistration(string sheetName, int indexRow, int indexCol);

        void NotifyRegistrationCellExecuted(string sheetName, int indexRow, int indexCol);
    }
}
