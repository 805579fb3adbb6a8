/*
 * Represents one report workbook: the Interop Workbook, its report sheets and active sheet, its
 * snapshots, and the data source connection. It owns an IInspectorUDF and an IFormulaUpdate.
 * Updates can run over the whole workbook, the current sheet, the selected cells or the selected
 * snapshots, each filtered and cancellable. It also loads and saves report XML and versions,
 * orders and names sheets, and raises events for tree refresh, tooltip errors, saves and insert
 * hooks. Several flags let callers skip or disable the next notification, update or migration.
 */
using Microsoft.Office.Interop.Excel;
using PWInspector.Common.Models;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.UI.Ribbon;
using MiroRel.Logic.Undo;
using MiroRel.Polyworks;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface IReportWorkbook
    {
        event EventHandler OnRefreshTreeview;
        event EventHandler AfterRefreshTreeview;

        event EventHandler<ToolTipEventArgs> OnShowTooltipError;
        /// <summary>
        /// Carries an UpdatedProject, the same type that UpdateWorkbookAsync returns.
        /// </summary>
        event EventHandler<UpdatedProject> OnInspectorSave;
        event EventHandler<BeforeInsertEventData> BeforeInsert;
        event EventHandler<IReportWorkbook> OnWorkbookSaved;

        /// <summary>
        /// Settable flag read around save notifications; DisableNotifications below is a broader
        /// switch.
        /// </summary>
        bool SkipNextSaveNotification { get; set; }
        /// <summary>
        /// Settable in memory, while GetSavedVersion returns an RLVersion separately.
        /// </summary>
        RLVersion ReportVersion { get; set; }

        #region Properties
        IReportSheet ActiveSheet { get; set; }
        WorkbookContext Context { get; }
        IPolyworksDataSource DataSource { get; }
        string DefaultPath { get; }
        bool DisableNotifications { get; set; }
        Microsoft.Office.Interop.Excel.Application ExcelApp { get; set; }
        /// <summary>
        /// Read-only; Connect and Disconnect are the calls that change the connection.
        /// </summary>
        bool IsConnected { get; }
        List<PWSnap> ListSnap { get; }
        string Path { get; }

        LanroVel.Inspector.PWProjectData ProjectData { get; set; }
        List<LanroVel.Inspector.PWWorkspace> ReportSources { get; set; }
        RibbonWorkbook RibbonState { get; set; }
        List<IReportSheet> Sheets { get; set; }
        /// <summary>
        /// IInspectorUDF instance that evaluates and registers the workbook's worksheet functions.
        /// </summary>
        IInspectorUDF UDF { get; }
        /// <summary>
        /// IFormulaUpdate instance used by the update methods.
        /// </summary>
        IFormulaUpdate Update { get; }
        bool VerifyPendingUDFs { get; set; }
        Workbook Workbook { get; set; }
        IRLUndoManager RLUndoManager { get; set; }
        bool ExistsChartSheets { get; set; }
        bool SkipMigrationFlag { get; set; }
        bool PiecesOutOfRange { get; set; }
        /// <summary>
        /// Settable flag that lets one update after a piece change be skipped;
        /// IBackupConnection.Restore exposes a similar skip option.
        /// </summary>
        bool SkipNextUpdateOnPieceChange { get; set; }
        #endregion

        void AddMissingSheets();
        void Close(bool saveChanges = false);
        /// <summary>
        /// Asynchronous; takes the data source to use, while the DataSource property itself has no
        /// setter.
        /// </summary>
        Task Connect(IPolyworksDataSource ds);
        IReportSheet CreateSheet(string newName = null);
        void DisablePieceChange();
        Task Disconnect();
        void EnablePieceChange();
        List<IFormula> GetCurrentSheetFormulas();
        List<IReportObject> GetCurrentSheetObjects();
        List<IFormula> GetFormulas();
        List<IReportObject> GetReportObjects();
        List<IFormula> GetSelectedFormulas();
        List<PWSnap> GetSelectedSnaps();
        List<PWSnap> GetSnaps();
        void InsertSnapshot(PWSnap tempPW, Image image);
        /// <summary>
        /// Same parameters as IObmeVo.InsertUDF, but returns a Task.
        /// </summary>
        Task InsertUDF(string udf, int deltaPosRow = 0, int deltaPosCol = 0);
        Task InsertUDFTableAsync(UDFTable udfs);
        Task InsertUDFTableAsync(UDFTable udfs, int colIndex, int rowIndex);
        void Load();
        IReportSheet LoadSheet(Worksheet sh);
        /// <summary>
        /// Takes only the message text; OnShowTooltipError carries ToolTipEventArgs.
        /// </summary>
        void NotifyShowTooltipError(string msg);
        /// <summary>
        /// Asynchronous, with no arguments, so it works from state the workbook already holds.
        /// </summary>
        Task RegisterPendingUDF();
        /// <summary>
        /// Records a report source from workspace and project identifiers, names and a source
        /// version string.
        /// </summary>
        void RegisterReportSource(string workspacePath, string workspaceId, string projectId, string projectName, string sourceVersion);
        void OrderSheets();
        /// <summary>
        /// fileName defaults to null; the overload below adds a file format and an alerts switch.
        /// </summary>
        void Save(string fileName = null);
        void SaveXML();
        void UnloadSheet(Worksheet sh);
        void UpdateActiveSheet();
        /// <summary>
        /// The four Update methods match the non-None UpdateType members by name, and each takes an
        /// optional UpdateFilter and token.
        /// </summary>
        Task UpdateCurrentSheetAsync(UpdateFilter filter = null, System.Threading.CancellationToken token = default);
        Task UpdateSelectedCellsAsync(UpdateFilter filter = null, System.Threading.CancellationToken token = default);
        Task UpdateSelectedSnapshotsAsync(UpdateFilter filter = null, System.Threading.CancellationToken token = default);
        /// <summary>
        /// Only the whole-workbook update returns a result, an UpdatedProject.
        /// </summary>
        Task<UpdatedProject> UpdateWorkbookAsync(UpdateFilter filter = null, System.Threading.CancellationToken token = default);
        RLVersion GetSavedVersion();
        bool ContainsReportItems();
        Task UpdateContext();
        void UpdateProjectData();
        void NotifyInspectorUpdate();
        void VerifyChartSheets();
        bool IsSafeFormat();
        bool ExistsFormula(Func<string, bool> selector);
        void NotifyAfterRefresh();
        /// <summary>
        /// Looks up a sheet's position from its id and returns an int.
        /// </summary>
        int FindSheetPositionIndex(string sheetid);
        IReportSheet GetLastSheet();
        /// <summary>
        /// Overload that adds a visibility flag.
        /// </summary>
        IReportSheet GetLastSheet(bool isVisible);


        /// <summary>
        /// Takes a suggested sheet name and returns the name to use.
        /// </summary>
        string ValidateNewSheetName(string suggestedName);
        string GetName();


        /// <summary>
        /// disableAlerts defaults to false; GetFileFormat returns the same XlFileFormat type.
        /// </summary>
        void Save(string file, XlFileFormat fileFormat, bool disableAlerts = false);
        XlFileFormat GetFileFormat();
    }


}
