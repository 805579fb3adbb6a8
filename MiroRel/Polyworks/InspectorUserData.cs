/*
 * Turns each read of an instance into one HTTP GET through the shared Client, building a relative
 * path along the nested route of workspaces, projects, pieces, then control views or the objects
 * under a piece. Listing methods pass an optional filter and fields through Query, which adds them
 * as query parameters; single-object methods take only fields. Typed methods return the client's
 * deserializing task unchanged, while the two image methods await the raw response and wrap it in
 * a stream. Nothing is cached or kept between calls besides the client.
 */
using IMOpenAPI;
using LanroVel.Inspector;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// The REST operations of an instance, each a GET relative to the client's base address (one
    /// API version). Ids are put into the path as given, so a caller whose ids may hold "/" escapes
    /// them first; filter and fields are escaped here.
    /// </summary>
    public class InspectorUserData : IInspectorUserData
    {
        /// <summary>
        /// Set once by the constructor and used by every call; because each path built below is
        /// relative, the client's base address decides which instance and API version is reached.
        /// </summary>
        private Client Client { get; set; }

        public InspectorUserData(Client client)
        {
            Client = client;
        }

        /// <summary>
        /// Routes under summaryPieces rather than pieces, skips Query so it takes no filter or
        /// fields, and passes no cancellation token to the client.
        /// </summary>
        public Task<List<SPCControl>> SPCControlsGet(string workspaceId, string projectId, string summaryPieceId, string measurementId)
        {
            return Client.GetAsync<List<SPCControl>>(Project(workspaceId, projectId) + "/summaryPieces/" + summaryPieceId + "/measurementObjects/" + measurementId + "/spcControls");
        }

        /// <summary>
        /// The default CancellationToken never cancels, so callers that pass none wait for the
        /// client to finish. Example: filter null and fields "Id,Name" request
        /// "workspaces?fields=Id%2CName".
        /// </summary>
        public Task<List<Workspace>> WorkspacesGet(string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<List<Workspace>>(Query("workspaces", filter, fields), cancel);
        }

        /// <summary>
        /// Passes null as filter, so a single-object request can only be narrowed by fields; the
        /// same holds for every method below whose name ends in IdGet.
        /// </summary>
        public Task<Workspace> WorkspacesWorkspaceIdGet(string workspaceId, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<Workspace>(Query("workspaces/" + workspaceId, null, fields), cancel);
        }

        public Task<List<Project>> WorkspacesProjectsGet(string workspaceId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<List<Project>>(Query("workspaces/" + workspaceId + "/projects", filter, fields), cancel);
        }

        public Task<Project> WorkspacesProjectsProjectIdGet(string workspaceId, string projectId, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            // Project builds the shared prefix, so this route and every deeper one start with
            // "workspaces/{workspaceId}/projects/{projectId}".
            return Client.GetAsync<Project>(Query(Project(workspaceId, projectId), null, fields), cancel);
        }

        public Task<List<PieceBase>> WorkspacesProjectsPiecesGet(string workspaceId, string projectId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            // The filter text is sent as given after escaping; Query does not check its syntax, so
            // a malformed filter is only rejected, if at all, by the service.
            return Client.GetAsync<List<PieceBase>>(Query(Project(workspaceId, projectId) + "/pieces", filter, fields), cancel);
        }

        public Task<PieceBase> WorkspacesProjectsPiecesPieceBaseIdGet(string workspaceId, string projectId, string pieceBaseId, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<PieceBase>(Query(Piece(workspaceId, projectId, pieceBaseId), null, fields), cancel);
        }

        public Task<List<MeasurementObject>> WorkspacesProjectsPiecesMeasurementObjectsGet(string workspaceId, string projectId, string pieceBaseId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<List<MeasurementObject>>(Query(Piece(workspaceId, projectId, pieceBaseId) + "/measurementObjects", filter, fields), cancel);
        }

        public Task<MeasurementObject> WorkspacesProjectsPiecesMeasurementObjectsMeasurementObjectIdGet(string workspaceId, string projectId, string pieceBaseId, string measurementObjectId, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<MeasurementObject>(Query(Piece(workspaceId, projectId, pieceBaseId) + "/measurementObjects/" + measurementObjectId, null, fields), cancel);
        }

        public Task<List<Dimension>> WorkspacesProjectsPiecesMeasurementObjectsDimensionsGet(string workspaceId, string projectId, string pieceBaseId, string measurementObjectId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<List<Dimension>>(Query(Piece(workspaceId, projectId, pieceBaseId) + "/measurementObjects/" + measurementObjectId + "/dimensions", filter, fields), cancel);
        }

        public Task<Dimension> WorkspacesProjectsPiecesMeasurementObjectsDimensionsDimensionIdGet(string workspaceId, string projectId, string pieceBaseId, string measurementObjectId, string dimensionId, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<Dimension>(Query(Piece(workspaceId, projectId, pieceBaseId) + "/measurementObjects/" + measurementObjectId + "/dimensions/" + dimensionId, null, fields), cancel);
        }

        public Task<List<ControlView>> WorkspacesProjectsPiecesControlViewsGet(string workspaceId, string projectId, string pieceBaseId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<List<ControlView>>(Query(Piece(workspaceId, projectId, pieceBaseId) + "/controlViews", filter, fields), cancel);
        }

        public Task<ControlView> WorkspacesProjectsPiecesControlViewsControlViewIdGet(string workspaceId, string projectId, string pieceBaseId, string controlViewId, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            // ControlView builds "workspaces/w/projects/p/pieces/c/controlViews/v" for ids w, p, c
            // and v; the dimension and snapshot routes below extend it.
            return Client.GetAsync<ControlView>(Query(ControlView(workspaceId, projectId, pieceBaseId, controlViewId), null, fields), cancel);
        }

        public Task<Dimension> WorkspacesProjectsPiecesControlViewsDimensionsDimensionIdGet(string workspaceId, string projectId, string pieceBaseId, string controlViewId, string dimensionId, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<Dimension>(Query(ControlView(workspaceId, projectId, pieceBaseId, controlViewId) + "/dimensions/" + dimensionId, null, fields), cancel);
        }

        public Task<List<Dimension>> WorkspacesProjectsPiecesControlViewsDimensionsGet(string workspaceId, string projectId, string pieceBaseId, string controlViewId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<List<Dimension>>(Query(ControlView(workspaceId, projectId, pieceBaseId, controlViewId) + "/dimensions", filter, fields), cancel);
        }

        public Task<List<Report>> WorkspacesProjectsPiecesReportsGet(string workspaceId, string projectId, string pieceBaseId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<List<Report>>(Query(Piece(workspaceId, projectId, pieceBaseId) + "/reports", filter, fields), cancel);
        }

        public Task<Report> WorkspacesProjectsPiecesReportsReportIdGet(string workspaceId, string projectId, string pieceBaseId, string reportId, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<Report>(Query(Piece(workspaceId, projectId, pieceBaseId) + "/reports/" + reportId, null, fields), cancel);
        }

        public Task<List<ReportItem>> WorkspacesProjectsPiecesReportItemsGet(string workspaceId, string projectId, string pieceBaseId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<List<ReportItem>>(Query(Piece(workspaceId, projectId, pieceBaseId) + "/reportItems", filter, fields), cancel);
        }

        /// <summary>
        /// Control view snapshots are typed as ReportItemSnapshot, the same model used for report
        /// item snapshots, so both kinds carry the same Id and Name.
        /// </summary>
        public Task<List<ReportItemSnapshot>> WorkspacesProjectsPiecesControlViewsControlViewSnapshotsGet(string workspaceId, string projectId, string pieceBaseId, string controlViewId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<List<ReportItemSnapshot>>(Query(ControlView(workspaceId, projectId, pieceBaseId, controlViewId) + "/controlViewSnapshots", filter, fields), cancel);
        }

        /// <summary>
        /// Awaits the whole response body before returning, then wraps those bytes in a
        /// MemoryStream positioned at 0, so the stream is readable after the request is done and
        /// holds the full image in memory; no fields or filter are sent.
        /// </summary>
        public async Task<Stream> WorkspacesProjectsPiecesControlViewsControlViewSnapshotsImageGet(string workspaceId, string projectId, string pieceBaseId, string controlViewId, string reportItemSnapshotId, CancellationToken cancel = default(CancellationToken))
        {
            return new MemoryStream(await Client.GetAsync(ControlView(workspaceId, projectId, pieceBaseId, controlViewId) + "/controlViewSnapshots/" + reportItemSnapshotId + "/image", cancel));
        }

        public Task<ReportItem> WorkspacesProjectsPiecesReportItemsReportItemIdGet(string workspaceId, string projectId, string pieceBaseId, string reportItemId, string fields = null, CancellationToken cancel = default(CancellationToken))
        {
            return Client.GetAsync<ReportItem>(Query(Piece(workspaceId, projectId, pieceBaseId) + "/reportItems/" + reportItemId, null, fields), cancel);
        }

        /// <summary>
        /// Same buffering as the control view image, addressed by report item id under the piece.
        /// </summary>
        public async Task<Stream> WorkspacesProjectsPiecesReportItemsImageGet(string workspaceId, string projectId, string pieceBaseId, string reportItemId, CancellationToken cancel = default(CancellationToken))
        {
            return new MemoryStream(await Client.GetAsync(Piece(workspaceId, projectId, pieceBaseId) + "/reportItems/" + reportItemId + "/image", cancel));
        }

        /// <summary>
        /// Plain concatenation with no escaping or null check: a null id becomes an empty segment,
        /// since C# string concatenation treats null as empty.
        /// </summary>
        private static string Project(string workspaceId, string projectId)
        {
            return "workspaces/" + workspaceId + "/projects/" + projectId;
        }

        /// <summary>
        /// Each helper extends the one above it, so a change to the route in Project moves every
        /// piece and control view path too.
        /// </summary>
        private static string Piece(string workspaceId, string projectId, string pieceBaseId)
        {
            return Project(workspaceId, projectId) + "/pieces/" + pieceBaseId;
        }

        private static string ControlView(string workspaceId, string projectId, string pieceBaseId, string controlViewId)
        {
            return Piece(workspaceId, projectId, pieceBaseId) + "/controlViews/" + controlViewId;
        }

        /// <summary>
        /// Appends filter and fields as query parameters, each escaped with Uri.EscapeDataString so
        /// spaces, commas and "&amp;" inside them cannot split the query string.
        /// </summary>
        private static string Query(string path, string filter, string fields)
        {
            // The first parameter added takes "?" and any later one "&"; with both null the path
            // comes back unchanged.
            string separator = "?";
            if (filter != null)
            {
                // A non-null empty filter still adds "?filter=" with no value; only null leaves
                // the parameter out. Example: filter "Name eq x" adds "?filter=Name%20eq%20x".
                path += separator + "filter=" + Uri.EscapeDataString(filter);
                // Switching here makes fields follow as "&fields=..." when a filter was written.
                separator = "&";
            }
            if (fields != null)
            {
                // Example: filter "a b" with fields "Id,Name" gives
                // "path?filter=a%20b&fields=Id%2CName".
                path += separator + "fields=" + Uri.EscapeDataString(fields);
            }
            return path;
        }
    }
}
