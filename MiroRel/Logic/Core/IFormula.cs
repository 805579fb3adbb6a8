/*
 * Describes one worksheet function held by a report. It carries the current value and last error,
 * the function name with raw Params and typed Arguments, and the cell position and owning sheet
 * id. Because it extends IReportObject, it also has a Context and an asynchronous update. Values
 * are produced asynchronously, either with a default client or with a supplied IInspectorClient.
 * ReplaceInput returns an IFormula for a new piece, given either as a PieceBase or as a string,
 * with optional replacement arguments.
 */
using ExcelDna.Integration;
using PWInspector.Common.Models;
using LanroVel.Inspector;
using MiroRel.Logic.Core.UDF;
using MiroRel.Polyworks;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface IFormula : IReportObject
    {
        Exception LastError { get; set; }
        object Value { get; set; }
        string FuncName { get; set; }
        object[] Params { get; }
        int RowIndex { get; set; }
        int ColumnIndex { get; set; }
        string ReportSheetId { get; set; }
        /// <summary>
        /// The calling cell as an ExcelDna reference, held alongside the numeric RowIndex and
        /// ColumnIndex.
        /// </summary>
        ExcelReference Cell { get; set; }

        List<Argument> Arguments { get; }

        Task<object> GetValueFunc();
        Task<object> GetValueFunc(IInspectorClient client);
        /// <summary>
        /// parms defaults to null, in which case the caller supplies no replacement argument list.
        /// </summary>
        IFormula ReplaceInput(PieceBase piece, List<Argument> parms = null);
        IFormula ReplaceInput(string pieceParam, List<Argument> parms = null);

        List<string> GetParamsAsNames();
        List<string> GetParmsAsIDs();
        List<Argument> GetParamsPreferringNames();

        /// <summary>
        /// Builds an Argument list from a new raw parameter array.
        /// </summary>
        List<Argument> CopyArguments(object[] newParms);

        Argument GetPieceArgument();
        bool ContainsIds();
    }
}
