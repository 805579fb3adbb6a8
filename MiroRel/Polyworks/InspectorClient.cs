/*
 * Resolves PolyWorks entities (workspaces, projects, pieces, measurement objects, control views,
 * dimensions and report tables) by id or name, and caches each one it finds so later lookups skip
 * the REST call. Workspaces are kept in Cache.Workspaces, and each lower level is cached in a list
 * on its parent object, so callers must walk down the tree and pass in the parent objects returned
 * by earlier calls for the cache to help. Each cached getter first creates its parent's list under
 * a static lock if it is missing, then calls GetEntityAsync. GetEntityAsync scans that list and,
 * on a miss, runs a ByName loader that validates the ids, queries the data source with a filter
 * and throws NotFoundException when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using IMOpenAPI;
using LanroVel.Inspector;

namespace MiroRel.Polyworks
{
    public class InspectorClient : IInspectorClient
    {
        /// <summary>
        /// Set from the static InspectorCache.Instance rather than created per client; it holds the
        /// root workspace list.
        /// </summary>
        private InspectorCache Cache { get; set; }

        public IPolyworksDataSource Api { get; set; }

        /// <summary>
        /// Chooses the branch in GetEntityAsync: true awaits the loader directly, false (the
        /// constructor's default) awaits it inside the SemaphoreSlim wait/release block.
        /// </summary>
        public bool Async { get; set; }

        public InspectorClient(IPolyworksDataSource api)
        {
            Api = api;
            Cache = null;
            Cache = InspectorCache.Instance;
            // Nulling Workspaces drops any workspace list held in the cache; GetWorkspaceAsync_
            // recreates it on first use.
            Cache.Workspaces = null;
            Async = false;
        }

        #region
        public async Task<Workspace> GetWorkspaceAsync(string workspaceId)
        {
            return await GetWorkspaceAsync_(workspaceId);
        }

        /// <summary>
        /// For example, GetProjectAsync(ws, "Door") first scans ws.Projects; on a miss it queries
        /// active projects filtered by "Door" and appends the first hit, so a second call with
        /// "Door" or that project's Id returns the cached object without a request.
        /// </summary>
        public async Task<Project> GetProjectAsync(Workspace ws, string projectid)
        {
            LockFunc(() =>
            {
                if (ws.Projects == null)
                    ws.Projects = new List<Project>();
            });

            return await GetEntityAsync(ws.Projects, e => (e.Id == projectid || e.Name == projectid),
                async () => await GetProjectByNameAsync(ws.Id, projectid));
        }

        /// <summary>
        /// Pieces match on Id or BaseName; a miss falls back to GetPieceBaseByNameAsync, which also
        /// searches piece templates.
        /// </summary>
        public async Task<PieceBase> GetPieceBaseAsync(Workspace ws, Project p, string pieceid)
        {
            LockFunc(() =>
            {
                if (p.listPieces == null)
                    p.listPieces = new List<PieceBase>();
            });
           
            return await GetEntityAsync(p.listPieces, e => (e.Id == pieceid || e.BaseName == pieceid), 
                async () => await GetPieceBaseByNameAsync(ws.Id, p.Id, pieceid));
        }


        public async Task<MeasurementObject> GetMeasurementObjectAsync(Workspace ws, Project proj, PieceBase piece, string objectid)
        {
            LockFunc(() =>
            {
                if (piece.listMeasurementObjects == null)
                    piece.listMeasurementObjects = new List<MeasurementObject>();
            });

            return await GetEntityAsync(piece.listMeasurementObjects, e => (e.Id == objectid || e.Name == objectid),
                async () => await GetMeasurementObjectByNameAsync(ws.Id, proj.Id, piece.Id, objectid));
        }

        public async Task<ControlView> GetControlViewAsync(Workspace ws, Project proj, PieceBase piece, string controlViewid)
        {
            LockFunc(() =>
            {
                if (piece.listControlViews == null)
                    piece.listControlViews = new List<ControlView>();
            });

            return await GetEntityAsync(piece.listControlViews, e => (e.Id == controlViewid || e.Name == controlViewid),
                async () => await GetControlViewByNameAsync(ws.Id, proj.Id, piece.Id, controlViewid));
        }

        /// <summary>
        /// Measurement object dimensions match on Id or Control and are cached per measurement
        /// object.
        /// </summary>
        public async Task<Dimension> GetMeasurementObjectDimensionAsync(Workspace ws, Project proj, PieceBase piece, MeasurementObject measurementObject,
             string dimension)
        {
            LockFunc(() =>
            {
                if (measurementObject.listDimensions == null)
                    measurementObject.listDimensions = new List<Dimension>();
            });

            return await GetEntityAsync(measurementObject.listDimensions, e => (e.Id == dimension || e.Control == dimension),
                async () => await GetMeasurementObjectDimensionByNameAsync(ws.Id, proj.Id, piece.Id, measurementObject.Id, dimension));
        }

        /// <summary>
        /// A match needs Control or ControlInternal to equal dimensionid and ObjectName to equal
        /// objectId, so the same control name under two objects is cached as two entries.
        /// </summary>
        public async Task<Dimension> GetControlViewDimensionAsync(Workspace ws, Project proj, PieceBase piece, ControlView cv, string objectId, string dimensionid)
        {
            LockFunc(() =>
            {
                if (cv.listDimensions == null)
                    cv.listDimensions = new List<Dimension>();
            });

            return await GetEntityAsync(cv.listDimensions, e => ((e.Control == dimensionid || e.ControlInternal == dimensionid) && e.ObjectName == objectId),
                async () => await GetControlViewDimensionByNameAsync(ws.Id, proj.Id, piece.Id, cv.Id, objectId, dimensionid));
        }

        public async Task<ReportItemTable> GetReportTableAsync(Workspace ws, Project proj, PieceBase piece, string tableid)
        {
            LockFunc(() =>
            {
                if (piece.listReportTables == null)
                    piece.listReportTables = new List<ReportItemTable>();
            });

            return await GetEntityAsync(piece.listReportTables, e => (e.Id == tableid || e.Name == tableid),
                async () => await GetReportTableByNameAsync(ws.Id, proj.Id, piece.Id, tableid));
        }

        /// <summary>
        /// Not cached: every call goes straight to the data source, using the piece and object
        /// names.
        /// </summary>
        public async Task<List<SPCControl>> GetSPCControl(Workspace ws, Project p, string pieceName, string measurementObjName)
        {
            return  await this.Api.GetSPCControls(ws.Id, p.Id, pieceName, measurementObjName);
        }

        
        #endregion

        /// <summary>
        /// Takes the same static lock that guards the list scans and appends, so clearing cannot
        /// interleave with them.
        /// </summary>
        public void ClearCache()
        {
            LockFunc(() =>
            {
                Cache.Clear();
            });
        }

        /// <summary>
        /// Only checks that a data source was supplied; no request is made.
        /// </summary>
        public bool IsConnected()
        {
            return Api != null;
        }

        #region private

        /// <summary>
        /// Workspaces are the root of the cache tree, and their list is created lazily because the
        /// constructor sets it to null.
        /// </summary>
        private async Task<Workspace> GetWorkspaceAsync_(string workspaceId)
        {
            LockFunc(() =>
            {
                if (Cache.Workspaces == null)
                    Cache.Workspaces = new List<Workspace>();
            });

            return await GetEntityAsync(Cache.Workspaces, e => (e.Id == workspaceId || e.Name == workspaceId),
                async () => await GetWorkspaceByNameAsync(workspaceId));
        }

        /// <summary>
        /// Static, so all client instances serialize their cache list access through this one lock.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Null, empty or whitespace ids throw NotFoundException before any request is made, so
        /// callers see a blank id as a missing entity.
        /// </summary>
        private void ValidateEntityId(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new NotFoundException();
        }

        private async Task<Workspace> GetWorkspaceByNameAsync(string workspaceId)
        {
            ValidateEntityId(workspaceId);

            // The filter matches either Id or Name; when several workspaces match, only the first
            // one returned is used.
            List<Workspace> workspaces = await Api.GetWorkspaces(QueryFilters.ByIdOrName(workspaceId));

            if (workspaces.Count <= 0)
                throw new NotFoundException();
            else
                return workspaces[0];
        }

        private async Task<Project> GetProjectByNameAsync(string workspaceId, string projectIdOrName)
        {
            ValidateEntityId(workspaceId);
            ValidateEntityId(projectIdOrName);

            // Only active projects are searched, so an inactive project also ends in
            // NotFoundException.
            List<Project> projects = await Api.GetActiveProjects(workspaceId, QueryFilters.ByIdOrName(projectIdOrName));

            if (projects.Count <= 0)
                throw new NotFoundException();
            else 
                return projects.First();
        }

        private async Task<PieceBase> GetPieceBaseByNameAsync(string workspaceId, string projectId, string pieceIdOrName)
        {
            ValidateEntityId(workspaceId);
            ValidateEntityId(projectId);
            ValidateEntityId(pieceIdOrName);

            PieceBase piece = null;

            // try load piece withoupt template filter (optimization), if not found, then try by filtering template with name
            try
            {
                // The two queries differ only in the object handed to ByPieceIdOrName: a Piece
                // here and a PieceTemplate in the fallback.
                List<PieceBase> pieces = await Api.GetPiecesBase(workspaceId, projectId, QueryFilters.ByPieceIdOrName(pieceIdOrName, new Piece()));
                if (pieces.Count <= 0)
                    throw new NotFoundException();
                else
                    piece = pieces.First();
            }
            catch (Exception e)
            {
                // Only not-found failures fall through to the template search: the empty-result
                // throw just above, or a REST 404. Any other exception is rethrown.
                if (!IsNotFound(e))
                    throw e;
                else
                {
                    List <PieceBase> templates = await Api.GetPiecesBase(workspaceId, projectId, QueryFilters.ByPieceIdOrName(pieceIdOrName, new PieceTemplate()));
                    // If neither query finds anything, this NotFoundException escapes to the
                    // caller; an error from the template query is not caught.
                    if (templates.Count <= 0)
                        throw new NotFoundException();
                    else
                        piece = templates.First();
                }
            }

            return piece;
        }

        private async Task<MeasurementObject> GetMeasurementObjectByNameAsync(string workspaceId, string projectId, string pieceId, string objectIdOrName)
        {
            ValidateEntityId(workspaceId);
            ValidateEntityId(projectId);
            ValidateEntityId(pieceId);
            ValidateEntityId(objectIdOrName);

            List<MeasurementObject> objs = await Api.GetMeasurementObjects(workspaceId, projectId, pieceId, QueryFilters.ByIdOrName(objectIdOrName));

            if (objs.Count <= 0)
                throw new NotFoundException();
            else
                return objs.First();
        }

        private async Task<ControlView> GetControlViewByNameAsync(string workspaceId, string projectId, string pieceId, string controlViewIdOrName)
        {
            ValidateEntityId(workspaceId);
            ValidateEntityId(projectId);
            ValidateEntityId(pieceId);
            ValidateEntityId(controlViewIdOrName);

            var cvslist = await Api.GetControlViews(workspaceId, projectId, pieceId, QueryFilters.ByIdOrName(controlViewIdOrName));

            if (cvslist.Count <= 0)
                throw new NotFoundException();
            else
                return cvslist.First();
        }

        private async Task<Dimension> GetMeasurementObjectDimensionByNameAsync(string workspaceId, string projectId, string pieceId, string objectId, string dimension)
        {
            ValidateEntityId(workspaceId);
            ValidateEntityId(projectId);
            ValidateEntityId(pieceId);
            ValidateEntityId(objectId);
            ValidateEntityId(dimension);

            var dim = await Api.GetMeasurementObjectDimensions(workspaceId, projectId, pieceId, objectId, QueryFilters.ByDimensionIdOrName(dimension));

            if (dim.Count <= 0)
                throw new NotFoundException();
            else
                return dim.First();
        }

        private async Task<Dimension> GetControlViewDimensionByNameAsync(string workspaceId, string projectId, string pieceId, string cv, string objectId, string dimension)
        {
            ValidateEntityId(workspaceId);
            ValidateEntityId(projectId);
            ValidateEntityId(pieceId);
            ValidateEntityId(cv);
            ValidateEntityId(objectId);
            ValidateEntityId(dimension);

            // The server filter narrows only by dimension id or name. The object is matched
            // locally on ObjectName, so a dimension found only under other objects ends in
            // NotFoundException.
            var dimensions = await Api.GetControlViewDimensions(workspaceId, projectId, pieceId, cv, QueryFilters.ByDimensionIdOrName(dimension));

            Dimension d = null;
            if (dimensions.Count > 0) d = dimensions.FirstOrDefault(e => e.ObjectName.Equals(objectId));
            
            if (d == null)
                throw new NotFoundException();
            else
                return d;
        }

        private async Task<ReportItemTable> GetReportTableByNameAsync(string workspaceId, string projectId, string pieceId, string idOrName)
        {
            ValidateEntityId(workspaceId);
            ValidateEntityId(projectId);
            ValidateEntityId(pieceId);
            ValidateEntityId(idOrName);

            List<ReportItemTable> theTable = await Api.GetReportItemTables(workspaceId, projectId, pieceId, QueryFilters.ByIdOrName(idOrName));

            if (theTable.Count <= 0)
                throw new NotFoundException();
            else
                return theTable.First();
        }

        #endregion

        #region utils

        /// <summary>
        /// Runs a synchronous action under the static lock; used for lazy list creation and for
        /// clearing the cache.
        /// </summary>
        private void LockFunc(Action action)
        {
            lock(_lock)
            {
                action();
            }
        }

        /// <summary>
        /// The list is scanned under the lock, but the lock is released before the loader is
        /// awaited, because a lock block cannot contain an await. The result is appended under the
        /// lock again. Two overlapping misses for the same key can both load and both append; later
        /// scans return the first one appended.
        /// </summary>
        private async Task<T> GetEntityAsync<T>(List<T> entities, Func<T, bool> predicate, Func<Task<T>> getEntity)
        {
            lock (_lock)
            {
                var e = entities.FirstOrDefault(predicate);
                if (e != null)
                    return e;
            }

            // The ByName loaders throw on a miss instead of returning null, so entity stays
            // default only if a loader returns null.
            T entity = default(T);

            if (Async)
            {
                entity = await getEntity();
            }
            else
            {
                var mySemaphoreSlim = new SemaphoreSlim(1);
                await mySemaphoreSlim.WaitAsync();
                // The try/finally releases the semaphore even when the loader throws
                // NotFoundException.
                try
                {
                    entity = await getEntity();
                }
                finally
                {
                    mySemaphoreSlim.Release();
                }
            }

            lock (_lock)
            {
                // Null results are not cached, so the next call for that key queries the data
                // source again.
                if (entity != null)
                    entities.Add(entity);
            }

            return entity;
        }

        /// <summary>
        /// Counts as not found either NotFoundException (including subclasses such as
        /// ControlNotFound) or a RestException with status 404.
        /// </summary>
        private bool IsNotFound(Exception e)
        {
            if (e is NotFoundException) return true;

            if (e is RestException && ((RestException)e).StatusCode == HttpStatusCode.NotFound)
                return true;

            return false;
        }
        #endregion
    }
}
