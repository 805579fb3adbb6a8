/*
 * Declares the disposable contract for driving inspector instances: listing and launching them,
 * loading projects, setting active pieces, saving, starting REST servers and managing data-loop
 * logins and connections. Most operations take workspace and project names and report success as a
 * bool. GetNewInstanceValues compares an earlier and a later instance list, such as ones returned
 * by the listing methods, to produce one workspace and project through out parameters.
 */
using System;
using System.Collections.Generic;
using PWInspectorCOM.Factory;

namespace PWInspectorCOM
{
    public interface IInspectorCOM : IDisposable
    {
        /// <summary>
        /// These three collaborators are settable, so callers can replace them after construction.
        /// </summary>
        ICustomIMInspect CustomIMInspect { get; set; }
        IAllManagers LocalWorkspaceManager { get; set; }
        ISDKCapabilities SDKCapabilities { get; set; }
        bool GetInspectorInstance(out string outWorkspace, out string outProject);
        /// <summary>
        /// Takes an existing instance list as input and returns a list.
        /// </summary>
        List<ReturnInstance> GetInspectorInstances(List<ReturnInstance> listInstances);
        List<ReturnInstance> GetInspectorReviewerInstances();
        void GetNewInstanceValues(List<ReturnInstance> prevInstances, List<ReturnInstance> curInstances,
            out string workspace, out string project);
        bool IsMetrologySuiteAvailable();
        bool IsSDKActivationAvailable();
        bool LaunchInstance(string workspace, string project, string piece);
        bool LoadProject(string workspace, string project, string piece);
        bool OpenSpecificProjectInReviewer(string workspace, string project);
        bool Save(string workspaceName, string projectName);
        /// <summary>
        /// Callers that omit isPieceTemplate pass false.
        /// </summary>
        bool SetActivePiece(string workspaceName, string projectName, string pieceName,
            bool isPieceTemplate = false);
        List<ReturnInstance> StartRESTServerInAllInstances();
        ReturnInstance StartRESTServerInInstance(string workspaceName, string projectName);
        bool Startup();
        bool UpdateCVSnapShot(string workspace, string project ,string cvName, string axisPose);
        bool IsDataLoopConnected(string workspaceFullPath, string projectName);
        bool LoginDataloop(string workspaceFullPath, string projectName, string username, string pass);
        bool LogoutDataloop(string workspaceFullPath, string projectName);
        bool CreateDataloopConnection(string name, string url, string type);
        bool ActiveDataloopConnection(string name);
        bool ManagePolyworksUsingDataloop(string option);
    }
}
