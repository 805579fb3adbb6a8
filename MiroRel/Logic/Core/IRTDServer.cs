/*
 * Registers a PWFormula for a calling cell and returns an object. Events carrying the IFormula are
 * raised on registration and unregistration, and GetFormulas lists the formulas held.
 */
using MiroRel.Logic.Core.UDF;
using System;
using System.Collections.Generic;

namespace MiroRel.Logic.Core
{
    public interface IRTDServer
    {
        event EventHandler<IFormula> OnRegistration;
        event EventHandler<IFormula> OnUnregistration;

        object Register(PWFormula formula, CallerData cell);
        List<IFormula> GetFormulas();
    }
}
