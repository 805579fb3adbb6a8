using LanroVel.Inspector;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// Wraps a data source with cached lookups of workspaces, projects, pieces and their data.
    /// </summary>
    public interface IInspectorClient
    {
        /// <summary>
        /// The data-source that the wrapper should use.
        /// </summary>
        IPolyworksDataSource Api { get; set; }

        /// <summary>
        /// Specifies if this instance should be async.
        /// </summary>
        bool Async { get; set; }

        /// <summary>
        /// Clears any cached data.
        /// </summary>
        void ClearCache();

        /// <summary>
        /// Returns a workspace asynchronously.
        /// </summary>
        /// <param name="workspaceId">The id of the workspace to return.</param>
        /// <returns>Returns the workspace.</returns>
        Task<Workspace> GetWorkspaceAsync(string workspaceId);

        /// <summary>
        /// Gets the base piece asynchronously.
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="p"></param>
        /// <param name="pieceid"></param>
        /// <returns></returns>
        Task<PieceBase> GetPieceBaseAsync(Workspace ws, Project p, string pieceid);

        /// <summary>
        /// Returns the project asynchronoulsy.
        /// </summary>
        /// <param name="ws">Workspace</param>
        /// <param name="projectid">id of the project</param>
        /// <returns></returns>
        Task<Project> GetProjectAsync(Workspace ws, string projectid);

        /// <summary>
        /// Looks up one measurement object of a piece by its id.
        /// </summary>
        Task<MeasurementObject> GetMeasurementObjectAsync(
              Workspace ws
            , Project proj
            , PieceBase piece
            , string objectid);

        /// <summary>
        /// Looks up one dimension of a measurement object by name or id.
        /// </summary>
        Task<Dimension> GetMeasurementObjectDimensionAsync(
              Workspace ws
            , Project proj
            , PieceBase piece
            , MeasurementObject measurementObject
            , string dimension);

        /// <summary>
        /// Looks up one control view of a piece by its id.
        /// </summary>
        Task<ControlView> GetControlViewAsync(
              Workspace ws
            , Project proj
            , PieceBase piece
            , string controlViewid);

      
        /// <summary>
        /// Looks up a dimension of an object shown in a control view.
        /// </summary>
        Task<Dimension> GetControlViewDimensionAsync(
            Workspace ws,
            Project proj,
            PieceBase piece,
            ControlView cv,
            string objectid,
            string dimensionid);


        /// <summary>
        /// Looks up one report table of a piece by its id.
        /// </summary>
        Task<ReportItemTable> GetReportTableAsync(
            Workspace ws,
            Project proj,
            PieceBase piece,
            string tableid);

        /// <summary>
        /// Returns the SPC controls for a given product item.
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="p"></param>
        /// <param name="pieceName"></param>
        /// <param name="measurementObjName"></param>
        /// <returns></returns>
        Task<List<SPCControl>> GetSPCControl(Workspace ws, Project p, string pieceName, string measurementObjName);




        /// <summary>
        /// Determines that the client is currently
        /// connected to a data source.
        /// </summary>
        /// <returns></returns>
        bool IsConnected();
    }
}
