/*
 * Tracks a batch of formulas being written into Excel cells and decides when every cell has
 * reported back. ListenPendingRegistration records each formula under a sheet/row/column key,
 * along with the number of PW calls its text contains. It then starts a 20-second timer and writes
 * the formulas through ComExecution with screen updating and automatic calculation suspended.
 * NotifyRegistration and NotifyRegistrationCellExecuted lower PendingCount as cells stop being
 * pending; at zero the records are cleared and OnFinish fires. Each notification restarts the
 * timer, and if it elapses first, OnTimeout fires and the records are dropped.
 */
using Microsoft.Office.Interop.Excel;
using PWInspectorCOM.Util;
using System;
using System.Collections.Generic;
using System.Timers;

namespace MiroRel.Logic.Core
{
    public class PendingRegistration : IPendingRegistration
    {
        public static bool IsRegisteringFlag { get; set; }

        public event EventHandler OnStart;

        public event EventHandler OnFinish;

        public event EventHandler OnTimeout;

        /// <summary>
        /// Keyed by CreateId text; each entry keeps the cell's earlier value and its received and
        /// expected notification counts.
        /// </summary>
        private Dictionary<string, PendingUDF> Pending { get; set; }

        /// <summary>
        /// Number of distinct cells still pending; it is set from Pending.Count and lowered once
        /// per cell, and IsFinished treats zero or below as done.
        /// </summary>
        public int PendingCount { get; private set; }

        /// <summary>
        /// Milliseconds, so the timer interval is 20 seconds.
        /// </summary>
        private int TimeoutNotification { get; set; }

        /// <summary>
        /// A System.Timers.Timer with no SynchronizingObject raises Elapsed on a thread-pool
        /// thread, so Timer_Elapsed runs apart from the Excel calls.
        /// </summary>
        private Timer Timer { get; set; }

        private IComExecution ComExecution { get; set; }

        private FormulaUtil FormulaUtil { get; set; }

        private IObmeVo App { get; set; }

        public PendingRegistration(IObmeVo app)
        {
            Init(new ComExecution(), new FormulaUtil(), app);
        }

        private void Init(IComExecution com, FormulaUtil formula, IObmeVo app)
        {
            Pending = new Dictionary<string, PendingUDF>();
            PendingCount = 0;
            TimeoutNotification = 20000;
            Timer = new Timer(TimeoutNotification);
            Timer.Elapsed += Timer_Elapsed;
            ComExecution = com;
            FormulaUtil = formula;
            App = app;
        }

        public void ListenPendingRegistration(List<PendingFormula> formulasPending, IPendingFormulaCreator creator = null)
        {
            Pending = new Dictionary<string, PendingUDF>();

            OnStart_();

            // With nothing to write, OnFinish fires right away and the timer is never started.
            if (formulasPending.Count == 0)
            {
                OnFinish_();
            }
            else
            {
                foreach (var formula in formulasPending)
                {
                    // AddPending ignores a repeated key, so two formulas for sheet "S1" row 2
                    // column 3 make one entry "[S1]2,3" and count as one cell.
                    AddPending(formula.SheetID, formula.Row, formula.Column, formula.Value, formula.Formula);
                }

                PendingCount = Pending.Count;

                // Started before the writes so the timeout window also covers the write itself.
                Timer.Start();

                ComExecution.ExecuteWithFilter(() =>
                {
                    ExecutePending(formulasPending, creator);
                });
            }
        }

        private void ExecutePending(List<PendingFormula> formulasPending, IPendingFormulaCreator creator = null)
        {
            // Nullable so the finally block restores only settings that were actually read; if
            // reading them throws, nothing is written back.
            var currentScreenUpdating = default(bool?);
            var currentCalc = default(XlCalculation?);
            var app = App;
            Exception ex = null;

            try
            {
                currentScreenUpdating = app.ScreenUpdating;
                currentCalc = app.CalculationMode;

                app.ScreenUpdating = false;
                app.CalculationMode = XlCalculation.xlCalculationManual;

                foreach (var formula in formulasPending)
                {
                    // Each cell has its own try so one COMException does not stop the remaining
                    // writes; only the last one is kept and rethrown after the settings are
                    // restored.
                    try
                    {
                        if (IsStillPending(formula))
                        {
                            // The creator rewrites the text only when both it and the formula are
                            // non-null; otherwise the formula is assigned as given, null included.
                            formula.Cell.Formula = formula.Formula == null || creator == null
                                ? formula.Formula
                                : creator.CreateString(formula.Formula, formula);
                        }
                        else
                        {
                            // A cell that no longer needs writing restarts the countdown, giving
                            // another 20 seconds.
                            Timer.Stop();
                            Timer.Start();
                        }
                    }
                    catch (System.Runtime.InteropServices.COMException e)
                    {
                        ex = e;
                    }
                }
            }
            finally
            {
                if (currentScreenUpdating != null)
                    app.ScreenUpdating = currentScreenUpdating.Value;

                if (currentCalc != null)
                    app.CalculationMode = currentCalc.Value;
            }
            if (ex != null) throw ex;
        }

        private bool IsStillPending(PendingFormula formula)
        {
            var id = CreateId(formula.SheetID, formula.Row, formula.Column);
            return Pending.ContainsKey(id) && Pending[id].IsPending();
        }

        public bool IsRegistering()
        {
            return !IsFinished();
        }

        public bool IsFinished()
        {
            return PendingCount <= 0;
        }

        public object GetValuePreviousRegistration(string sheetId, int indexRow, int indexCol)
        {
            // Callers pass zero-based indexes while keys use the one-based values from
            // PendingFormula, so row 0, column 4 on "S1" looks up "[S1]1,5"; unknown cells give
            // null.
            var id = CreateId(sheetId, indexRow + 1, indexCol + 1);

            if (!Pending.ContainsKey(id))
            {
                return null;
            }

            return Pending[id].Value;
        }

        public void NotifyRegistration(string sheetId, int indexRow, int indexCol)
        {
            NotifyPending(sheetId, indexRow + 1, indexCol + 1);
            RaiseOnFinishedIfCompleted();
        }

        private void RaiseOnFinishedIfCompleted()
        {
            // Stopping first resets the countdown, so a later Start measures a fresh 20 seconds.
            Timer.Stop();

            if (IsFinished())
            {
                // Cleared before OnFinish fires, so handlers already see an empty registration.
                ClearRegistration();
                OnFinish_();
            }
            else
            {
                Timer.Start();
            }
        }

        public void NotifyRegistrationCellExecuted(string sheetId, int indexRow, int indexCol)
        {
            NotifyComplete(sheetId, indexRow + 1, indexCol + 1);
            RaiseOnFinishedIfCompleted();
        }

        public void ClearRegistration()
        {
            Pending = new Dictionary<string, PendingUDF>();
            PendingCount = 0;
        }

        private void AddPending(string sheetId, int row, int column, object value, string formula)
        {
            var id = CreateId(sheetId, row, column);

            if (!Pending.ContainsKey(id))
            {
                var pwCallCount = FormulaUtil.CountPWFormulas(formula);

                Pending.Add(id,
                    new PendingUDF()
                    {
                        Value = value,
                        NotificationsReceived = 0,
                        NotificationsExpected = pwCallCount
                    }
                );
            }
        }

        private void NotifyPending(string sheetId, int row, int column)
        {
            var id = CreateId(sheetId, row, column);

            if (Pending.ContainsKey(id))
            {
                var previous = Pending[id];
                var wasPending = previous.IsPending();

                previous.NotificationsReceived++;

                // PendingCount drops only when this call moves the cell from pending to not
                // pending, so extra notifications for a finished cell change nothing.
                if (wasPending && !previous.IsPending())
                {
                    PendingCount--;
                }
            }
        }

        private void NotifyComplete(string sheetId, int row, int column)
        {
            var id = CreateId(sheetId, row, column);

            if (Pending.ContainsKey(id))
            {
                var previous = Pending[id];
                var wasPending = previous.IsPending();

                previous.SetAsCompleted();

                // Same transition rule as NotifyPending, so a cell counted down by notifications
                // is not counted again here.
                if (wasPending && !previous.IsPending())
                {
                    PendingCount--;
                }
            }
        }

        private string CreateId(string sheetId, int row, int column)
        {
            // For example, sheet "S1", row 3, column 2 gives "[S1]3,2".
            return $"[{sheetId}]{row},{column}";
        }

        private void OnStart_()
        {
            OnStart?.Invoke(this, null);
        }

        private void OnFinish_()
        {
            OnFinish?.Invoke(this, null);
        }

        private void OnTimeout_()
        {
            OnTimeout?.Invoke(this, null);
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timeout event is raised before the stop and clear, so handlers can still read
            // the pending entries; stopping also keeps the auto-resetting timer from firing again.
            OnTimeout_();
            Timer.Stop();
            ClearRegistration();
        }
    }
}
