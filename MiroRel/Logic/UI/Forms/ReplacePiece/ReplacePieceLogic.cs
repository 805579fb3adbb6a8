/*
 * Replaces one piece's report objects across a workbook's sheets with a replacement piece, and
 * builds the lists of pieces a user can choose from, taken from the workbook or the active
 * project. ReplaceWorkbook subscribes to the multi-piece logic's progress, error, snapshot and
 * missing-snapshot events, runs ReplaceSheet on each sheet in order, then unsubscribes. The
 * handlers update per-sheet formula and snapshot progress, which NotifyProgress sums, stores per
 * sheet and forwards to listeners. The per-sheet sums become the modified count in the result, and
 * the last recorded error is rethrown after the loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PWInspector.Common.Models;
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;

namespace MiroRel.Logic.UI.Forms.ReplacePiece {
  public class ReplacePieceLogic : IReplacePieceLogic {
    public event EventHandler<ReplaceProgress> OnProgress;
    public event EventHandler OnReplaceStart;
    private IMultiPiecesReportLogic MultiPieceLogic { get; set; }
    /// <summary>
    /// Reset for every sheet and written only by OnSheetFormulaProgress; CurrentSnapsProgress below
    /// works the same way for snapshots.
    /// </summary>
    private ProgressData CurrentFormulasProgress { get; set; }
    private ProgressData CurrentSnapsProgress { get; set; }
    private int SnapshotsMissingCount { get; set; }
    /// <summary>
    /// Created by ReplaceWorkbook from the sheet count; NotifyProgress reads it, so it must be set
    /// before any progress handler or NotifyProgress runs.
    /// </summary>
    private ReplaceProgress CurrentReportObjectsProgress { get; set; }
    private SheetsUDFCounter ProcessedUDFCounter { get; set; }
    /// <summary>
    /// Holds the most recent error, whether a sheet threw or the logic raised OnError; a later
    /// error overwrites an earlier one.
    /// </summary>
    private Exception LastErrorReplace { get; set; }
    [ExcludeFromCodeCoverage]
    public ReplacePieceLogic(IReportWorkbook workbook) {
      MultiPieceLogic = new MultiPieceReportLogic(workbook);
      ProcessedUDFCounter = new SheetsUDFCounter();
      LastErrorReplace = null;
      // Progress
      CurrentFormulasProgress = new ProgressData();
      CurrentSnapsProgress = new ProgressData();
      SnapshotsMissingCount = 0;
    }

    public ReplacePieceLogic(IMultiPiecesReportLogic logic) {
      MultiPieceLogic = logic;
      ProcessedUDFCounter = new SheetsUDFCounter();
      LastErrorReplace = null;
      // Progress
      CurrentFormulasProgress = new ProgressData();
      CurrentSnapsProgress = new ProgressData();
      SnapshotsMissingCount = 0;
    }

    /// <summary>
    /// Builds a context from the active project and workspace and reports whether any report
    /// object's workspace or project id-or-name fails to match it; a workbook with no report
    /// objects gives false.
    /// </summary>
    public bool AreTherePiecesFromOtherProject(IReportWorkbook workBook) {
      IReportWorkbook wb = workBook;
      Context ctx = new Context {
        Project = wb.Context.ActiveProject.Id,
        ProjectName = wb.Context.ActiveProject.Name,
        Workspace = wb.Context.ActiveWorkspace.Id,
        WorkspaceName = wb.Context.ActiveWorkspace.Name
      };

      // .Context does not have Id, working with names
      return workBook.GetReportObjects().Exists(f => !IsProjectContext(ctx,f));
    }

    private bool IsProjectContext(Context ctx, IReportObject o) {
      return ctx.IsProjectContext(o.Context.WorkspaceIdOrName, o.Context.ProjectIdOrName);
    }

    /// <summary>
    /// Every entry gets an empty Id, the 1996 date, the default type and the active project's ids
    /// and names, so entries differ only by their piece name fields.
    /// </summary>
    public List<ReplacePiecePiece> GetPiecesFromReportItemsInWorkbook(IReportWorkbook workBook) {
      List<ReplacePiecePiece> pieces = new List<ReplacePiecePiece>();
      List<IReportObject> reportObjects = new List<IReportObject>();
      try {
        reportObjects = workBook.GetReportObjects();        
      } catch ( Exception e) {
        throw e;
      }
      foreach (IReportObject reportObject in reportObjects) {
        ReplacePiecePiece piece = new ReplacePiecePiece {
          Id = string.Empty,
          PieceName = reportObject.Context.PieceName,
          DateTime = new DateTime(1996, 1, 1), // non booked dates are from 1996
          PieceIdOrName = reportObject.Context.PieceIdOrName,
          ProjectId = workBook.Context.ActiveProject.Id,
          WorkspaceId = workBook.Context.ActiveWorkspace.Id,
          WorkspaceName = workBook.Context.ActiveWorkspace.Name,
          ProjectName = workBook.Context.ActiveProject.Name
        };
        // Excluding project property is more consistent to the feature
        // its also more coherent with the warning "there are report objects from other projects"
        if (!(reportObject is PW_ProjectProperty)) {
          if (!IsPieceInList(pieces, piece)) {
            pieces.Add(piece);
          }
        }
      }
      // Runs after deduplication; since every other field is shared, at most one entry with both
      // name fields null can reach this line.
      pieces.RemoveAll(piece => piece.PieceName == null && piece.PieceIdOrName == null);
      return pieces;
    }

    /// <summary>
    /// Each piece from the active project is mapped to an entry; its type and date depend on the
    /// runtime class of the returned piece.
    /// </summary>
    public async Task<List<ReplacePiecePiece>> GetPiecesFromActiveProject(IReportWorkbook workBook) {
      List<ReplacePiecePiece> pieces = new List<ReplacePiecePiece>();
      List<PieceBase> activeProjectPieces = new List<PieceBase>();
      string idActiveProject = workBook.Context.ActiveProject.Id;
      string idActiveWorkspace = workBook.Context.ActiveWorkspace.Id;
      try {
        // Catch of the task here is necesary, to bubble EventIO_CurrentSettingsFailed as ShowBigError
        activeProjectPieces = await workBook.DataSource.GetPiecesBase(idActiveWorkspace, idActiveProject, null, null);
      } catch (Exception e) {
        throw e;
      }

      foreach (PieceBase activeProjectPiece in activeProjectPieces) {
        ReplacePiecePiece piece = new ReplacePiecePiece {
          Id = activeProjectPiece.Id,
          PieceName = activeProjectPiece.BaseName,
          PieceIdOrName = activeProjectPiece.BaseName,
          DateTime = new DateTime(1996, 1, 1), // non booked dates are from 1996
          Type = ReplacePiecePiece.EType.Unknown,
          ProjectId = workBook.Context.ActiveProject.Id,
          WorkspaceId = workBook.Context.ActiveWorkspace.Id,
          ProjectName = workBook.Context.ActiveProject.Name,
          WorkspaceName = workBook.Context.ActiveWorkspace.Name
        };
        // The check is on the exact type, so a subclass of Piece or PieceTemplate keeps the
        // Unknown type and the 1996 date.
        if (activeProjectPiece.GetType() == typeof(Piece)) {
          piece.Type = ReplacePiecePiece.EType.Piece;
          Piece itemAsPiece = (Piece)activeProjectPiece;
          if (itemAsPiece.DateTime.HasValue) {
            piece.DateTime = itemAsPiece.DateTime.Value;
          }
        } else if (activeProjectPiece.GetType() == typeof(PieceTemplate)) {
          piece.Type = ReplacePiecePiece.EType.PieceTemplate;
        }
        if (!IsPieceInList(pieces,piece)) {
          pieces.Add(piece);
        }        
      }
      return pieces;
    }

    /// <summary>
    /// Linear scan using the field-by-field Equals below rather than reference equality, so
    /// building a list this way is quadratic in its length.
    /// </summary>
    private bool IsPieceInList(List<ReplacePiecePiece> list, ReplacePiecePiece piece) {
      for (int i = 0; i < list.Count; i++) {
        if (list[i].Equals(piece)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Mutates the given list in place and returns the same instance; null entries are dropped
    /// whatever type is asked for.
    /// </summary>
    public List<ReplacePiecePiece> RemovePiecesByType(List<ReplacePiecePiece> pieces, ReplacePiecePiece.EType pieceType) {
      pieces.RemoveAll(piece => piece == null || piece.Type == pieceType);
      return pieces;
    }

    /// <summary>
    /// Prefers PieceName and falls back to PieceIdOrName; entries with both null are skipped, so
    /// the result can be shorter than the input.
    /// </summary>
    public List<string> GetPieceNames(List<ReplacePiecePiece> pieces) {
      List<string> pieceNames = new List<string>();
      for (int i = 0; i < pieces.Count; i++) {
        if (pieces[i].PieceName != null) {
          pieceNames.Add(pieces[i].PieceName);
        }
        else if (pieces[i].PieceIdOrName != null) {
          pieceNames.Add(pieces[i].PieceIdOrName);
        }
      }
      return pieceNames;
    }

    public async Task<ReplacePieceResult> ReplaceWorkbook(Context pieceCtx, PieceBase replacementPiece, CancellationToken token = default) {
      IReportWorkbook book = MultiPieceLogic.ReportWorkbook;
      List<IReportSheet> sheets = book.Sheets;
      try {
        // Clear Previous State
        CurrentReportObjectsProgress = new ReplaceProgress(sheets.Count);
        SnapshotsMissingCount = 0;
        ProcessedUDFCounter.Reset();
        LastErrorReplace = null;
        // Link to Logic Events Progess Info
        MultiPieceLogic.OnProgress += OnSheetFormulaProgress;
        MultiPieceLogic.OnError += OnSheetError;
        MultiPieceLogic.OnSnapshotProgress += OnSheetSnapshotProgress;
        MultiPieceLogic.OnSnapshotMissing += OnSnapshotMissing;
        OnReplaceStart?.Invoke(this, new EventArgs());
        // Loop through all Sheets
        for (int i = 0; i < sheets.Count; i++) {
          // Cancellation is checked only between sheets; after a break the remaining sheets are
          // untouched and the method still returns a result unless an error was recorded.
          if (token.IsCancellationRequested) {
            break;
          }

          IReportSheet sheet = sheets[i];
          // Clear State Sheet Loop
          CurrentFormulasProgress = new ProgressData();
          CurrentSnapsProgress = new ProgressData();
          // Set Baseline Per-Sheet Info
          CurrentReportObjectsProgress.SheetId = sheet.Id;
          CurrentReportObjectsProgress.IndexProcessedSheet = i;
          CurrentReportObjectsProgress.ReportObjectsProcessed = 0;
          try {
            // A failure on one sheet is stored and the loop moves on, so later sheets are still
            // processed.
            await ReplaceSheet(sheet, pieceCtx, replacementPiece, token);
          }
          catch (Exception ex) {
            // Sheet Error, continue with next one
            LastErrorReplace = ex;
          }
          // A sheet that ReplaceSheet skips still gets an event and a stored count of zero under
          // its id.
          NotifyProgress(); // Guarantee an evet after each sheet   
        }
      } finally {
        // Unlink to Logic Events Progess Info
        MultiPieceLogic.OnProgress -= OnSheetFormulaProgress;
        MultiPieceLogic.OnError -= OnSheetError;
        MultiPieceLogic.OnSnapshotProgress -= OnSheetSnapshotProgress;
        MultiPieceLogic.OnSnapshotMissing -= OnSnapshotMissing;
        // Final UI update
        NotifyProgress();
      }
      // Last error is bubbled to the caller
      if (LastErrorReplace != null) {
        // Throwing here discards the counts gathered so far; only the last error reaches the
        // caller.
        throw LastErrorReplace;
      }
      // Example: sheet A ends with 3 formulas and 2 snapshots processed and sheet B with 4, giving
      // 9 modified items.
      return new ReplacePieceResult { ItemsModifiedCount = ProcessedUDFCounter.CalcCount(), MissingSnapsCount = SnapshotsMissingCount };
    }

    /// <summary>
    /// The single destination is the used range's top-left cell, so the replacement piece is
    /// applied there for all matching report objects in the range.
    /// </summary>
    public async Task ReplaceSheet(IReportSheet sheet, Context pieceCtx, PieceBase replacementPiece, CancellationToken token = default) {
      var filter = new ReportObjectFilterByPieceContext(pieceCtx);
      // A sheet that holds no formula or snapshot of the piece has nothing to replace.
      if (!filter.Filter(sheet.GetReportObjects()).Any()) {
        return;
      }
      RangeSelection usedRange = sheet.GetUsedRange();
      RangeSelection firstCell = new RangeSelection(usedRange.IndexFirstRow, usedRange.IndexFirstColumn);
      string firstCellAddress = sheet.GetStringFromRange(firstCell);            
      List<ReplaceInfo> destinies = new List<ReplaceInfo> {
        new ReplaceInfo {
          Piece = replacementPiece,
          Destiny = firstCellAddress
        }
      };
      await MultiPieceLogic.ReplaceInput(sheet, usedRange, destinies, filter, MissingSnapshotBehaviorOpts.PlaceNotFoundImage, token);
    }

    /// <summary>
    /// Values are overwritten, not added, because the logic reports a running position and total
    /// within the sheet.
    /// </summary>
    private void OnSheetSnapshotProgress(object sender, SnapshotProgress e) {
      CurrentSnapsProgress.Current = e.Current;
      CurrentSnapsProgress.Total = e.Total;
      NotifyProgress();
    }

    /// <summary>
    /// Only records the error; ReplaceWorkbook decides when it is thrown.
    /// </summary>
    private void OnSheetError(object sender, Exception e) {
      LastErrorReplace = e;
    }

    private void OnSheetFormulaProgress(object sender, ProgressReport e) {
      CurrentFormulasProgress.Total = e.TotalProgress;
      CurrentFormulasProgress.Current = e.IndexProgress;
      NotifyProgress();
    }

    /// <summary>
    /// Example: formulas at 4 of 10 and snapshots at 1 of 3 give 5 processed of 13, and 5 is stored
    /// under the sheet id, replacing the previous value.
    /// </summary>
    private void NotifyProgress() {
      // Progress
      CurrentReportObjectsProgress.ReportObjectsProcessed = CurrentFormulasProgress.Current + CurrentSnapsProgress.Current;
      CurrentReportObjectsProgress.TotalReportObjectsSheet = CurrentFormulasProgress.Total + CurrentSnapsProgress.Total;
      ProcessedUDFCounter.SaveCount(CurrentReportObjectsProgress.SheetId, CurrentReportObjectsProgress.ReportObjectsProcessed);
      // Send Copy of Logic Internal State
      OnProgress?.Invoke(this, CurrentReportObjectsProgress.Copy());
    }

    /// <summary>
    /// Counts across the whole run and is reset only at the start of ReplaceWorkbook.
    /// </summary>
    private void OnSnapshotMissing(object sender, EventArgs e) {
      SnapshotsMissingCount++;
    }
  }

  internal class ProgressData {
    public int Current { get; set; }
    public int Total { get; set; }
    public ProgressData() {
      Current = 0;
      Total = 0;
    }
  }

  public class ReplacePieceResult {
    // # Report Objects that where Modified
    public int ItemsModifiedCount { get; set; }
    /// <summary>
    /// Number of missing-snapshot events seen during the run.
    /// </summary>
    public int MissingSnapsCount { get; set; }
    public ReplacePieceResult() {
      ItemsModifiedCount = 0;
      MissingSnapsCount = 0;
    }
  }

  public class ReplacePiecePiece {
    public enum EType { Piece, PieceTemplate, Unknown, FOLDER };
    public ReplacePiecePiece.EType Type { get; set; }
    public string Id { get; set; }
    public string PieceName { get; set; }
    public string PieceIdOrName { get; set; }
    public DateTime DateTime { get; set; }
    public string ProjectId { get; set; }
    public string WorkspaceId { get; set; }
    public string ProjectName { get; set; }
    public string WorkspaceName { get; set; }

    /// <summary>
    /// This overload does not override object.Equals, so collection lookups such as Contains still
    /// use reference equality; IsPieceInList calls it directly. String fields are compared
    /// ordinally and case-sensitively, and two nulls count as equal.
    /// </summary>
    public bool Equals(ReplacePiecePiece piece) {
      if (this.Type != piece.Type) {
        return false;
      }
      if (this.Id != piece.Id) {
        return false;
      }
      if (this.PieceName != piece.PieceName) {
        return false;
      }
      if (this.PieceIdOrName != piece.PieceIdOrName) {
        return false;
      }
      if (!this.DateTime.Equals(piece.DateTime)) {
        return false;
      }
      if (this.ProjectId != piece.ProjectId) {
        return false;
      }
      if (this.WorkspaceId != piece.WorkspaceId) {
        return false;
      }
      if (this.WorkspaceName != piece.WorkspaceName) {
        return false;
      }
      if (this.ProjectName != piece.ProjectName) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Every field is a string, an enum or a DateTime, so the clone shares no mutable state with
    /// the source.
    /// </summary>
    public ReplacePiecePiece Clone() {
      return new ReplacePiecePiece {
        Type = this.Type,
        Id = this.Id,
        PieceName = this.PieceName,
        PieceIdOrName = this.PieceIdOrName,
        DateTime = this.DateTime,
        ProjectId = this.ProjectId,
        WorkspaceId = this.WorkspaceId,
        ProjectName = this.ProjectName,
        WorkspaceName = this.WorkspaceName
      };
    }

  }

  /// <summary>
  /// Keeps the last processed count reported for each sheet id and sums them for the result.
  /// </summary>
  public class SheetsUDFCounter {
    private Dictionary<string, int> Counts { get; set; }
    public SheetsUDFCounter() {
      Counts = new Dictionary<string, int>();
    }
    public void SaveCount(string sheetId, int numFormulasProcessed) {
      // Progress reported without a sheet id is not counted.
      if (string.IsNullOrEmpty(sheetId)) {
        return;
      }
      // Overwrites instead of adding because each call carries the running total for that sheet.
      if (Counts.ContainsKey(sheetId)) {
        Counts[sheetId] = numFormulasProcessed;
      } else {
        Counts.Add(sheetId, numFormulasProcessed);
      }
    }
    public int CalcCount() {
      int counter = 0;
      foreach (KeyValuePair<string, int> count in Counts) {
        counter += count.Value;
      }
      return counter;
    }
    public void Reset() {
      Counts.Clear();
    }
  }
}
