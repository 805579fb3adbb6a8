/*
 * Reads inspection data (workspaces, projects, pieces, measurement objects, dimensions, control
 * views, reports and SPC controls) from a REST service, localhost by default, and follows the
 * project's save state through a websocket notification stream. Each query is built as an async
 * delegate, passed through FilterTime and run by a shared TaskPool, so all reads go through one
 * pool and one HTTP client. Some queries narrow results by runtime type or reshape them, such as
 * templates turned into pieces or UTC times made local. StartListening opens the notification
 * channel derived from the REST base address and waits until a first saved or modified
 * notification sets SaveStatus; only later notifications raise the project events. Piece
 * switching, saving and data loop checks go to an InspectorWrapper instead of the REST service.
 */
using IMOpenAPI;
using Newtonsoft.Json;
using LanroVel.Inspector;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using WebSocket4Net;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// Implements IPolyworksDataSource over the REST client. Most members are virtual, so derived
    /// sources can replace single queries and keep the shared pool, filters and notification
    /// handling.
    /// </summary>
    public class DataSourceRestApi : IPolyworksDataSource
    {
        /// <summary>
        /// Raised for every notification that arrives once SaveStatus is already known, after
        /// whichever specific project event applies.
        /// </summary>
        public event EventHandler OnMessage;

        public event EventHandler OnProjectModified;

        public event EventHandler OnProjectOrPieceChanged;

        public event EventHandler OnProjectSaved;

        /// <summary>
        /// Undefined until a notification reports a save or a modification. Both stop methods reset
        /// it to Undefined, so the next StartListening waits for a fresh notification.
        /// </summary>
        public SaveStatus SaveStatus { get; private set; }

        /// <summary>
        /// Upper bound for the wait in StartListening, checked in 50 ms steps. The constructor sets
        /// it to 10000.
        /// </summary>
        public int TimeoutMilis { get; set; }

        /// <summary>
        /// Stored on the HTTP client, so the REST calls and the websocket address built by
        /// GetNotificationsUri both follow it. Because it reads and writes HttpClient, it can only
        /// be used after the client exists.
        /// </summary>
        public Uri URIBase
        {
            get { return HttpClient.BaseAddress; }
            set { HttpClient.BaseAddress = value; }
        }

        public string DataSourceName { get; set; }

        private string SourceVersion { get; set; }

        private Client HttpClient { get; set; }

        private TaskPool Pool { get; set; }

        private PushNotificationsManager Notifications { get; set; }

        /// <summary>
        /// Builds the filter strings that restrict report item and piece template queries by schema
        /// type.
        /// </summary>
        private readonly QueryFilters filters;

        private readonly QueryFields fields;

        private bool IsListening { get; set; }

        /// <summary>
        /// Set to false in the constructor. While it is false, FilterTime returns each query
        /// delegate unchanged.
        /// </summary>
        private bool MeasureTime { get; set; }

        private InspectorWrapper Inspector { get; set; }

        /// <summary>
        /// Typed REST client over HttpClient that performs every query. Being protected, derived
        /// classes can reach it directly.
        /// </summary>
        protected IInspectorUserData Api { get; set; }

        public DataSourceRestApi(string sourceVersion)
        {
            SourceVersion = sourceVersion;
            HttpClient = new Client();
            HttpClient.TimeOut = TimeSpan.FromMinutes(5);
            // The API client is built on the same HttpClient, so the base address set on the next
            // line also applies to every request it makes.
            Api = new InspectorUserData(HttpClient);
            // Must come after HttpClient is created, because the URIBase setter writes to
            // HttpClient.BaseAddress.
            URIBase = new Uri("http://localhost/TestRestinspector/api/v1/");
            // Every query method hands its delegate to this pool. This includes GetActiveProjects,
            // whose delegate itself calls further pooled queries.
            Pool = new TaskPool { MaxSize = 30, Enable = true };
            DataSourceName = "Inspector";
            IsListening = false;
            Notifications = new PushNotificationsManager();
            // Starting Undefined makes the first StartListening wait until a notification reports
            // the project state.
            SaveStatus = SaveStatus.Undefined;
            TimeoutMilis = 10000;
            filters = new QueryFilters();
            fields = new QueryFields();
            MeasureTime = false;
            Inspector = new InspectorWrapper();
        }

        public virtual string GetDataSourceName()
        {
            return DataSourceName;
        }

        /// <summary>
        /// Pattern shared by the query methods below: the REST call is wrapped in a delegate, the
        /// delegate goes through FilterTime, and Pool.Execute runs it and returns its result.
        /// Filter and fields strings go to the service as given.
        /// </summary>
        public virtual async Task<List<Workspace>> GetWorkspaces(string filter = null, string fields = null)
        {
            Func<Task<List<Workspace>>> queryWorkspaces = async () =>
            {
                List<Workspace> ret = null;
                // The catch rethrows with a bare throw, so callers see the client's exception with
                // its original stack trace.
                try
                {
                    ret = await Api.WorkspacesGet(filter, fields);
                }
                catch (Exception)
                {
                    throw;
                }
                return ret;
            };
            queryWorkspaces = FilterTime(queryWorkspaces, "GetWorkspaces");
            return await Pool.Execute(queryWorkspaces);
        }

        public virtual async Task<Workspace> GetWorkspace(string idws)
        {
            Func<Task<Workspace>> queryWorkspace = async () =>
            {
                return await Api.WorkspacesWorkspaceIdGet(idws);
            };

            queryWorkspace = FilterTime(queryWorkspace, "GetWorkspace");
            return await Pool.Execute(queryWorkspace);
        }

        /// <summary>
        /// Always empty for this source. Being virtual, derived sources can supply a real path.
        /// </summary>
        public virtual string GetWorkspacePath()
        {
            return String.Empty;
        }

        public virtual async Task<List<Project>> GetProjects(string workspace, string filter = null, string fields = null)
        {
            Func<Task<List<Project>>> queryProjects = async () =>
            {
                return await Api.WorkspacesProjectsGet(workspace, filter, fields);
            };

            queryProjects = FilterTime(queryProjects, "GetProjects");
            return await Pool.Execute(queryProjects);
        }

        /// <summary>
        /// Pooled wrapper around GetActiveProjects_. Its inner project list and per-project reads
        /// run as their own pooled queries.
        /// </summary>
        public virtual async Task<List<Project>> GetActiveProjects(string workspace, string filter = null, string fields = null)
        {
            Func<Task<List<Project>>> queryProjects = async () =>
            {
                return await GetActiveProjects_(workspace, filter, fields);
            };

            queryProjects = FilterTime(queryProjects, "GetActiveProjects");
            return await Pool.Execute(queryProjects);
        }

        /// <summary>
        /// Counts a project as active when fetching it by id succeeds. For example, if the list
        /// holds P1, P2 and P3 and fetching P2 throws a RestException, the result is P1 and P3 in
        /// that order.
        /// </summary>
        private async Task<List<Project>> GetActiveProjects_(string workspace, string filter = null, string fields = null)
        {
            List<Project> projects = await GetProjects(workspace, filter, fields);
            List<Project> activeProjects = new List<Project>();
            for (int i = 0; i < projects.Count; i++)
            {
                Project p = projects[i];
                // Null entries in the returned list are skipped without a request.
                if (p != null)
                {
                    // A RestException drops only that project. Any other exception ends the whole
                    // call.
                    try
                    {
                        Project ap = await GetProject(workspace, p.Id);
                        activeProjects.Add(ap);
                    }
                    catch (RestException ex)
                    {
                        int hr = (int)ex.StatusCode;
                    }
                }
            }
            return activeProjects;
        }

        public virtual async Task<Project> GetProject(string workspace, string idproject)
        {
            Func<Task<Project>> queryProject = async () =>
            {
                return await Api.WorkspacesProjectsProjectIdGet(workspace, idproject);
            };

            queryProject = FilterTime(queryProject, "GetProject");
            return await Pool.Execute(queryProject);
        }

        /// <summary>
        /// The service returns PieceBase entries; only those whose runtime type is Piece are kept,
        /// so templates and other piece kinds are left out.
        /// </summary>
        public virtual async Task<List<Piece>> GetPieces(string workspace, string project, string filter = null, string fields = null)
        {
            Func<Task<List<Piece>>> queryPieces = async () =>
            {
                List<Piece> filteredPieces = new List<Piece>();
                List<PieceBase> pieces = await Api.WorkspacesProjectsPiecesGet(workspace, project, filter, fields);
                foreach (var piece in pieces)
                {
                    if (piece is Piece)
                    {
                        filteredPieces.Add((Piece)piece);
                    }
                }
                return filteredPieces;
            };

            queryPieces = FilterTime(queryPieces, "GetPieces");
            return await Pool.Execute(queryPieces);
        }

        /// <summary>
        /// Narrowed twice: once on the server by the template filter, then again on the client by
        /// runtime type.
        /// </summary>
        public virtual async Task<List<PieceTemplate>> GetPieceTemplates(string workspace, string project)
        {
            Func<Task<List<PieceTemplate>>> queryPieceTemplates = async () =>
            {
                List<PieceTemplate> filteredPieces = new List<PieceTemplate>();
                List<PieceBase> pieces = await Api.WorkspacesProjectsPiecesGet(workspace, project, filters.FilterPieceTemplates());
                foreach (var piece in pieces)
                {
                    if (piece is PieceTemplate)
                    {
                        filteredPieces.Add((PieceTemplate)piece);
                    }
                }
                return filteredPieces;
            };

            queryPieceTemplates = FilterTime(queryPieceTemplates, "GetPieceTemplates");
            return await Pool.Execute(queryPieceTemplates);
        }

        /// <summary>
        /// Always returns a Piece. A template becomes a new Piece carrying only its name and id,
        /// with SchemaType set to "Piece". Any other PieceBase kind throws NotFoundException.
        /// </summary>
        public virtual async Task<Piece> GetPiece(string workspace, string project, string piece)
        {
            Func<Task<Piece>> queryPiece = async () =>
            {
                PieceBase pieceBase = await Api.WorkspacesProjectsPiecesPieceBaseIdGet(workspace, project, piece);
                // The template check comes first, so anything that is a PieceTemplate takes the
                // reduced conversion path.
                if (pieceBase is PieceTemplate)
                {
                    PieceTemplate pt = (PieceTemplate)pieceBase;
                    return new Piece() { PieceName = pt.Name, Id = pt.Id, SchemaType = "Piece" };
                }
                else if (pieceBase is Piece)
                {
                    // The Piece from the service is returned itself, after its time is converted
                    // in place.
                    Piece pc = (Piece)pieceBase;
                    // DateTime value is in UTC. The value should be displayed in Local Time.
                    if (pc.DateTime != null)
                    {
                        pc.DateTime = pc.DateTime.Value.ToLocalTime();
                    }
                    return pc;
                }
                else
                {
                    throw new NotFoundException();
                }
            };

            queryPiece = FilterTime(queryPiece, "GetPiece");
            return await Pool.Execute(queryPiece);
        }

        /// <summary>
        /// Unlike GetPiece, returns whatever PieceBase kind the service sends, with no type
        /// conversion and no change to times.
        /// </summary>
        public virtual async Task<PieceBase> GetPieceBase(string workspace, string project, string piece)
        {
            Func<Task<PieceBase>> queryPiece = async () =>
            {
                return await Api.WorkspacesProjectsPiecesPieceBaseIdGet(workspace, project, piece);
            };

            queryPiece = FilterTime(queryPiece, "GetPieceBase");
            return await Pool.Execute(queryPiece);
        }

        /// <summary>
        /// Unfiltered by type. SearchActivePieceInAllPieces uses it to walk every piece, templates
        /// included.
        /// </summary>
        public virtual async Task<List<PieceBase>> GetPiecesBase(string workspace, string project, string filter = null, string fields = null)
        {
            Func<Task<List<PieceBase>>> queryPieces = async () =>
            {
                return await Api.WorkspacesProjectsPiecesGet(workspace, project, filter, fields);
            };

            queryPieces = FilterTime(queryPieces, "GetPiecesBase");
            return await Pool.Execute(queryPieces);
        }

        /// <summary>
        /// Throws NotFoundException when the id exists but names a piece that is not a template.
        /// </summary>
        public virtual async Task<PieceTemplate> GetPieceTemplate(string workspace, string project, string piece)
        {
            Func<Task<PieceTemplate>> queryPiece = async () =>
            {
                PieceBase pieceBase = await Api.WorkspacesProjectsPiecesPieceBaseIdGet(workspace, project, piece);
                if (pieceBase is PieceTemplate)
                {
                    return (PieceTemplate)pieceBase;
                }
                else
                {
                    throw new NotFoundException();
                }
            };

            queryPiece = FilterTime(queryPiece, "GetPieceTemplate");
            return await Pool.Execute(queryPiece);
        }

        public virtual async Task<List<MeasurementObject>> GetMeasurementObjects(string workspace, string project, string piece, string filter = null, string fields = null)
        {
            Func<Task<List<MeasurementObject>>> queryMeasurements = async () =>
            {
                return await Api.WorkspacesProjectsPiecesMeasurementObjectsGet(workspace, project, piece, filter, fields);
            };

            queryMeasurements = FilterTime(queryMeasurements, "GetMeasurementObjects");
            return await Pool.Execute(queryMeasurements);
        }

        public virtual async Task<MeasurementObject> GetMeasurementObject(string workspace, string project, string piece, string measurement)
        {
            Func<Task<MeasurementObject>> queryMeasurement = async () =>
            {
                return await Api.WorkspacesProjectsPiecesMeasurementObjectsMeasurementObjectIdGet(workspace, project, piece, measurement);
            };

            queryMeasurement = FilterTime(queryMeasurement, "GetMeasurementObject");
            return await Pool.Execute(queryMeasurement);
        }

        public virtual async Task<List<Dimension>> GetMeasurementObjectDimensions(string workspace, string project, string piece, string measurement, string filter = null, string fields = null)
        {
            Func<Task<List<Dimension>>> queryFeatureDim = async () =>
            {
                return await Api.WorkspacesProjectsPiecesMeasurementObjectsDimensionsGet(workspace, project, piece, measurement, filter, fields);
            };

            queryFeatureDim = FilterTime(queryFeatureDim, "GetMeasurementObjectDimensions");
            return await Pool.Execute(queryFeatureDim);
        }

        public virtual async Task<Dimension> GetMeasurementObjectDimension(string workspace, string project, string piece, string measurement, string dimension)
        {
            Func<Task<Dimension>> queryFeatureDim = async () =>
            {
                return await Api.WorkspacesProjectsPiecesMeasurementObjectsDimensionsDimensionIdGet(workspace, project, piece, measurement, dimension);
            };

            queryFeatureDim = FilterTime(queryFeatureDim, "GetMeasurementObjectDimension");
            return await Pool.Execute(queryFeatureDim);
        }

        /// <summary>
        /// Uses the same endpoint as GetMeasurementObjectDimensions, with the feature id passed in
        /// the measurement object position.
        /// </summary>
        public virtual async Task<List<Dimension>> GetFeatureDimensions(string workspace, string project, string piece, string ftr, string filter = null, string fields = null)
        {
            Func<Task<List<Dimension>>> queryDims = async () =>
            {
                return await Api.WorkspacesProjectsPiecesMeasurementObjectsDimensionsGet(workspace, project, piece, ftr, filter, fields);
            };

            queryDims = FilterTime(queryDims, "GetFeatureDimensions");
            return await Pool.Execute(queryDims);
        }

        /// <summary>
        /// Single-dimension form of the same mapping: the feature id goes where the measurement
        /// object id would.
        /// </summary>
        public virtual async Task<Dimension> GetFeatureDimension(string workspace, string project, string piece, string ftr, string dimension)
        {
            Func<Task<Dimension>> queryDim = async () =>
            {
                return await Api.WorkspacesProjectsPiecesMeasurementObjectsDimensionsDimensionIdGet(workspace, project, piece, ftr, dimension);
            };

            queryDim = FilterTime(queryDim, "GetFeatureDimension");
            return await Pool.Execute(queryDim);
        }

        public virtual async Task<List<ControlView>> GetControlViews(string workspace, string project, string piece, string filter = null, string fields = null)
        {
            Func<Task<List<ControlView>>> queryControlViews = async () =>
            {
                return await Api.WorkspacesProjectsPiecesControlViewsGet(workspace, project, piece, filter, fields);
            };

            queryControlViews = FilterTime(queryControlViews, "GetControlViews");
            return await Pool.Execute(queryControlViews);
        }

        public virtual async Task<ControlView> GetControlView(string workspace, string project, string piece, string controlview)
        {
            Func<Task<ControlView>> queryControlView = async () =>
            {
                return await Api.WorkspacesProjectsPiecesControlViewsControlViewIdGet(workspace, project, piece, controlview);
            };

            queryControlView = FilterTime(queryControlView, "GetControlView");
            return await Pool.Execute(queryControlView);
        }

        public virtual async Task<Dimension> GetControlViewDimension(string workspace, string project, string piece, string controlview, string dimension)
        {
            Func<Task<Dimension>> queryDimension = async () =>
            {
                return await Api.WorkspacesProjectsPiecesControlViewsDimensionsDimensionIdGet(workspace, project, piece, controlview, dimension);
            };

            queryDimension = FilterTime(queryDimension, "GetControlViewDimension");
            return await Pool.Execute(queryDimension);
        }

        public virtual async Task<List<Dimension>> GetControlViewDimensions(string workspace, string project, string piece, string controlview, string filter = null, string fields = null)
        {
            Func<Task<List<Dimension>>> queryDimensions = async () =>
            {
                return await Api.WorkspacesProjectsPiecesControlViewsDimensionsGet(workspace, project, piece, controlview, filter, fields);
            };

            queryDimensions = FilterTime(queryDimensions, "GetControlViewDimensions");
            return await Pool.Execute(queryDimensions);
        }

        public virtual async Task<List<Report>> GetReports(string workspace, string project, string piece, string filter = null, string fields = null)
        {
            Func<Task<List<Report>>> queryReports = async () =>
            {
                return await Api.WorkspacesProjectsPiecesReportsGet(workspace, project, piece, filter, fields);
            };

            queryReports = FilterTime(queryReports, "GetReports");
            return await Pool.Execute(queryReports);
        }

        public virtual async Task<Report> GetReport(string workspace, string project, string piece, string report)
        {
            Func<Task<Report>> queryReport = async () =>
            {
                return await Api.WorkspacesProjectsPiecesReportsReportIdGet(workspace, project, piece, report);
            };

            queryReport = FilterTime(queryReport, "GetReport");
            return await Pool.Execute(queryReport);
        }

        /// <summary>
        /// Combines the schema-type filter with the caller's filter using " and ", so an entry must
        /// match both. With a null filter, only the type filter is sent. Entries are then checked
        /// again by runtime type.
        /// </summary>
        public virtual async Task<List<ReportItemSnapshot>> GetReportItemSnapshots(string workspace, string project, string piece, string filter = null, string fields = null)
        {
            Func<Task<List<ReportItemSnapshot>>> querySnapshots = async () =>
            {
                List<ReportItemSnapshot> filteredSnapshots = new List<ReportItemSnapshot>();
                string snapshotFilter = filters.BySchemaType<ReportItemSnapshot>();
                // A null filter leaves the type filter alone rather than appending " and " with
                // nothing after it.
                if (filter != null)
                {
                    snapshotFilter = snapshotFilter + " and " + filter;
                }
                List<ReportItem> snapshots = await Api.WorkspacesProjectsPiecesReportItemsGet(workspace, project, piece, snapshotFilter, fields);
                // Only ReportItemSnapshot instances pass, whatever else the service returned.
                foreach (var rep in snapshots)
                {
                    if (rep is ReportItemSnapshot)
                    {
                        filteredSnapshots.Add((ReportItemSnapshot)rep);
                    }
                }
                return filteredSnapshots;
            };

            querySnapshots = FilterTime(querySnapshots, "GetReportItemSnapshot");
            return await Pool.Execute(querySnapshots);
        }

        /// <summary>
        /// Same query as GetReportItemSnapshots, but with no caller filter and no fields selection.
        /// </summary>
        public virtual async Task<List<ReportItemSnapshot>> GetReportItemSnapshot(string workspace, string project, string piece)
        {
            Func<Task<List<ReportItemSnapshot>>> querySnapshots = async () =>
            {
                List<ReportItemSnapshot> filteredSnapshots = new List<ReportItemSnapshot>();
                string snapshotFilter = filters.BySchemaType<ReportItemSnapshot>();
                List<ReportItem> snapshots = await Api.WorkspacesProjectsPiecesReportItemsGet(workspace, project, piece, snapshotFilter);
                foreach (var rep in snapshots)
                {
                    if (rep is ReportItemSnapshot)
                    {
                        filteredSnapshots.Add((ReportItemSnapshot)rep);
                    }
                }
                return filteredSnapshots;
            };

            querySnapshots = FilterTime(querySnapshots, "GetReportItemSnapshot");
            return await Pool.Execute(querySnapshots);
        }

        /// <summary>
        /// Returns the service's list as is, limited only by the schema-type filter and with no
        /// check on runtime type.
        /// </summary>
        public virtual async Task<List<ReportItem>> GetReportItems(string workspace, string project, string piece)
        {
            Func<Task<List<ReportItem>>> queryItems = async () =>
            {
                List<ReportItem> filteredItems = new List<ReportItem>();
                string itemsFilter = filters.BySchemaType<ReportItem>();
                return await Api.WorkspacesProjectsPiecesReportItemsGet(workspace, project, piece, itemsFilter);
            };

            queryItems = FilterTime(queryItems, "GetReportItems");
            return await Pool.Execute(queryItems);
        }

        /// <summary>
        /// Same combining rule as GetReportItemSnapshots, applied to tables: the type filter, then
        /// " and " plus the caller's filter when one is given.
        /// </summary>
        public virtual async Task<List<ReportItemTable>> GetReportItemTables(string workspace, string project, string piece, string filter = null, string fields = null)
        {
            Func<Task<List<ReportItemTable>>> queryTables = async () =>
            {
                List<ReportItemTable> filteredTables = new List<ReportItemTable>();
                string tablesFilter = filters.BySchemaType<ReportItemTable>();
                if (filter != null)
                {
                    tablesFilter = tablesFilter + " and " + filter;
                }
                List<ReportItem> tables = await Api.WorkspacesProjectsPiecesReportItemsGet(workspace, project, piece, tablesFilter, fields);
                foreach (var rep in tables)
                {
                    if (rep is ReportItemTable)
                    {
                        filteredTables.Add((ReportItemTable)rep);
                    }
                }
                return filteredTables;
            };

            queryTables = FilterTime(queryTables, "GetControlViewSnapshots");
            return await Pool.Execute(queryTables);
        }

        /// <summary>
        /// Passes null for both filter and fields, so the service applies its defaults.
        /// </summary>
        public virtual async Task<List<ReportItemSnapshot>> GetControlViewSnapshots(string workspace, string project, string piece, string controlview)
        {
            Func<Task<List<ReportItemSnapshot>>> querySnapshot = async () =>
            {
                return await Api.WorkspacesProjectsPiecesControlViewsControlViewSnapshotsGet(workspace, project, piece, controlview, null, null);
            };

            querySnapshot = FilterTime(querySnapshot, "GetControlViewSnapshots");
            return await Pool.Execute(querySnapshot);
        }

        /// <summary>
        /// The pooled query returns the raw image stream. Decoding into an Image happens after the
        /// pool returns it.
        /// </summary>
        public virtual async Task<Image> GetControlViewSnapshotImage(string workspace, string project, string piece, string controlview, string snapshot)
        {

            Func<Task<Stream>> queryImage = async () =>
            {
                return await Api.WorkspacesProjectsPiecesControlViewsControlViewSnapshotsImageGet(workspace, project, piece, controlview, snapshot);
            };

            queryImage = FilterTime(queryImage, "GetControlViewSnapshotImage");
            // The stream from the pool holds the whole image in memory and is not disposed: the image
            // reads from it for as long as it lives.
            return Image.FromStream(await Pool.Execute(queryImage));
        }

        /// <summary>
        /// Throws NotFoundException when the id names a report item that is not a table.
        /// </summary>
        public virtual async Task<ReportItemTable> GetReportItemTable(string workspace, string project, string piece, string report)
        {
            Func<Task<ReportItemTable>> queryReportTable = async () =>
            {
                ReportItem item = await Api.WorkspacesProjectsPiecesReportItemsReportItemIdGet(workspace, project, piece, report);
                if (!(item is ReportItemTable))
                {
                    throw new NotFoundException();
                }
                return (ReportItemTable)item;
            };

            queryReportTable = FilterTime(queryReportTable, "GetReportItemTable");
            return await Pool.Execute(queryReportTable);
        }

        /// <summary>
        /// The stream is handed to Image.FromStream without being disposed, the same way as for
        /// control view snapshots.
        /// </summary>
        public virtual async Task<Image> GetReportItemSnapshotImage(string workspace, string project, string piece, string snapshot)
        {
            Func<Task<Stream>> queryReportImage = async () =>
            {
                return await Api.WorkspacesProjectsPiecesReportItemsImageGet(workspace, project, piece, snapshot);
            };

            queryReportImage = FilterTime(queryReportImage, "GetReportItemSnapshotImage");
            return Image.FromStream(await Pool.Execute(queryReportImage));
        }

        /// <summary>
        /// Tries the suggested piece first and only scans all pieces when that check fails. For
        /// example, with a null suggestion it goes straight to the scan; with a suggestion whose
        /// measurement query throws a RestException it also scans.
        /// </summary>
        public async Task<PieceBase> GetActivePiece(string workspace, string project, PieceBase startSearchWithThisPiece = null)
        {
            PieceBase piece = await GetActivePieceFromSuggestedPiece(workspace, project, startSearchWithThisPiece);
            if (piece != null)
            {
                return piece;
            }
            // SearchActivePieceInAllPieces throws when nothing is found, so the exception usually
            // comes from there.
            piece = await SearchActivePieceInAllPieces(workspace, project);
            if (piece == null)
            {
                throw new Exception("Could not find active piece");
            }
            return piece;
        }

        /// <summary>
        /// Unlike the other queries, the ids are escaped here before the request. For example,
        /// "A/B" becomes "A%2FB", so a slash in an id stays inside one path segment.
        /// </summary>
        public async Task<List<SPCControl>> GetSPCControls(string workspaceId, string projectId, string summaryPieceId, string measurementId)
        {
            workspaceId = Uri.EscapeDataString(workspaceId);
            projectId = Uri.EscapeDataString(projectId);
            summaryPieceId = Uri.EscapeDataString(summaryPieceId); // Escape id => '/' should be encoded as '%2F'
            measurementId = Uri.EscapeDataString(measurementId);   // Escape id => '/' should be encoded as '%2F'
            // The delegate captures the escaped variables, because they are reassigned before it
            // is created.
            Func<Task<List<SPCControl>>> querySPCControls = async () =>
            {
                return await Api.SPCControlsGet(workspaceId, projectId, summaryPieceId, measurementId);
            };

            querySPCControls = FilterTime(querySPCControls, "GetSPCControls");
            return await Pool.Execute(querySPCControls);
        }

        /// <summary>
        /// Takes the first piece whose control views can be read. For example, with pieces A, B and
        /// C, where A throws a RestException and B succeeds, B is returned and C is never queried.
        /// </summary>
        private async Task<PieceBase> SearchActivePieceInAllPieces(string workspace, string project)
        {
            PieceBase piece = null;
            List<PieceBase> pieces = await GetPiecesBase(workspace, project);
            // The piece == null condition stops the loop as soon as a piece has been chosen.
            for (int i = 0; i < pieces.Count && piece == null; i++)
            {
                try
                {
                    // The views themselves are not used; only whether the request succeeds
                    // matters.
                    List<ControlView> views = await GetControlViews(workspace, project, pieces[i].Id);
                    piece = pieces[i];
                }
                catch (RestException)
                {
                    // Continue => not found in this piece
                }
            }
            if (piece == null)
            {
                throw new Exception("Could not find active piece");
            }
            return piece;
        }

        /// <summary>
        /// Returns null when no piece is suggested or when either request fails with a
        /// RestException. Other exceptions reach the caller.
        /// </summary>
        private async Task<PieceBase> GetActivePieceFromSuggestedPiece(string workspace, string project, PieceBase suggestedPiece)
        {
            PieceBase retPiece = null;
            if (suggestedPiece != null)
            {
                try
                {
                    // Querry measure objects in order to be sure the suggested piece is active
                    // (ie PieceBase.Measurements is up-to-date)
                    await GetMeasurementObjects(workspace, project, suggestedPiece.Id);
                    // Querry PieceBase in order to get latest version of PieceBase.Measurements
                    retPiece = await GetPieceBase(workspace, project, suggestedPiece.Id);
                }
                catch (RestException)
                {
                    // Continue => piece is not the active one
                    retPiece = null;
                }
            }
            return retPiece;
        }

        /// <summary>
        /// Runs synchronously through the Inspector wrapper, outside the REST client and the task
        /// pool, and returns the wrapper's result.
        /// </summary>
        public bool OpenPieceCOM(string workspace, string project, string piece, bool isPieceTemplate = false)
        {
            return Inspector.ChangePiece(workspace, project, piece, isPieceTemplate);
        }

        /// <summary>
        /// Also handled by the Inspector wrapper rather than the REST service.
        /// </summary>
        public void SaveProject(string workspacePath, string projectName)
        {
            Inspector.SaveProject(workspacePath, projectName);
        }

        /// <summary>
        /// Starts from OK and reads the workspace list as a probe. A RestException marked as the
        /// unstable state switches to Unstable with its message. Other RestExceptions leave the
        /// state OK, and other exception types reach the caller.
        /// </summary>
        public async Task<ConnectionState> TestConnection()
        {
            ConnectionState state = new ConnectionState();
            state.Status = ConnectionState.State.OK;
            state.Msg = string.Empty;
            try
            {
                await GetWorkspaces();
            }
            catch (RestException ex)
            {
                if (IsUnstableStateException(ex, out string msg))
                {
                    state.Status = ConnectionState.State.Unstable;
                    state.Msg = msg;
                }
            }
            return state;
        }

        /// <summary>
        /// Tests wether an exception should show the user the unstable state message.
        /// </summary>
        /// <param name="ex">Exception to test.</param>
        /// <returns>True if the exception must be notified to the user.</returns>
        public bool IsUnstableStateException(RestException ex, out string msg)
        {
            // msg stays empty whenever the method returns false.
            msg = string.Empty;
            // The exception content is expected to be JSON. Content that is not valid JSON is
            // treated as not being the unstable state.
            ExceptionContent ec = null;
            try
            {
                ec = JsonConvert.DeserializeObject<ExceptionContent>(ex.Content);
            }
            catch (JsonException)
            {
            }
            // ec is null when the content fails to parse or deserializes to null; both cases
            // return false.
            if (ec != null)
            {
                // Only content whose id equals this constant counts as the unstable state.
                if (ec.id == "29e6bfdb-a317-4b07-93e4-d36877a88b56")
                {
                    // The first sub-result message is preferred. For example, with two
                    // sub-results, msg is the first one's message; with none, it is the top-level
                    // message.
                    if (ec.subResults != null && ec.subResults.Count > 0)
                        msg = ec.subResults[0].message;
                    else
                        msg = ec.message;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns func itself while MeasureTime is false. Otherwise it returns a delegate that
        /// runs func between Stopwatch start and stop, then returns its result or rethrows its
        /// exception.
        /// </summary>
        private Func<Task<T>> FilterTime<T>(Func<Task<T>> func, string description)
        {
            if (!MeasureTime)
            {
                return func;
            }
            else
            {
                Func<Task<T>> queryMeasurements = async () =>
                {
                    T ret = default(T);
                    try
                    {
                        var watch = new Stopwatch();
                        watch.Start();
                        ret = await func();
                        watch.Stop();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    return ret;
                };
                return queryMeasurements;
            }
        }

        /// <summary>
        /// Points the notification manager at the websocket address, attaches the handler, starts
        /// it, then polls SaveStatus until a notification sets it or the timeout passes.
        /// </summary>
        public virtual async Task StartListening()
        {
            Notifications.Uri = GetNotificationsUri();
            // Removing before adding keeps the handler attached once even when StartListening is
            // called again without stopping.
            Notifications.MessageReceived -= Notifications_MessageReceived;
            Notifications.MessageReceived += Notifications_MessageReceived;
            Notifications.StartListening();
            // With the default TimeoutMilis of 10000, the loop runs while elapsed time is at most
            // 10000. That is 201 waits of 50 ms, about 10.05 s, before giving up.
            await Task.Run(async () =>
            {
                const int waitCycleMillis = 50;
                int timeElapsed = 0;
                while (SaveStatus == SaveStatus.Undefined && timeElapsed <= TimeoutMilis)
                {
                    await Task.Delay(waitCycleMillis);
                    timeElapsed += waitCycleMillis;
                }
            });
            // Only a saved or modified notification ends the wait early. If neither arrives in
            // time, the listener stays started and the method throws.
            if (SaveStatus == SaveStatus.Undefined)
            {
                throw new Exception("Could not connect to data source: Timeout expired");
            }
        }

        /// <summary>
        /// Awaits the manager's stop before detaching the handler and clearing the status.
        /// </summary>
        public virtual async Task StopListening()
        {
            await Notifications.StopListening();
            Notifications.MessageReceived -= Notifications_MessageReceived;
            SaveStatus = SaveStatus.Undefined;
        }

        /// <summary>
        /// Same cleanup as StopListening without awaiting the stop, so it can be called from
        /// synchronous code.
        /// </summary>
        public void StopListeningAndForget()
        {
            Notifications.StopListeningAndForget();
            Notifications.MessageReceived -= Notifications_MessageReceived;
            SaveStatus = SaveStatus.Undefined;
        }

        public string GetVersion()
        {
            return SourceVersion;
        }

        public bool IsDataLoopConnected(string workspaceFullPath, string projectName)
        {
            return Inspector.IsDataLoopConnected(workspaceFullPath, projectName);
        }

        /// <summary>
        /// Saved is checked first, so a notification that reports both save and modification marks
        /// the project Saved. Notifications of any other kind leave the status unchanged.
        /// </summary>
        private void UpdateStatus(Notification notification)
        {
            if (notification.IsProjectSaved())
            {
                SaveStatus = SaveStatus.Saved;
            }
            else if (notification.IsProjectModified())
            {
                SaveStatus = SaveStatus.Unsaved;
            }
        }

        /// <summary>
        /// The earlier status is read before UpdateStatus runs, so the notification that first
        /// leaves Undefined only sets the status and raises no event. Later ones raise at most one
        /// of the three project events, then OnMessage, all with the original sender and arguments.
        /// </summary>
        private void Notifications_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            Notification notification = JsonConvert.DeserializeObject<Notification>(e.Message);
            bool statusWasKnown = (SaveStatus != SaveStatus.Undefined);
            UpdateStatus(notification);
            if (statusWasKnown)
            {
                if (notification.IsProjectSaved())
                {
                    OnProjectSaved?.Invoke(sender, e);
                }
                else if (notification.IsProjectModified())
                {
                    OnProjectModified?.Invoke(sender, e);
                }
                else if (notification.IsProjectPieceChanged())
                {
                    OnProjectOrPieceChanged?.Invoke(sender, e);
                }
                OnMessage?.Invoke(sender, e);
            }
        }

        private string GetNotificationsUri()
        {
            string httpUriBase = URIBase.ToString();
            string notificationsUri = httpUriBase.Replace("http", "ws");
            // Adds the slash only when it is missing, so a base with or without a trailing slash
            // yields the same "watch" address.
            if (!notificationsUri.EndsWith("/"))
            {
                notificationsUri += "/";
            }
            notificationsUri += "watch";
            return notificationsUri;
        }

        /// <summary>
        /// Same value as the SaveStatus property, exposed as a method.
        /// </summary>
        public SaveStatus GetSaveStatus()
        {
            return SaveStatus;
        }
    }
}
