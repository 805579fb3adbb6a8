/*
 * Gathers and filters the data behind multi-piece report actions. The loaders fetch the active
 * project's pieces from the data source and store them in reportWorkbook.Context.Pieces, which
 * GetPieceName by id, IsPieceTemplate and PrepareObjs read later, so one loader must run first.
 * The two Determine methods also pair each ordered sheet with the pieces its report objects point
 * at. The filters narrow formula lists by active project, by piece or by function type. Cache
 * calls pass through to one CacheUtil per instance, and PrepareObjs evaluates formulas and loads
 * snapshots one piece group at a time, opening other pieces when asked.
 */
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Resource = LanroVel.Inspector.Resource;

namespace MiroRel.Logic.UI.Forms
{
    public class MultipieceUtils
    {
        /// <summary>
        /// Created once in the constructor; every cache method below forwards to this same
        /// instance.
        /// </summary>
        private CacheUtil Cache { get; set; }

        public MultipieceUtils() {

            Cache = new CacheUtil();
        }

        /// <summary>
        /// Returns an empty list when the workbook is not connected. Otherwise it yields one
        /// PiecesPerSheet per sheet, in the order OrderSheets leaves, each marked Selected; empty
        /// sheets are still listed and only flagged.
        /// </summary>
        public async Task<List<PiecesPerSheet>> DetermineWorkbookPieces(IReportWorkbook reportWorkbook, IPolyworksDataSource dataSource)
        {
            List<PiecesPerSheet> res = new List<PiecesPerSheet>();
            if (!reportWorkbook.IsConnected) {
                return res;
            }

            var ctx = reportWorkbook.Context;

            // Built from the active workspace, project and piece, but only its IsProjectContext
            // test is used below, so objects are matched here on workspace and project alone.
            PWInspector.Common.Models.Context cntx = new PWInspector.Common.Models.Context
            {
                Workspace = ctx.ActiveWorkspace.Id,
                WorkspaceName = ctx.ActiveWorkspace.Name,
                WorkspaceFullPath = ctx.ActiveWorkspace.FullPath,
                Project = ctx.ActiveProject.Id,
                ProjectName = ctx.ActiveProject.Name,
                Piece = ctx.ActivePiece.Id,
                PieceName = ctx.ActivePiece.BaseName
            };



            List<LanroVel.Inspector.PieceBase> projectPieces = await dataSource.GetPiecesBase(ctx.ActiveWorkspace.Id, ctx.ActiveProject.Id);
            // Stores the fetched list on the shared context so later id lookups such as
            // GetPieceName and IsPieceTemplate see the same pieces.
            reportWorkbook.Context.Pieces = projectPieces;

            reportWorkbook.OrderSheets();
            foreach (IReportSheet sheet in reportWorkbook.Sheets)
            {
                List<IReportObject> objects = sheet.GetReportObjects();
                List<IReportObject> objectsProjects = new List<IReportObject>();

                Dictionary<string, LanroVel.Inspector.PieceBase> pieces = new Dictionary<string, LanroVel.Inspector.PieceBase>();

                // Every piece is tested against every object. An object of the active project is
                // appended to objectsProjects once per piece, which matters only for the count
                // test below. With no project pieces the list stays empty even when the sheet has
                // objects.
                foreach (LanroVel.Inspector.PieceBase piece in projectPieces)
                {
                    foreach (IReportObject obj in objects)
                    {
                        if (cntx.IsProjectContext(obj.Context.WorkspaceIdOrName, obj.Context.ProjectIdOrName))
                        {
                            objectsProjects.Add(obj);
                            // Same workspace and project as cntx but with the piece under test, so
                            // IsPieceContext tells whether the object refers to this particular
                            // piece by id or by name.
                            PWInspector.Common.Models.Context pieceCntx = new PWInspector.Common.Models.Context
                            {
                                Workspace = ctx.ActiveWorkspace.Id,
                                WorkspaceName = ctx.ActiveWorkspace.Name,
                                WorkspaceFullPath = ctx.ActiveWorkspace.FullPath,
                                Project = ctx.ActiveProject.Id,
                                ProjectName = ctx.ActiveProject.Name,
                                Piece = piece.Id,
                                PieceName = piece.BaseName
                            };
                            if (pieceCntx.IsPieceContext(obj.Context.WorkspaceIdOrName, obj.Context.ProjectIdOrName, obj.Context.PieceIdOrName))
                            {
                                // Keyed by piece id, so a piece referenced by several objects is
                                // listed once.
                                if (!pieces.ContainsKey(piece.Id))
                                {
                                    pieces.Add(piece.Id, piece);
                                }
                            }                            
                        }
                    }
                }

                // A sheet counts as non-empty when it has cell content, any picture or any object
                // of the active project; a sheet holding only pictures gets IsEmptySheet = false.
                // Both branches add an entry, and they differ only in that flag.
                if (!sheet.IsEmpty() || sheet.GetPics().Count > 0 || objectsProjects.Count() > 0) {
                    res.Add(new PiecesPerSheet
                    {
                        Sheet = sheet,
                        Pieces = pieces.Select(e => e.Value).ToList(),
                        Selected = true,
                        IsEmptySheet = false
                    });

                } else
                {
                    res.Add(new PiecesPerSheet
                    {
                        Sheet = sheet,
                        Pieces = pieces.Select(e => e.Value).ToList(),
                        Selected = true,
                        IsEmptySheet = true
                    });
                }
                
            }
  
            return res;
        }

        /// <summary>
        /// Runs the same scan as DetermineWorkbookPieces, but leaves Selected at its default false
        /// on every entry.
        /// </summary>
        public async Task<List<PiecesPerSheet>> DetermineSheetPieces(IReportWorkbook reportWorkbook, IPolyworksDataSource dataSource)
        {
            List<PiecesPerSheet> res = new List<PiecesPerSheet>();
            if (!reportWorkbook.IsConnected)
            {
                return res;
            }

            var ctx = reportWorkbook.Context;

            PWInspector.Common.Models.Context cntx = new PWInspector.Common.Models.Context
            {
                Workspace = ctx.ActiveWorkspace.Id,
                WorkspaceName = ctx.ActiveWorkspace.Name,
                WorkspaceFullPath = ctx.ActiveWorkspace.FullPath,
                Project = ctx.ActiveProject.Id,
                ProjectName = ctx.ActiveProject.Name,
                Piece = ctx.ActivePiece.Id,
                PieceName = ctx.ActivePiece.BaseName
            };



            List<LanroVel.Inspector.PieceBase> projectPieces = await dataSource.GetPiecesBase(ctx.ActiveWorkspace.Id, ctx.ActiveProject.Id);
            reportWorkbook.Context.Pieces = projectPieces;

            reportWorkbook.OrderSheets();
            foreach (IReportSheet sheet in reportWorkbook.Sheets)
            {
                List<IReportObject> objects = sheet.GetReportObjects();
                List<IReportObject> objectsProjects = new List<IReportObject>();

                Dictionary<string, LanroVel.Inspector.PieceBase> pieces = new Dictionary<string, LanroVel.Inspector.PieceBase>();

                foreach (LanroVel.Inspector.PieceBase piece in projectPieces)
                {
                    foreach (IReportObject obj in objects)
                    {
                        if (cntx.IsProjectContext(obj.Context.WorkspaceIdOrName, obj.Context.ProjectIdOrName))
                        {
                            objectsProjects.Add(obj);
                            PWInspector.Common.Models.Context pieceCntx = new PWInspector.Common.Models.Context
                            {
                                Workspace = ctx.ActiveWorkspace.Id,
                                WorkspaceName = ctx.ActiveWorkspace.Name,
                                WorkspaceFullPath = ctx.ActiveWorkspace.FullPath,
                                Project = ctx.ActiveProject.Id,
                                ProjectName = ctx.ActiveProject.Name,
                                Piece = piece.Id,
                                PieceName = piece.BaseName
                            };
                            if (pieceCntx.IsPieceContext(obj.Context.WorkspaceIdOrName, obj.Context.ProjectIdOrName, obj.Context.PieceIdOrName))
                            {
                                if (!pieces.ContainsKey(piece.Id))
                                {
                                    pieces.Add(piece.Id, piece);
                                }
                            }
                        }
                    }
                }

                if (!sheet.IsEmpty() || sheet.GetPics().Count > 0 || objectsProjects.Count() > 0)
                {
                    res.Add(new PiecesPerSheet
                    {
                        Sheet = sheet,
                        Pieces = pieces.Select(e => e.Value).ToList(),
                        IsEmptySheet = false
                    });

                }
                else
                {
                    res.Add(new PiecesPerSheet
                    {
                        Sheet = sheet,
                        Pieces = pieces.Select(e => e.Value).ToList(),
                        IsEmptySheet = true
                    });
                }

            }

            return res;
        }


        /// <summary>
        /// Fetches the active project's pieces and stores them on the context as the Determine
        /// methods do, without scanning sheets. When the workbook is disconnected it returns an
        /// empty list and leaves Context.Pieces as it was.
        /// </summary>
        public async Task<List<LanroVel.Inspector.PieceBase>> GetPieceList(IReportWorkbook reportWorkbook,
            IPolyworksDataSource dataSource)
        {
            if (!reportWorkbook.IsConnected)
            {
                return new List<LanroVel.Inspector.PieceBase>();
            }
                      
            var activeCtx =  reportWorkbook.Context;
            List<LanroVel.Inspector.PieceBase> res = await dataSource.GetPiecesBase(activeCtx.ActiveWorkspace.Id, activeCtx.ActiveProject.Id);
            reportWorkbook.Context.Pieces = res;
            return res;
        }

        /// <summary>
        /// Returns the BaseName of the first piece whose Id or BaseName equals pieceIdOrName, or an
        /// empty string. The IsPieceContext test uses only the workbook's own Ctx values, so it
        /// gives the same answer for every piece; when it is false the result is empty.
        /// </summary>
        public string GetPieceName(IReportWorkbook reportWorkbook, List<LanroVel.Inspector.PieceBase> pieces, string pieceIdOrName)
        {
            var ctx = reportWorkbook.Context.Ctx;

            foreach (var piece in pieces)
            {
                if (ctx.IsPieceContext(ctx.WorkspaceIdOrName, ctx.ProjectIdOrName, ctx.PieceIdOrName))
                {
                    if (pieceIdOrName == piece.Id || pieceIdOrName == piece.BaseName)
                    {
                        return piece.BaseName;
                    }
                }                
            }

            return string.Empty;
        }

        /// <summary>
        /// Looks up the exact Id in Context.Pieces, which GetPieceList or a Determine method must
        /// have filled. An unknown id yields an empty string rather than an exception.
        /// </summary>
        public string GetPieceName(IReportWorkbook reportWorkbook,string pieceId)
        {

            foreach (var piece in reportWorkbook.Context.Pieces)
            {
                if (piece.Id == pieceId)
                {
                    return piece.BaseName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as GetPieceName by id; an id not found in Context.Pieces counts as not a
        /// template.
        /// </summary>
        public bool IsPieceTemplate(IReportWorkbook reportWorkbook, string pieceId)
        {
            foreach (var piece in reportWorkbook.Context.Pieces)
            {
                if (piece.Id == pieceId)
                {
                    return piece.IsPieceTemplate;
                }
            }

            return false;
        }


        /// <summary>
        /// Returns name unchanged if the file does not exist; otherwise it puts a counter before
        /// the extension until service.Exists says no. For out\rep.xlsx it tries out\rep(1).xlsx,
        /// then out\rep(2).xlsx. Each try is built from the original base name, so suffixes never
        /// pile up.
        /// </summary>
        public string FindValidName(IFileService service, string name)
        {
            string extension = Path.GetExtension(name);
            string nameWithoutExtension = Path.GetFileNameWithoutExtension(name);
            string dir = Path.GetDirectoryName(name);
            int i = 1;
            // GetDirectoryName drops the trailing separator, so one is added back; a bare file
            // name has an empty directory and gets none.
            if (dir.Length > 0 && !dir.EndsWith(@"\"))
                dir += @"\";

            while (service.Exists(name)) {
                name = dir + nameWithoutExtension + "(" + i.ToString() + ")" + extension;
                i++;
            }

            return name;
        }


        public List<IFormula> FilterIfNeedsNameUpdate(List<IFormula> formulas)
        {
            List<IFormula> needsNameUpdate = new List<IFormula>();
            foreach (IFormula formula in formulas)
            {
                // Keeps a formula only when at least one of its parameter names is null or empty
                // and it also contains ids.
                if (formula.GetParamsAsNames().Exists(e => string.IsNullOrEmpty(e)))
                {
                    if (formula.ContainsIds())
                    {
                        needsNameUpdate.Add(formula);
                    }
                } 
            }

            return needsNameUpdate;
        }


        public List<IFormula> FilterByProject(IReportWorkbook reportWorkbook, List<IFormula> formulas)
        {
            var ctx = reportWorkbook.Context;
            // No piece is set, so this filter matches on workspace and project only.
            PWInspector.Common.Models.Context projectContext = new PWInspector.Common.Models.Context
            {
                Project = ctx.ActiveProject.Id,
                ProjectName = ctx.ActiveProject.Name,
                Workspace = ctx.ActiveWorkspace.Id,
                WorkspaceName = ctx.ActiveWorkspace.Name,
                WorkspaceFullPath = ctx.ActiveWorkspace.FullPath
            };

            return formulas.Where(e =>  projectContext.IsProjectContext(e.Context.WorkspaceIdOrName, e.Context.ProjectIdOrName)).ToList();
        }

        public List<IFormula> FilterForAddPiecesAcrossSheets(IReportWorkbook reportWorkbook, List<IFormula> formulas)
        {
            var ctx = reportWorkbook.Context;
            PWInspector.Common.Models.Context projectContext = new PWInspector.Common.Models.Context
            {
                Project = ctx.ActiveProject.Id,
                ProjectName = ctx.ActiveProject.Name,
                Workspace = ctx.ActiveWorkspace.Id,
                WorkspaceName = ctx.ActiveWorkspace.Name,
                WorkspaceFullPath = ctx.ActiveWorkspace.FullPath
            };

            // Keeps only the three piece and control property formula types, and then only those
            // in the active project.
            return formulas
                .Where(e => e is Logic.Core.UDF.PW_PieceProperty || 
                    e is Logic.Core.UDF.PW_ControlPropertyFromObject ||
                    e is Logic.Core.UDF.PW_ControlPropertyFromControlView)
                .Where(e => projectContext.IsProjectContext(e.Context.WorkspaceIdOrName, e.Context.ProjectIdOrName))
            .ToList();
        }

        public List<IFormula> FilterByProject(IReportWorkbook reportWorkbook, List<IFormula> formulas, string piece)
        {

            // Narrows the project filter to formulas whose PieceName or PieceIdOrName equals
            // piece, so a caller can pass either a name or an id.
            return FilterByProject(reportWorkbook, formulas).Where(e => e.Context.PieceName == piece || e.Context.PieceIdOrName == piece).ToList();
        }


        public List<IFormula> FilterByDifferentProject(IReportWorkbook reportWorkbook, List<IFormula> formulas)
        {
            var ctx = reportWorkbook.Context;
            PWInspector.Common.Models.Context projectContext = new PWInspector.Common.Models.Context
            {
                Project = ctx.ActiveProject.Id,
                ProjectName = ctx.ActiveProject.Name,
                Workspace = ctx.ActiveWorkspace.Id,
                WorkspaceName = ctx.ActiveWorkspace.Name,
                WorkspaceFullPath = ctx.ActiveWorkspace.FullPath
            };

            // Exact complement of FilterByProject: keeps formulas whose workspace or project
            // differs from the active ones.
            return formulas.Where(e => !projectContext.IsProjectContext(e.Context.WorkspaceIdOrName, e.Context.ProjectIdOrName)).ToList();
        }

        public List<IFormula> FilterByNonPiecePropertiesItems(IReportWorkbook reportWorkbook, List<IFormula> formulas)
        {
            // Matches on FuncName strings rather than types. Unlike
            // FilterForAddPiecesAcrossSheets, it does not exclude
            // PW_ControlPropertyFromControlView.
            return formulas.Where(e => e.FuncName != "PW_PieceProperty" && e.FuncName != "PW_ControlPropertyFromObject").ToList();
        }

        public async Task<Logic.Core.UDF.UDFData> CreateCacheData(IReportSheet report, IFormula f, int indexCol, int indexRow)
        {
            return await Cache.CreateCacheData(report, f, indexCol, indexRow);
        }
        
        public void SaveCache(IReportWorkbook wb, List<IFormula> formulas, string reportSheetId)
        {
            Cache.SaveCache(wb, formulas, reportSheetId);
        }

        public void SaveCache(IReportWorkbook wb, List<IFormula> formulas, int sheetIndex)
        {
             Cache.SaveCache(wb, formulas, sheetIndex);
        }

        public async Task WaitForCache (IReportWorkbook book)
        {
            // Wraps the single workbook in a list so both overloads share one CacheUtil call.
            await Cache.WaitForCache(new List<IReportWorkbook> { book });
        }

        public async Task WaitForCache (List<IReportWorkbook> newWorkbooks)
        {
            await Cache.WaitForCache(newWorkbooks);
        }

        /// <summary>
        /// Objects of the active piece are prepared first, without opening anything. Each other
        /// piece group follows in turn; when updatableInActivePiece is true, that piece is opened
        /// through the data source before its objects are awaited. The piece name comes from
        /// Context.Pieces, so a loader must have run first.
        /// </summary>
        public async Task PrepareObjs(IReportWorkbook reportWorkbook, List<IReportObject> reportObjs, bool updatableInActivePiece)
        {
            var ctx = reportWorkbook.Context;
            var groups = ReportUtil.GroupByPiece(reportWorkbook, reportObjs);
            if (groups.ActivePieceGroup.Count > 0)
            {
                await PrepareObj(reportWorkbook, groups.ActivePieceGroup);
            }

            foreach (var group in groups.PieceGroups)
            {
                var pieceId = group.Key;
                var objs = group.Value;
                if (updatableInActivePiece)
                {
                    reportWorkbook.DataSource.OpenPieceCOM(ctx.ActiveWorkspace.FullPath, ctx.ActiveProject.Name, GetPieceName(reportWorkbook, pieceId), false);
                }
                await PrepareObj(reportWorkbook, objs);
            }
        }

        /// <summary>
        /// Items are awaited one at a time. A failure on one item is logged and skipped so the rest
        /// still run; objects that are neither formulas nor snapshots are left alone.
        /// </summary>
        public async Task PrepareObj(IReportWorkbook reportWorkbook, List<IReportObject> objs)
        {
             foreach (var item in objs)
             {    
                try
                {
                     if (item is Logic.Core.IFormula)
                     {                        
                         await ((IFormula)item).GetValueFunc();
                     }
                     else if (item is PWSnap)
                     {
                         await PrepareSnap(reportWorkbook, (PWSnap)item);
                     }
                 }
                 catch (Exception e)
                 {
                     Log.LogEntry(e);
                 }
             }
        }

        /// <summary>
        /// The image is always reloaded, while names are filled in only when empty, so names
        /// already stored on the snapshot are kept. RI chooses between setting the report item
        /// snapshot name and setting the control view name and snapshot id.
        /// </summary>
        public async Task PrepareSnap(IReportWorkbook reportWorkbook, PWSnap pwsnap)
        {
            DataSourceSnapUtil snapUtil = new DataSourceSnapUtil(reportWorkbook);

            pwsnap.Source = await snapUtil.GetImageAsync(pwsnap);


            if (pwsnap.RI)
            {
                if (string.IsNullOrEmpty(pwsnap.Context.ReportItemSnapshotName))
                    pwsnap.Context.ReportItemSnapshotName = await snapUtil.GetSnapshotName(pwsnap);
            }
            else
            {
                if (string.IsNullOrEmpty(pwsnap.Context.ControlViewName))
                    pwsnap.Context.ControlViewName = await snapUtil.GetCVName(pwsnap);

                if (string.IsNullOrEmpty(pwsnap.Context.ControlViewSnapshot))
                    pwsnap.Context.ControlViewSnapshot = await snapUtil.GetCVSnapshotId(pwsnap);
            }
        }
    

        public bool OnlyUpdatableInActivePiece(List<IFormula> formulas)
        {
            // True when at least one formula reports that it can only be updated in the active
            // piece; an empty list gives false.
            return formulas.Where(e => e.OnlyUpdatableInActivePiece()).ToList().Count > 0;
        }
    }
}
