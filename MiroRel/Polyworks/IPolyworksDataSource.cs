using LanroVel.Inspector;
using MiroRel.Polyworks;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// Provides an interface for receiving polyworks data.
    /// </summary>
    public interface IPolyworksDataSource
    {
        /// <summary>
        /// Raised for messages from the data source that are not save, modify or piece-change
        /// notifications; the payload type is plain EventArgs, so handlers get no message content
        /// through this signature.
        /// </summary>
        event EventHandler OnMessage;

        /// <summary>
        /// Raised when project data is saved.
        /// </summary>
        event EventHandler OnProjectSaved;

        /// <summary>
        /// Occurs when project data is modified.
        /// </summary>
        event EventHandler OnProjectModified;

        /// <summary>
        /// Fired whenever the current piece or project changes.
        /// </summary>
        event EventHandler OnProjectOrPieceChanged;

        /// <summary>
        /// Returns the workspace path
        /// </summary>
        /// <returns></returns>
        string GetWorkspacePath();

        /// <summary>
        /// Returns a particular workspace.
        /// </summary>
        /// <param name="idws">ID of the workspace to return.</param>
        /// <returns>Returns the workspace.</returns>
        System.Threading.Tasks.Task<Workspace> GetWorkspace(string idws);

        /// <summary>
        /// Return a list of workspaces
        /// </summary>
        /// <returns>Returns a list of workspaces</returns>
        System.Threading.Tasks.Task<List<Workspace>> GetWorkspaces(string filter = null, string fields = null);

        /// <summary>
        /// Returns a specific project.
        /// </summary>
        /// <param name="workspace">The workspace query from.</param>
        /// <param name="idproject">The id of the project.</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.Project> GetProject(string workspace, string idproject);

        /// <summary>
        /// Gets all the projects for the project.
        /// </summary>
        /// <param name="workspace">The workspace query from.</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.Project>> GetProjects(
            string workspace,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Returns all the active projects from the workspace.
        /// </summary>
        /// <param name="workspace">A string file path indicating the workspace.</param>
        /// <returns>Returns a list of project references.</returns>
        System.Threading.Tasks.Task<List<Project>> GetActiveProjects(string workspace, string filter = null, string fields = null);

        /// <summary>
        /// Saves the target project to the workspace.
        /// </summary>
        /// <param name="workspacePath">File path of the workspace.</param>
        /// <param name="projectName">The name of the workspace.</param>
        void SaveProject(string workspacePath, string projectName);

        /// <summary>
        /// Returns the current piece for a particular project.
        /// </summary>
        /// <param name="workspace">The workspace in which the project is located.</param>
        /// <param name="project">The name/id of the project.</param>
        /// <returns>Returns an asynchronous task.</returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.PieceBase> GetActivePiece(string workspace, string project, PieceBase startSearchWithThisPiece = null);

        /// <summary>
        /// Gets a particular master piece.
        /// </summary>
        /// <param name="workspace">Thw name of the workspace to query from.</param>
        /// <param name="project">The project name or id to query from.</param>
        /// <param name="piece">The piece name or id to query from.</param>
        /// <returns>Returns a promise.</returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.PieceTemplate> GetPieceTemplate(string workspace, string project, string piece);

        /// <summary>
        /// Return a specific piece.
        /// </summary>
        /// <param name="workspace">The workspace the project is located.</param>
        /// <param name="project">The project the piece is located.</param>
        /// <param name="piece">The name or id of the piece to query.</param>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.Piece> GetPiece(string workspace, string project, string piece);

        /// <summary>
        /// Return a specific piece.
        /// </summary>
        /// <param name="workspace">The workspace the project is located.</param>
        /// <param name="project">The project the piece is located.</param>
        /// <param name="piece">The name or id of the piece to query.</param>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.PieceBase> GetPieceBase(string workspace, string project, string piece);

        /// <summary>
        /// Returns all piece from a polyworks project.
        /// </summary>
        /// <param name="workspace">The workspace the project is in.</param>
        /// <param name="project">The project to query from.</param>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.Piece>> GetPieces(
            string workspace,
            string project,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Returns all piece from a polyworks project.
        /// </summary>
        /// <param name="workspace">The workspace the project is in.</param>
        /// <param name="project">The project to query from.</param>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.PieceBase>> GetPiecesBase(
            string workspace,
            string project,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Returns all piece templates from a polyworks project.
        /// </summary>
        /// <param name="workspace">The workspace the project is in.</param>
        /// <param name="project">The project to query from.</param>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.PieceTemplate>> GetPieceTemplates(string workspace, string project);

        /// <summary>
        /// Opens a particular piece intead of the active piece when calling getControlView or REST.
        /// </summary>
        /// <param name="workspace">The workspace to open from.</param>
        /// <param name="project">The project to open.</param>
        /// <param name="piece">The piece information</param>
        /// <returns>Returns true if the operation was successfull</returns>
        bool OpenPieceCOM(string workspace, string project, string piece, bool isPieceTemplate = false);

        /// <summary>
        /// Returns a control view
        /// </summary>
        /// <param name="workspace">The workbook</param>
        /// <param name="project">The project id or name</param>
        /// <param name="piece">The current piece</param>
        /// <param name="controlview">The current controlview</param>
        /// <returns>Returns the promise</returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.ControlView> GetControlView(
            string workspace,
            string project,
            string piece,
            string controlview);

        /// <summary>
        /// Returns a control view dimension.
        /// </summary>
        /// <param name="workspace">The workspace the data is located in.</param>
        /// <param name="project">The project the data is located in.</param>
        /// <param name="piece">The product item</param>
        /// <param name="controlview">The name of the control view to retrieve</param>
        /// <param name="dimension">The dimension name or id.</param>
        /// <returns>Returns the dimension</returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.Dimension> GetControlViewDimension(
              string workspace
            , string project
            , string piece
            , string controlview
            , string dimension);

        /// <summary>
        /// Returns an image from a workspace.
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="project"></param>
        /// <param name="piece"></param>
        /// <param name="controlView"></param>
        /// <param name="snapshot"></param>
        /// <returns></returns>
        System.Threading.Tasks.Task<Image> GetControlViewSnapshotImage(string workspace, string project, string piece, string controlView, string snapshot);

        /// <summary>
        /// Return a list of controllviews.
        /// </summary>
        /// <param name="workspace">The workspace to query from.</param>
        /// <param name="project">The project that contains the control views.</param>
        /// <param name="piece">The piece to get.</param>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.ControlView>> GetControlViews(
            string workspace,
            string project,
            string piece,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Returns all dimension for a particular workspace.
        /// </summary>
        /// <param name="workspace">The workspace to query from.</param>
        /// <param name="project">The name or id of the project to query from.</param>
        /// <param name="piece">The name or id to of the piece to query from.</param>
        /// <param name="controlview">The name or id of the control view to query from.</param>
        /// <param name="filter">Query expression to use when retrieving from the server.</param>
        /// <param name="fields">Defines what attributes to return from server.</param>
        /// <returns>Returns the promise</returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.Dimension>> GetControlViewDimensions(
            string workspace,
            string project,
            string piece,
            string controlview,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Returns the snapshots for a given control view.
        /// </summary>
        /// <param name="workspace">Absolute path of the workspace on the server.</param>
        /// <param name="project">Name of the project or id</param>
        /// <param name="controlView">Control view to look for.</param>
        /// <param name="piece">The piece to get.</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<List<ReportItemSnapshot>> GetControlViewSnapshots(string workspace, string project, string piece, string controlView);

        /// <summary>
        /// Returns a particular feature's dimension.
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="project">Name or if of the project in the workspace to query from.</param>
        /// <param name="piece">Name or id of the piece we are looking for</param>
        /// <param name="feature">Name or the id of the feature</param>
        /// <param name="dimension">The dimension we are looking for</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.Dimension> GetFeatureDimension(
            string workspace,
            string project,
            string piece,
            string feature,
            string dimension);

        /// <summary>
        /// Gets a particular measurement.
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="project">Name or if of the project in the workspace to query from.</param>
        /// <param name="piece">Name or id of the piece we are looking for</param>
        /// <param name="measurement">Name or the id of the feature</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.MeasurementObject> GetMeasurementObject(
            string workspace,
            string project,
            string piece,
            string measurement);

        /// <summary>
        /// Gets a particular measurements's dimension.
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="project">Name or if of the project in the workspace to query from.</param>
        /// <param name="piece">Name or id of the piece we are looking for</param>
        /// <param name="measurement">Name or the id of the feature</param>
        /// <param name="dimension">The name or id of the dimension to get.</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.Dimension> GetMeasurementObjectDimension(
            string workspace,
            string project,
            string piece,
            string measurement,
            string dimension);

        /// <summary>
        /// Returns all dimensions for a particular workspace.
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="project">Name or if of the project in the workspace to query from.</param>
        /// <param name="piece">Name or id of the piece we are looking for</param>
        /// <param name="feature">Name or the id of the feature</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.Dimension>> GetFeatureDimensions(
            string workspace,
            string project,
            string piece,
            string feature,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Return measurements.
        /// </summary>
        /// <param name="workspace">The workspace to query from.</param>
        /// <param name="project">The project that contains the control views.</param>
        /// <param name="piece">The piece to get.</param>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.MeasurementObject>> GetMeasurementObjects(
            string workspace,
            string project,
            string piece,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Returns measurement dimensions.
        /// </summary>
        /// <param name="workspace">The name of the workspace.</param>
        /// <param name="project">The name or id of the project.</param>
        /// <param name="piece">The name or id of the piece to query from.</param>
        /// <param name="measurement">The name or id of the measurement</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.Dimension>> GetMeasurementObjectDimensions(
            string workspace,
            string project,
            string piece,
            string measurement,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Returns a target report.
        /// </summary>
        /// <param name="workspace">Name of the workspace.</param>
        /// <param name="project">Name or if of the project in the workspace to query from.</param>
        /// <param name="piece">Name or id of the piece we are looking for</param>
        /// <param name="report">Name or the id of the feature</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.Report> GetReport(string workspace, string project, string piece, string report);

        /// <summary>
        /// Returns a target report table.
        /// </summary>
        /// <param name="workspace">The workspace location/name of the workspace we are querying from.</param>
        /// <param name="project">The name or id of the project that contains the report.</param>
        /// <param name="piece">The product item id</param>
        /// <param name="table">The report item id</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<ReportItemTable> GetReportItemTable(string workspace, string project, string piece, string table);

        /// <summary>
        /// Returns the report item snapshot on the server.
        /// </summary>
        /// <param name="workspace">Polyworks workspace</param>
        /// <param name="project">ID or name of the project</param>
        /// <param name="piece">ID or name of the piece</param>
        /// <param name="snapshot">ID or name of the snapshot</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<Image> GetReportItemSnapshotImage(string workspace, string project, string piece, string snapshot);

        /// <summary>
        /// Returns all reports from a project.
        /// </summary>
        /// <param name="workspace">A string path depicting the workspace to query.</param>
        /// <param name="project">The id or name of the project to query</param>
        /// <param name="piece">The id or name of the piece to query</param>
        /// <param name="filter">Allows for a sql like query for filering results.</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<List<LanroVel.Inspector.Report>> GetReports(
            string workspace,
            string project,
            string piece,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Gets all the report item snapshots.
        /// </summary>
        /// <param name="workspace">The pwi workspace file</param>
        /// <param name="project">The name or id of the project</param>
        /// <param name="piece">The name or id of the piece</param>
        /// <param name="filter">a standard sql where string</param>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<List<ReportItemSnapshot>> GetReportItemSnapshots(
            string workspace,
            string project,
            string piece,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Gets all the report item snapshots.
        /// </summary>
        /// <param name="workspace">The pwi workspace file</param>
        /// <param name="project">The name or id of the project</param>
        /// <param name="piece">The name or id of the piece</param>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<List<ReportItemSnapshot>> GetReportItemSnapshot(string workspace, string project, string piece);

        /// <summary>
        /// Returns a list of report item tables from a piece.
        /// </summary>
        /// <param name="workspace">The absolute path of the workspace from the server.</param>
        /// <param name="project">The name or id of the project from the server.</param>
        /// <param name="piece">The name or id of the piece from the polyworks server.</param>
        /// <param name="filter">The filter expression for the tables</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<List<ReportItemTable>> GetReportItemTables(
            string workspace,
            string project,
            string piece,
            string filter = null,
            string fields = null);

        /// <summary>
        /// Gets a collection of report items.
        /// </summary>
        /// <param name="workspace">The workspace that the polyworks data exists in.</param>
        /// <param name="project">The polyworks project that contains the report items.</param>
        /// <param name="piece">The project's product item in which the report items exist.</param>
        /// <returns>Returns a promise.</returns>
        System.Threading.Tasks.Task<List<ReportItem>> GetReportItems(string workspace, string project, string piece);

        /// <summary>
        /// Returns the SPC controls associated with a product item.
        /// </summary>
        /// <param name="workspaceId"></param>
        /// <param name="projectId"></param>
        /// <param name="summaryPieceId"></param>
        /// <param name="measurementId"></param>
        /// <returns></returns>
        System.Threading.Tasks.Task<List<SPCControl>> GetSPCControls(string workspaceId, string projectId, string summaryPieceId, string measurementId);

        /// <summary>
        /// Checks to see if there is a connection to the polyworks server.
        /// </summary>
        /// <returns>Returns the promise.</returns>
        System.Threading.Tasks.Task<ConnectionState> TestConnection();

        /// <summary>
        /// Return true if a particular exception was an unstable state issue.
        /// This occurs when we make a request to the server while there is much activity
        /// going on in the UI.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool IsUnstableStateException(IMOpenAPI.RestException ex, out string msg);

        /// <summary>
        /// Gets the tag of the provider.
        /// </summary>
        /// <returns>Returns the name of the provider</returns>
        string GetDataSourceName();

        /// <summary>
        /// Gets the status of the current project... has it been saved or not.
        /// </summary>
        SaveStatus GetSaveStatus();

        /// <summary>
        /// Returns the version so we know what API calls are available, and what is not.
        /// </summary>
        /// <returns></returns>
        string GetVersion();

        /// <summary>
        /// Starts the replication.
        /// </summary>
        /// <returns></returns>
        System.Threading.Tasks.Task StartListening();

        /// <summary>
        /// Stop the replication for the data source.
        /// </summary>
        /// <returns></returns>
        System.Threading.Tasks.Task StopListening();

        /// <summary>
        /// Stop the replication for the data source without waiting for it.
        /// </summary>
        void StopListeningAndForget();

        /// <summary>
        /// Determines that we are connected to a particular workspace project.
        /// </summary>
        /// <param name="workspaceFullPath"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        bool IsDataLoopConnected(string workspaceFullPath, string projectName);
    }

    /// <summary>
    /// Result of GetSaveStatus; Undefined is the default value of the enum, so an unset or unknown
    /// state reads as Undefined rather than Saved or Unsaved.
    /// </summary>
    public enum SaveStatus
    {
        /// <summary>
        /// Default value; returned when the save state cannot be determined.
        /// </summary>
        Undefined,
        Saved,
        Unsaved
    }
}
