/*
 * Connects PWFormula instances to Excel-DNA's observable RTD mechanism and tracks which formulas
 * are live. Register flattens a formula's arguments and caller position into a key array and hands
 * ExcelAsyncUtil.Observe a RegistrationHelper as the source. When Excel subscribes, the helper
 * calls AddFormula, which raises OnRegistration, adds the formula to Formulas and starts a first
 * update if the value is still the placeholder. Disposal goes through RemoveFormula, which raises
 * OnUnregistration and drops the formula. Both paths share one lock, and GetFormulas returns that
 * list itself rather than a copy.
 */
using ExcelDna.Integration;
using PWInspector.Common.Util;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.Util;
using MiroRel.Util;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MiroRel.Logic.Core
{
    public class RTDObservable : IRTDServer
    {
        /// <summary>
        /// Abstractions over the observe call and the task runner; the parameterless constructor
        /// supplies default implementations, while the other constructor takes replacements.
        /// </summary>
        private IExcelAsyncUtil ExcelAsyncUtil { get; set; }

        private IExcelTask ExcelTask { get; set; }

        public event System.EventHandler<IFormula> OnRegistration;

        public event System.EventHandler<IFormula> OnUnregistration;

        /// <summary>
        /// Formulas that uses RTD.
        /// </summary>
        private List<IFormula> Formulas { get; set; }

        /// <summary>
        /// Placeholder shown until a real result arrives; AddFormula compares against it to decide
        /// whether to fetch a value.
        /// </summary>
        private readonly string NoValueString = "...";

        /// <summary>
        /// Lock object serialising AddFormula and RemoveFormula, covering the Formulas list and the
        /// event calls.
        /// </summary>
        private object obj = new object();

        public RTDObservable()
        {
            Formulas = new List<IFormula>();
            ExcelAsyncUtil = new ExcelAsyncUtilImp();
            ExcelTask = new ExcelTask();
        }

        public RTDObservable(IExcelAsyncUtil excelAsync, IExcelTask excelTask)
        {
            Formulas = new List<IFormula>();
            ExcelAsyncUtil = excelAsync;
            ExcelTask = excelTask;
        }

        public List<IFormula> GetFormulas() => Formulas;

        /// <summary>
        /// Register a new function into excel.
        /// </summary>
        public object Register(PWFormula formula, CallerData cell)
        {
            // Convert the arguments into object array, check the RangeSeletion
            object[] arguments = formula.Params;
            var func = formula.FuncName;

            // Arguments come first, followed by the caller's row, column and sheet id. With two
            // arguments the array has length 5, and slots 2, 3 and 4 carry the position, so
            // identical formulas in different cells get different Observe keys.
            object[] target = new object[arguments.Length + 3];
            // The loop bound comes from Params but indexes Arguments, so Arguments must have at
            // least as many entries as Params.
            for (int i = 0; i < arguments.Length; ++i)
            {
                var argument = formula.Arguments[i];

                if (argument.IsReference())
                {
                    var rangeSelection = argument.Reference;
                    // A reference argument is encoded as "firstRow,firstCol,lastRow,lastCol,"
                    // followed by the argument; rows 2 to 5 of column 1 give "2,1,5,1," plus the
                    // argument's text.
                    target[i] = rangeSelection.IndexFirstRow + "," +
                                rangeSelection.IndexFirstColumn + "," +
                                rangeSelection.IndexLastRow + "," +
                                rangeSelection.IndexLastColumn + "," +
                                arguments[i];
                }
                else
                {
                    target[i] = arguments[i];
                }
            }

            var callerCell = cell;

            target[arguments.Length] = callerCell.RowFirst;
            target[arguments.Length + 1] = callerCell.ColumnFirst;
            target[arguments.Length + 2] = callerCell.SheetId.ToString();

            formula.RowIndex = callerCell.RowFirst;
            formula.ColumnIndex = callerCell.ColumnFirst;
            // An existing value is kept; only an unset one becomes the placeholder, which later
            // triggers the first fetch.
            formula.Value = formula.Value ?? NoValueString;
            formula.Cell = callerCell.Reference;

            var helper = new RegistrationHelper(formula);
            helper.OnSuscribe = (e) =>
            {
                AddFormula(e);
            };

            helper.OnDispose = (e) =>
            {
                RemoveFormula(e);
            };

            // The source factory returns the same helper every time, so subscription and disposal
            // always reach this formula's callbacks.
            return ExcelAsyncUtil.Observe(func, target, new ExcelObservableSource(() =>
            {
                return helper;
            }));
        }

        private void AddFormula(IFormula e)
        {
            lock (obj)
            {
                // The add sits in finally so the formula is listed even if an OnRegistration
                // handler throws; that exception still propagates afterwards.
                try
                {
                    NotifyRegistration(e);
                }
                finally
                {
                    Formulas.Add(e);

                    if (e.Value is string && e.Value.ToString() == NoValueString)
                    {
                        try
                        {
                            var task = e.UpdateAsync();
                            // On the WinForms context the task goes to ExcelTask.Run instead of
                            // being waited on here; otherwise it is waited on synchronously while
                            // the lock is held.
                            if (SynchronizationContext.Current is WindowsFormsSynchronizationContext)
                            {
                                ExcelTask.Run(async () => await task);
                            }
                            else
                            {
                                // A task in the Created state would never finish, so Wait would
                                // block forever; it is started first.
                                if (task.Status == TaskStatus.Created) task.Start();
                                task.Wait();
                            }
                        }
                        catch(System.Exception ex)
                        {
                            // Update failures are logged and swallowed, and the formula stays
                            // registered with its placeholder.
                            MiroRel.Util.Log.LogEntry(ex);
                        }
                    }
                }
            }
        }

        private void RemoveFormula(IFormula e)
        {
            lock (obj)
            {
                try
                {
                    NotifyUnRegistration(e);
                }
                finally
                {
                    Formulas.Remove(e);
                }
            }
        }

        private void NotifyRegistration(IFormula e)
        {
            OnRegistration?.Invoke(this, e);
        }

        private void NotifyUnRegistration(IFormula e)
        {
            OnUnregistration?.Invoke(this, e);
        }
    }
}
