/*
 * Acts as the Excel-DNA observable for one PWFormula. Subscribe stores the observer on the
 * formula, pushes its current value at once and then fires OnSuscribe. It returns itself, so
 * disposing that handle fires OnDispose.
 */
using ExcelDna.Integration;
using MiroRel.Logic.Core.UDF;
using System;

namespace MiroRel.Logic.Core
{
    public class RegistrationHelper : IExcelObservable, IDisposable
    {
        private PWFormula Formula { get; set; }

        public Action<IFormula> OnSuscribe { get; set; }

        public Action<IFormula> OnDispose { get; set; }

        public RegistrationHelper(PWFormula formula)
        {
            Formula = formula;
        }

        public void Dispose()
        {
            OnDispose?.Invoke(Formula);
        }

        public IDisposable Subscribe(IExcelObserver observer)
        {
            Formula.Observer = observer;
            observer.OnNext(Formula.Value);
            OnSuscribe?.Invoke(Formula); // suscribe the formula

            return this;
        }
    }
}
