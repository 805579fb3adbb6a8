/*
 * Sorts report objects into groups, either by the piece they name or by their workspace and
 * project, and defines the holders those groupings return. The workbook-aware piece grouping
 * checks each object in order. Objects with no piece string go to the no-piece group, and objects
 * matching the workbook's own context go to the active group. Objects matching one of the
 * workbook's pieces are grouped under that piece's Id, and all others fall back to the no-piece
 * group. A simpler overload groups by the raw piece string, and project grouping keys on workspace
 * plus project strings.
 */
using PWInspector.Common.Models;
using LanroVel.Inspector;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiroRel.Logic.Core
{
    public class ReportUtil
    {       
        private static ObjectsGroupedByPiece GroupByPieceInWorkbook(WorkbookContext wbCtx, List<IReportObject> topics)
        {
            // An empty list returns a result whose three collections are the empty ones built by
            // the ObjectsGroupedByPiece constructor.
            if (topics.Count < 1)
            {
                return new ObjectsGroupedByPiece();
            }
        
            var objPerPieceId = new Dictionary<string, List<IReportObject>>();
            var noPieceObjs = new List<IReportObject>();
            var activePieceObjs = new List<IReportObject>();

            foreach (var obj in topics)
            {
                Context objectContext = obj.Context;
                // Null and empty piece strings are both treated as having no piece here.
                if (string.IsNullOrEmpty(objectContext.PieceIdOrName))
                {
                    noPieceObjs.Add(obj);
                    continue;
                }


                // This check runs first, so an object matching the workbook's current context
                // lands in ActivePieceGroup and never in PieceGroups, even if its piece is also
                // listed in wbCtx.Pieces.
                if (wbCtx.Ctx.IsPieceContext(
                    objectContext.WorkspaceIdOrName,
                    objectContext.ProjectIdOrName,
                    objectContext.PieceIdOrName))
                {                   
                    activePieceObjs.Add(obj);
                    continue;
                }
                else
                {
                    PieceBase pc = null;

                    // Each candidate context combines the active workspace and active project with
                    // one piece, and the object is tested against it; the first piece that matches
                    // wins.
                    foreach (var piece in wbCtx.Pieces)
                    {
                        var ctx = new Context()
                        {
                            Workspace = wbCtx.ActiveWorkspace.Id,
                            WorkspaceName = wbCtx.ActiveWorkspace.Name,
                            Project = wbCtx.ActiveProject.Id,
                            ProjectName = wbCtx.ActiveProject.Name,
                            Piece = piece.Id,
                            PieceName = piece.BaseName
                        };

                        if (ctx.IsPieceContext(obj.Context.WorkspaceIdOrName, obj.Context.ProjectIdOrName, obj.Context.PieceIdOrName))
                        {
                            pc = piece;
                            break;
                        }
                    }

                    if (pc != null)
                    {
                        // Groups are keyed by the matched piece's Id rather than the object's own
                        // string, so objects matched to the same piece share one list.
                        string pieceId = pc.Id;
                        if (!objPerPieceId.ContainsKey(pc.Id))
                        {
                            objPerPieceId.Add(pieceId, new List<IReportObject>());
                        }
                        objPerPieceId[pieceId].Add(obj);
                        continue;
                    }                     

                     // A piece string that matches neither the current context nor any workbook
                     // piece is treated the same as no piece.
                     noPieceObjs.Add(obj);
                    continue;
                }              
            }

            return new ObjectsGroupedByPiece()
            {
                PieceGroups = objPerPieceId,
                NoPieceGroup = noPieceObjs,
                ActivePieceGroup = activePieceObjs
            };
        }

        ///returns all grouped by piece
        public static ObjectsGroupedByPiece GroupByPiece(WorkbookContext context, List<IReportObject> reportObjs)
        {
            return GroupByPieceInWorkbook(context, reportObjs);
        }
        
        /// <summary>
        /// Delegates with the workbook's Context, so both public overloads share one grouping path.
        /// </summary>
        public static ObjectsGroupedByPiece GroupByPiece(IReportWorkbook currentWorkbook, List<IReportObject> reportObjs)
        {
            return GroupByPieceInWorkbook(currentWorkbook.Context, reportObjs);
        }

        /// <summary>
        /// Groups purely by the raw piece id or name string with no context check; objects with no piece
        /// id or name go to NoPieceGroup, and the same piece spelled by id and by name gives two groups.
        /// </summary>
        public static ObjectsGroupedByPiece GroupByPiece(List<IReportObject> reportObjs)
        {
            var objPerPieceId = new Dictionary<string, List<IReportObject>>();

            var noPieceObjs = new List<IReportObject>();

            foreach (var obj in reportObjs)
            {

                string pieceIdOrName = obj.Context.PieceIdOrName;
                // Only null goes to NoPieceGroup here; an empty string becomes its own dictionary
                // key, unlike the workbook-aware grouping.
                if (pieceIdOrName == null)
                {
                    noPieceObjs.Add(obj);
                    continue;
                }

                if (!objPerPieceId.ContainsKey(pieceIdOrName))
                {
                    objPerPieceId.Add(pieceIdOrName, new List<IReportObject>());
                }
                objPerPieceId[pieceIdOrName].Add(obj);
            }

            // ActivePieceGroup is not set, so it stays the empty list from the constructor.
            return new ObjectsGroupedByPiece()
            {
                PieceGroups = objPerPieceId,
                NoPieceGroup = noPieceObjs,
            };

        }

        public static List<ObjectsGroupedByProject> GroupByProject(List<IReportObject> objs)
        {
            var objPerProjId = new Dictionary<string, ObjectsGroupedByProject>();

            foreach (var obj in objs)
            {
                // The key joins workspace and project with a space, so workspace "W1" with project
                // "P2" gives "W1 P2". The same project under another workspace gets a separate
                // group.
                string wbProjIdOrName = obj.Context.WorkspaceIdOrName + " " + obj.Context.ProjectIdOrName;

                if (!objPerProjId.ContainsKey(wbProjIdOrName))
                {
                    objPerProjId.Add(wbProjIdOrName, new ObjectsGroupedByProject()
                    {
                        ProjectIdOrName = obj.Context.ProjectIdOrName,
                        WorkspaceIdOrName = obj.Context.WorkspaceIdOrName
                    });
                }
                // This relies on the ObjectsGroupedByProject constructor having created
                // ReportObjects, so each new group can be filled without a null check.
                objPerProjId[wbProjIdOrName].ReportObjects.Add(obj);

            }

            // Returns one group per distinct key, and each input object appears in exactly one
            // group.
            return objPerProjId.Select(m => m.Value).ToList();
        }

        public static List<ObjectsGroupedByProject> GroupByProject( List<IFormula> objs)
        {
            // Cast throws InvalidCastException for any element that is not an IReportObject.
            return ReportUtil.GroupByProject(objs.Cast<IReportObject>().ToList());
        }
    }

    public class ObjectsGroupedByProject
    {
        public string WorkspaceIdOrName { get; set; }
        public string ProjectIdOrName { get; set; }
        public List<IReportObject> ReportObjects { get; set; }

        /// <summary>
        /// ReportObjects starts empty and non-null so that GroupByProject can add to it directly.
        /// </summary>
        public ObjectsGroupedByProject()
        {
            ReportObjects = new List<IReportObject>();
        }
    }

    public class ObjectsGroupedByPiece
    {
        public List<IReportObject> NoPieceGroup { get; set; }
        public List<IReportObject> ActivePieceGroup { get; set; }
        public Dictionary<string, List<IReportObject>> PieceGroups { get; set; }

        /// <summary>
        /// All three collections start empty, so a result never holds null groups unless a caller
        /// assigns one.
        /// </summary>
        public ObjectsGroupedByPiece()
        {
            this.NoPieceGroup = new List<IReportObject>();
            this.ActivePieceGroup = new List<IReportObject>();
            this.PieceGroups = new Dictionary<string, List<IReportObject>>();
        }
    }


    public class UDFTable
    {
        public int NumFormulas { get; private set; }

        public string[,] Table { get; private set; }

        /// <summary>
        /// NumFormulas is stored as given and is not derived from the dimensions of the table.
        /// </summary>
        public UDFTable(int numFormulasInTable, string[,] table)
        {
            this.NumFormulas = numFormulasInTable;
            this.Table = table;
        }
    }

    public class UpdatePiece
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Returns Name rather than Id, so any text display of this object shows the piece name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

    }
}
