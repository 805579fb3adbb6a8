using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PWInspectorCOM;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// Defines what an implementation will do for mapping
    /// polyworks instances to local instances.
    /// </summary>
    public interface IRoutingTable
    {
        /// <summary>
        /// Returns the running instances that can serve data, one ReturnInstance per instance
        /// found.
        /// </summary>
        List<ReturnInstance> FindDataSources();

        /// <summary>
        /// Takes the full file path of a workspace and returns its name.
        /// </summary>
        string GetCurrentWorkspaceName(string filePathWorkspace);

        /// <summary>
        /// Piece is optional; when it is null only the workspace and project are named.
        /// </summary>
        bool LaunchProject(string workspace, string projectName, string piece = null);

        /// <summary>
        /// Takes the file path of the workspace to open.
        /// </summary>
        void OpenWorkspace(string path);

        /// <summary>
        /// Starts a server.
        /// </summary>
        /// <param name="workspaceName"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        Task<DataSourceData> StartInstanceServer(string workspaceName, string projectName);

        /// <summary>
        /// Returns the projects of the currently selected workspace.
        /// </summary>
        /// <returns></returns>
        List<string> GetCurrentWorkspaceProjects();

        /// <summary>
        /// Determines if the metrology suite is available.
        /// </summary>
        /// <returns></returns>
        bool IsMetrologySuiteAvailable();

        /// <summary>
        /// Determines if all SDK activation is available.
        /// </summary>
        /// <returns></returns>
        bool IsSDKActivationAvailable();

        /// <summary>
        /// Starst the servers for the collection of data loops connected.
        /// </summary>
        /// <returns></returns>
        Task<List<DataSourceData>> StartCurrentServersAsync();

        /// <summary>
        /// Returns the version information of polyworks on the machine.
        /// </summary>
        /// <returns></returns>
        Version GetVersion();
    }
}
