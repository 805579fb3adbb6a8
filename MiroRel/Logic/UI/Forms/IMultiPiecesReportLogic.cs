/*
 * Declares the contract for a multi-piece report feature: counting and listing formulas from
 * differing projects, working out which pieces each sheet or the workbook holds, and rewriting
 * formula inputs in place, in a new sheet, in a new workbook or across sheets. The replace
 * operations return a plain Task and take an optional cancellation token. Progress, missing
 * snapshots, errors and completion are reported through the events.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Logic.Util;

namespace MiroRel.Logic.UI.Forms
{
    public interface IMultiPiecesReportLogic
    {
        IReportWorkbook ReportWorkbook { get; }

        IExcelTask ExcelTask { get; set; }

        /// <summary>
        /// Typed as IObmeVo even though the name says ExcelApp.
        /// </summary>
        IObmeVo ExcelApp { get; set; }

        event EventHandler OnFinish;

        /// <summary>
        /// OnUpdate carries an array of strings as its payload, while OnFinish, OnRestoreCursor and
        /// OnSnapshotMissing carry none.
        /// </summary>
        event EventHandler<string[]> OnUpdate;

        event EventHandler OnRestoreCursor;

        event EventHandler<ProgressReport> OnProgress;

        event EventHandler<SnapshotProgress> OnSnapshotProgress;

        event EventHandler OnSnapshotMissing;

        event EventHandler<Exception> OnError;

        int GetDifferentProjectCount(IReportSheet sourceSheet);

        List<IFormula> GetDifferentProjectData();

        Task ReplaceInputInNewSheet(IReportSheet sourceSheet, List<NewSheetInfo> replacements, CancellationToken token = default(CancellationToken));

        /// <summary>
        /// This overload takes the input range as a string.
        /// </summary>
        Task ReplaceInput(string rangeInput, List<ReplaceInfo> replacements, CancellationToken token = default(CancellationToken));

        /// <summary>
        /// This overload takes a sheet, a range selection and a filter for the formulas. When no
        /// option is passed, an image whose snapshot is missing is removed from the sheet.
        /// </summary>
        Task ReplaceInput(IReportSheet sheet, RangeSelection inputRange, List<ReplaceInfo> replacements, IReportObjectFilter formulaFilter, MissingSnapshotBehaviorOpts missingSnapshotBehaviorOpts = MissingSnapshotBehaviorOpts.RemoveImageFromSheet, CancellationToken token = default(CancellationToken));

        Task<List<PiecesPerSheet>> DetermineSheetPieces();

        Task<List<PiecesPerSheet>> DetermineWorkbookPieces();

        Task<List<PieceBase>> GetPieceList();

        Task ReplaceInputInNewWorkbook(List<NewWorkbookInfo> replacements, CancellationToken token = default(CancellationToken));

        /// <summary>
        /// Takes the same piece name, replacements, properties and isColumn flag as
        /// ReplaceInputAcrossSheets, but returns a bool directly instead of a Task.
        /// </summary>
        bool OverwritesExistingData(string sourcePieceName, List<NewWorkbookInfo> replacements, PropertiesToReport propertiesToReport, bool isColumn);

        /// <summary>
        /// The isColumn flag defaults to true, as it follows the optional token.
        /// </summary>
        Task ReplaceInputAcrossSheets(List<IFormula> availableFormulas, string sourcePieceName, PropertiesToReport propertiesToReport, List<NewWorkbookInfo> replacements, CancellationToken token = default(CancellationToken), bool isColumn = true);

        FormulaData GetWorkbookFormulas();

        List<IFormula> FilterFormulasByProperty(List<IFormula> formulas, PropertiesToReport propertiesToReport);

        PropertiesToReport GetPropertiesToReport(List<IFormula> formulas, string piece);

        List<IFormula> GetSelectedFormulasAsync(string rangeInput);

        List<IFormula> GetAllFormulas();

        string GetPieceName(string pieceId);

        /// <summary>
        /// Accepts either an id or a name, resolved against the given list, while the one-argument
        /// overload takes only an id.
        /// </summary>
        string GetPieceName(List<PieceBase> pieces, string pieceIdOrName);

        WorkbookContext GetWorkbookContext();

        RangeSelection CalculateCellRange(RangeSelection rannge, List<IFormula> formulas);
    }

    /// <summary>
    /// Narrows a sequence of report objects, and the sheet overload of ReplaceInput takes one as
    /// its formulaFilter.
    /// </summary>
    public interface IReportObjectFilter
    {
        IEnumerable<IReportObject> Filter(IEnumerable<IReportObject> filter);
    }

    /// <summary>
    /// Gives the two orientations for inserting, by column or by row.
    /// </summary>
    public enum InsertDirection
    {
        ByColum,
        ByRow
    }

    /// <summary>
    /// Chooses what the sheet overload of ReplaceInput does with an image whose snapshot is
    /// missing.
    /// </summary>
    public enum MissingSnapshotBehaviorOpts
    {
        PlaceNotFoundImage,
        RemoveImageFromSheet
    }
}
