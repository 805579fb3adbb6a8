/*
 * Declares the operations that drive a running module, each named by its workspace and project
 * strings. Many members come in pairs: a plain inspector member and a "Reviewer" or "_Reviewer"
 * twin with the same parameters. The pair is picked by which module type is running. The
 * configuration, language and Dataloop connection members name no project at all. Only
 * LaunchInstance takes a List of ReturnInstance, which is the reason for the collections import.
 */
using System.Collections.Generic;

namespace PWInspectorCOM
{
    /// <summary>
    /// Runs the scripts that MSCLCommands builds in the running module of a workspace and project:
    /// the inspector module, or the reviewer module for the "Reviewer" members. A bool member answers
    /// false when the script fails; a member that returns a value, or none, throws the script's
    /// message.
    /// </summary>
    public interface ICustomIMInspect
    {
        /// <summary>
        /// The module argument is an untyped COM object, such as WorkspaceManager's
        /// Inspect_ModuleGet or Review_ModuleGet returns; these two checks tell which kind of
        /// module it is.
        /// </summary>
        bool IsIMInspectInstance(object module);
        bool IsIMReviewerInstance(object module);
        /// <summary>
        /// Unlike the other project members, this one also takes the module object along with the
        /// workspace and project; as a value-returning member, a failing script throws instead of
        /// returning.
        /// </summary>
        string GetVersion(object module, string workspace, string project);
        /// <summary>
        /// Returns the script's string result; a failing script surfaces as an exception, not as an
        /// empty or null string.
        /// </summary>
        string StartRestAPIInspector(string workspace, string project);
        string StartRestAPIReviewer(string workspace, string project);
        bool ChangeActivePiece(string workspace, string project, string piece, bool isPieceTemplate);
        bool ChangeActivePieceReviewer(string workspace, string project, string piece, bool isPieceTemplate);
        bool Save(string workspace, string project);
        bool SaveReviewer(string workspace, string project);
        /// <summary>
        /// Starts an inspector module on the workspace; newInstanceRunning tells whether a module
        /// that is not in previousInstances is now running.
        /// </summary>
        bool LaunchInstance(string workspace, string project, string piece, List<ReturnInstance> previousInstances, out bool newInstanceRunning);
        /// <summary>
        /// Unlike LaunchInstance, this takes no list of earlier modules and reports no
        /// newInstanceRunning, so the caller cannot tell from it whether a new module came up.
        /// </summary>
        bool LaunchInNewInstance(string workspace, string project, string piece);
        bool LoadProject(string workspace, string project, string piece);
        bool OpenSpecificProjectInReviewer(string workspace, string project);
        /// <summary>
        /// The snapshot members share the cvName and axisPose strings, but the report-item snapshot
        /// below has no reviewer twin.
        /// </summary>
        bool UpdateSnapshots(string workspace, string project, string cvName, string axisPose);
        bool UpdateSnapshots_Reviewer(string workspace, string project, string cvName, string axisPose);
        bool UpdateReportItemSnapshot(string workspace, string project, string reportItemSnapName, string axisPose);
        /// <summary>
        /// The three configuration members return void, so a failing script reaches the caller only
        /// as an exception.
        /// </summary>
        void LoadConfig(string configFile);
        void RestoreConfig();
        void ExportConfig(string configFile);
        string GetMSLanguage();
        /// <summary>
        /// The Dataloop session members take a full workspace path, where the other project members
        /// take a workspace string.
        /// </summary>
        bool IsDataLoopConnected(string workspaceFullPath, string projectName);
        bool LoginDataloop(string workspaceFullPath, string projectName, string username, string pass);
        bool LogoutDataloop(string workspaceFullPath, string projectName);
        /// <summary>
        /// These three act on Dataloop connections by name and option alone, with no workspace or
        /// project.
        /// </summary>
        bool CreateDataloopConnection(string name, string url, string type);
        bool ActiveDataloopConnection(string name);
        bool ManagePolyworksUsingDataloop(string option);
        bool SetMode(string workspace, string project);
        bool DeletePiece(string workspace, string project, string pieceName, bool isPieceTemplate);
        bool DeletePiece_Reviewer(string workspace, string project, string pieceName, bool isPieceTemplate);
        bool ChangeProjectProp(string workspace, string project, string property, string value);
        bool ChangeProjectProp_Reviewer(string workspace, string project, string property, string value);
        bool ChangePieceProp(string workspace, string project, string pieceName, string property, string value);
        bool ChangePieceProp_Reviewer(string workspace, string project, string pieceName, string property, string value);
        /// <summary>
        /// Unlike the other property setters, the property is chosen by a CVProperty value rather
        /// than a string, and objectName names the object inside the control.
        /// </summary>
        bool CVChangeCtrlProperty(string workspace, string project, string controlName, string newValue, string objectName, CVProperty property);
        bool CVChangeCtrlProperty_Reviewer(string workspace, string project, string controlName, string newValue, string objectName, CVProperty property);
        bool ChangeObjFeatPropertyDatum(string workspace, string project, string objectName, string newValue);
        bool ChangeObjFeatPropertyDatum_Reviewer(string workspace, string project, string objectName, string newValue);
        bool ChangeObjectCustomProperty(string workspace, string project, string objectName, string customProperty, string newValue);
        bool ChangeObjectCustomProperty_Reviewer(string workspace, string project, string objectName, string customProperty, string newValue);
        bool ChangePieceCustomProperty(string workspace, string project, string pieceName, string customProperty, string newValue);
        bool ChangePieceCustomProperty_Reviewer(string workspace, string project, string pieceName, string customProperty, string newValue);
        bool ChangeProjectCustomProperty(string workspace, string project, string customProperty, string newValue);
        bool ChangeProjectCustomProperty_Reviewer(string workspace, string project, string customProperty, string newValue);
        bool ChangeFeatureProperty(string workspace, string project, string objectName, string property, string newValue);
        bool ChangeFeatureProperty_Reviewer(string workspace, string project, string objectName, string property, string newValue);
    }
}
