/*
 * Specializes the REST data source for PolyWorks Inspector. It keeps the local workspace path,
 * sets the base URI and display name, and passes its overridden workspace, project and piece
 * lookups through to the base class. After each base call it fills an empty display name with the
 * entity's Id, so callers that list or match by name get a usable name.
 */
using IMOpenAPI;
using LanroVel.Inspector;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Polyworks
{
    public class DataSourceInspector:DataSourceRestApi
    {
        private string WorkspacePath { get; set; }
        /// <summary>
        /// The version goes to the base constructor, while the URI is assigned afterwards through
        /// the inherited URIBase, so it is not yet set while the base constructor runs.
        /// </summary>
        public DataSourceInspector(string workspacePath, string version, Uri uri):base(version)
        {
            WorkspacePath = workspacePath;
            URIBase = uri;
            DataSourceName = "PolyWorks | Inspector";
        }

        public async override Task<List<Workspace>> GetWorkspaces(string filter = null, string fields = null)
        {
            // Entries whose Name is null or empty get their Id in place, e.g. a workspace with Id
            // "ws1" and Name "" comes back with Name "ws1"; the same list object is returned.
            var wslist = await base.GetWorkspaces(filter,fields);
            foreach (var ws in wslist)
            {
                if (string.IsNullOrEmpty(ws.Name))
                {
                    ws.Name = ws.Id;
                }
            }

            return wslist;
        }

        public async override Task<Workspace> GetWorkspace(string idws)
        {
            // A null result from the base passes through unchanged.
            var ws = await base.GetWorkspace(idws);
            if (ws != null && string.IsNullOrEmpty(ws.Name))
            {
                ws.Name = ws.Id;
            }

            return ws;
        }

        /// <summary>
        /// Returns the path given at construction, not a value read from the server.
        /// </summary>
        public override string GetWorkspacePath()
        {
            return WorkspacePath;
        }
        public async override Task<Project> GetProject(string workspace, string idproject)
        {
            var p = await base.GetProject(workspace, idproject);
            if (p != null && string.IsNullOrEmpty(p.Name))
            {
                p.Name = p.Id;
            }

            return p;
        }

        public async override Task<List<Piece>> GetPieces(string workspace, string project, string filter=null, string fields=null)
        {
            // Pieces keep their display name in PieceName rather than Name; null entries are
            // skipped and stay in the list.
            var pieces =  await base.GetPieces(workspace, project,filter, fields);
            foreach (var p in pieces)
            {
                if (p != null && string.IsNullOrEmpty(p.PieceName))
                {
                    p.PieceName = p.Id;
                }
            }

            return pieces;
        }

        public async override Task<Piece> GetPiece(string workspace, string project, string piece)
        {  
            var p =  await base.GetPiece(workspace, project, piece);
            if (p != null && string.IsNullOrEmpty(p.PieceName))
            {
                p.PieceName = p.Id;
            }

            return p;
        }
    }
}
