/*
 * Represents one sheet of a report, bound to Interop Worksheet and Chart properties and to a data
 * source. It tracks the formulas, snapshots and pictures placed on the sheet, and inserts function
 * text or tables of function text at given positions. It also converts between range text and
 * RangeSelection and handles merged cells, copying and renaming. Insert and clean-up work raises
 * progress events, with hooks before and around table inserts. Selection and change events forward
 * sheet activity.
 */
using Microsoft.Office.Interop.Excel;
using PWInspector.Common.Models;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.Undo;
using MiroRel.Polyworks;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace MiroRel.Logic.Core
{
    public interface IReportSheet
    {
        /// <summary>
        /// Settable, so a sheet can be rebound to another data source.
        /// </summary>
        IPolyworksDataSource DataSource { get; set; }
        string Id { get; }
        List<PWSnap> ListSnap { get; set; }
        string Name { get; }
        Worksheet Worksheet { get; set; }
        Chart Chart { get; set; }

        event EventHandler<ProgressReport> OnInsertProgress;
        event EventHandler<ProgressReport> OnCleanTableProgress;
        event EventHandler<BeforeInsertEventData> BeforeInsert;
        event EventHandler BeforeUDFTableInsert;
        event EventHandler AfterUDFTableInsert;
        event EventHandler OnSelectionChanged;
        /// <summary>
        /// Carries the RangeSelection affected by the change.
        /// </summary>
        event EventHandler<RangeSelection> OnChange;

        /// <summary>
        /// Counterpart of RemoveFormula; GetFormulas returns the current set.
        /// </summary>
        void AddFormula(IFormula formula);

        void AssociateSnaps(List<PWSnap> listnap);
        Task Copy(IReportSheet target);
        /// <summary>
        /// Takes row then column, unlike InsertUDF and GetCellFormula, which take column first.
        /// </summary>
        bool RangeIsEmpty(int row, int col);
        bool IsEmpty();
        bool IsVisible();
        List<IFormula> GetFormulas();
        Task<Image> GetOnlyImage(PWSnap tempPW);
        List<IReportObject> GetReportObjects();
        /// <summary>
        /// One overload per Interop selection shape: DrawingObjects, a single Picture, or Pictures;
        /// the parameterless overload below takes no selection.
        /// </summary>
        List<PWSnap> GetSnaps(DrawingObjects selection);
        List<PWSnap> GetSnaps(Picture selection);
        List<PWSnap> GetSnaps(Pictures selection);
        List<PWSnap> GetSnaps();
        List<PWPicture> GetPics();
        /// <summary>
        /// Asynchronous, while InsertSnapshot with the same parameters is synchronous.
        /// </summary>
        Task InsertDuplicatedSnapshot(PWSnap tempPW, Image image);
        void InsertSnapshot(PWSnap tempPW, Image image);
        /// <summary>
        /// Column comes before row; insertType defaults to NormalInsert.
        /// </summary>
        void InsertUDF(string udf, int colIndex, int rowIndex, InsertType insertType = InsertType.NormalInsert);
        /// <summary>
        /// Asynchronous form of InsertUDF with the same argument order and default.
        /// </summary>
        Task InsertUDFAsync(string udf, int colIndex, int rowIndex, InsertType insertType = InsertType.NormalInsert);
        Task InsertUDFTableAsync(UDFTable udfs, int colIndex, int rowIndex);
        /// <summary>
        /// Extended table insert: the merged-cell flag is passed explicitly, while insertType and
        /// activePiece have defaults.
        /// </summary>
        Task InsertUDFTableAsync(UDFTable udfs, int colIndex, int rowIndex, bool calculateMergedCells, InsertType insertType = InsertType.NormalInsert, string activePiece = "");
        /// <summary>
        /// ParseRange and GetRangeFromString share the string-to-RangeSelection signature;
        /// GetStringFromRange goes the other way.
        /// </summary>
        RangeSelection ParseRange(string range);
        void RemoveFormula(IFormula e);
        void Rename(string name);
        void RemoveSnap(string id);
        void PlaceNotFoundImageInSnap(string id, PWSnap snap);
        void UpdateSnap(string id, PWSnap snap);
        void UpdateSnapContext(string id, Context ctx);

        /// <summary>
        /// Returns PendingFormula entries, the type that IInspectorUDF.RegisterPendingUDF accepts.
        /// </summary>
        List<PendingFormula> FindPendingFormulas();
        /// <summary>
        /// Column before row, the reverse of RangeIsEmpty and GetMergedLength.
        /// </summary>
        string GetCellFormula(int column, int row);
        SnapData GetSnapData(string snap);
        void CopySnapsAndPics(IReportSheet to);
        RangeSelection GetRangeFromString(string range);
        string GetStringFromRange(RangeSelection selection);
        RangeSelection GetUsedRange();
        void SelectRange(string range);
        string GetSelection();

        bool IsMergedCell(RangeSelection selection);
        /// <summary>
        /// Row then column, with byColumn choosing the direction; the overload below adds a
        /// checkIfEmpty flag.
        /// </summary>
        int GetMergedLength(int row, int col, bool byColumn);
        int GetMergedLength(int row, int col, bool byColumn, bool checkIfEmpty);
        /// <summary>
        /// The selector is a predicate over strings; IReportWorkbook declares the same method.
        /// </summary>
        bool ExistsFormula(Func<string, bool> selector);
        IEnumerable<ReportCell> FindPWFormulas();
        PWPicture GetSnapPreview(string snapId);
        int GetUsedRangeCount();
        /// <summary>
        /// Copies the cells described by each CopyData entry, asynchronously.
        /// </summary>
        Task CopyCells(List<CopyData> copyData);
        Task CopyAfter(IReportSheet sheet);
        /// <summary>
        /// Takes no arguments, unlike ISnapshotManager.ChangeSnapId, which works on a single
        /// PWSnap.
        /// </summary>
        void ChangeSnapsIds();
        void Delete();
    }
}
