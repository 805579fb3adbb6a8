using ExcelDna.Integration;
using System;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{
    /// <summary>
    /// Wraps a formula's async evaluation so that, while formulas are being registered again, the
    /// cell gets its earlier value instead of running the real work.
    /// </summary>
    public class RegistrationFilter : IFormulaExecutionFilter
    {

        private IPendingRegistration Registration;
        public RegistrationFilter(IPendingRegistration p)
        {
            this.Registration = p;
        }

        public Func<Task<object>> Filter(Func<Task<object>> func, ExcelReference caller, string reportsheetId)
        {
            var sheetId = reportsheetId;
            var indexRow = caller.RowFirst;
            var indexCol = caller.ColumnFirst;
            
            return async () =>
            {
                // With no registration source, or outside a registration pass, the wrapped
                // function runs unchanged.
                if (this.Registration == null || !this.Registration.IsRegistering())
                    return await func();
                


                // Row and column are taken from the caller when the filter is built, so the replay
                // uses the cell the formula was entered in.
                // An error value is returned as it is, as the result of the call and not its
                // failure: Excel-DNA shows it in the cell as that error.
                object value = this.Registration.GetValuePreviousRegistration(sheetId, indexRow, indexCol);

                // Notifying marks this cell as registered; it must come after the lookup so the
                // previous value is read first.
                this.Registration.NotifyRegistration(sheetId, indexRow, indexCol);
                return await Task.FromResult(value);

            };
        }
    }
}
