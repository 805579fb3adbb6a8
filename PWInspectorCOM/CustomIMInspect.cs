/*
 * Every public call makes a fresh command center and turns its arguments into a script with
 * MSCLCommands. The command center comes from the inspector module of a workspace and project, the
 * reviewer module, whichever of the two is found first, or the workspace manager itself. Run and
 * Read then execute the script. Run reports failure as false. Read throws on failure and can
 * return one script variable as a string. Both release the command center in a finally block, so
 * each command center runs exactly one script and is never kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IMWorkspaceManagerLib;
using PWInspectorCOM.Factory;

namespace PWInspectorCOM
{
    /// <summary>
    /// Runs each script of MSCLCommands in a new command center, released afterwards: the command
    /// center of the current project of the module running the workspace and project, or the
    /// workspace manager's for what belongs to the application (configuration, language, DataLoop
    /// connections, loading a project, starting a module).
    /// </summary>
    public class CustomIMInspect : ICustomIMInspect
    {
        /// <summary>
        /// Looks up running modules and supplies the workspace manager's own command center.
        /// </summary>
        private IAllManagers Managers { get; set; }
        /// <summary>
        /// Builds the script text for each operation; the methods here only choose where that text
        /// runs.
        /// </summary>
        private MSCLCommands Commands { get; set; }
        /// <summary>
        /// Frees each command center once its single script has run.
        /// </summary>
        private IReleaseCom Releaser { get; set; }

        /// <summary>
        /// The managers are stored without a null check, so a null value fails only when a call
        /// first uses it.
        /// </summary>
        public CustomIMInspect(IAllManagers managers)
        {
            this.Managers = managers;
            this.Commands = new MSCLCommands();
            this.Releaser = new ReleaseCom();
        }

        /// <summary>
        /// A pure type test on the COM object; null gives false, as it does in
        /// IsIMReviewerInstance.
        /// </summary>
        public bool IsIMInspectInstance(object module) => module is IMInspectLib.IMInspect;

        public bool IsIMReviewerInstance(object module) => module is IMViewLib.IIMView;

        /// <summary>
        /// The command center comes straight from the module, so workspace and project play no
        /// part. The name given to GetVersion must match the variable Read fetches. A module with
        /// no current project makes Read throw.
        /// </summary>
        public string GetVersion(object module, string workspace, string project) =>
            this.Read(this.CommandCenter(module), this.Commands.GetVersion("version"), "version");

        /// <summary>
        /// Port 0 leaves the choice of port to the module; the port it serves on is returned.
        /// </summary>
        public string StartRestAPIInspector(string workspace, string project) =>
            this.Read(this.Inspector(workspace, project), this.Commands.StartRestAPIInspector(0), "output");

        /// <summary>
        /// The reviewer gets the same script as the inspector, also with port 0; only the module
        /// that receives it differs.
        /// </summary>
        public string StartRestAPIReviewer(string workspace, string project) =>
            this.Read(this.Reviewer(workspace, project), this.Commands.StartRestAPIInspector(0), "output");

        /// <summary>
        /// OpenPiece picks the script: a piece template is switched to with its own command, and an
        /// ordinary piece becomes the active piece.
        /// </summary>
        public bool ChangeActivePiece(string workspace, string project, string piece, bool isPieceTemplate) =>
            this.Run(this.Inspector(workspace, project), this.OpenPiece(piece, isPieceTemplate));

        public bool ChangeActivePieceReviewer(string workspace, string project, string piece, bool isPieceTemplate) =>
            this.Run(this.Reviewer(workspace, project), this.OpenPiece(piece, isPieceTemplate));

        public bool Save(string workspace, string project) => this.Run(this.Inspector(workspace, project), this.Commands.Save());

        public bool SaveReviewer(string workspace, string project) => this.Run(this.Reviewer(workspace, project), this.Commands.Save());

        /// <summary>
        /// Whether a new instance appeared is judged by comparing running inspector modules with
        /// previousInstances, not by the requested workspace. For example, previous holds (W1, P1)
        /// and the running lists are [W1, W2] and [P1, P2]; index 1 has no match, so
        /// newInstanceRunning is true. A null previousInstances throws.
        /// </summary>
        public bool LaunchInstance(string workspace, string project, string piece, List<ReturnInstance> previousInstances, out bool newInstanceRunning)
        {
            // The start runs in the workspace manager's command center, since no module exists
            // yet; only the workspace goes into the script.
            bool started = this.Run(this.Managers.CreateCommandCenter(), this.Commands.StartInspectorModule(workspace));
            Array workspaces, projects;
            // The interface takes the module type as an int, hence the cast of the enum value.
            this.Managers.RunningModulesGet((int)EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT, out workspaces, out projects);
            newInstanceRunning = workspaces != null && Enumerable.Range(0, workspaces.Length).Any(i => !previousInstances.Exists(
                p => p.WorkspaceName == (string)workspaces.GetValue(i) && p.ProjectName == (string)projects.GetValue(i)));
            // The result is the script's outcome alone; newInstanceRunning does not change it.
            return started;
        }

        /// <summary>
        /// A fresh workspace manager starts a module directly rather than through Managers.
        /// </summary>
        public bool LaunchInNewInstance(string workspace, string project, string piece)
        {
            object module = new IMFactory().CreateWorkspaceManager().ModuleStart(EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT, workspace, project);
            // With an empty piece, a started module is enough for true. Otherwise the piece is
            // opened as an active piece, never as a template, in the new module's current project.
            return module != null && (string.IsNullOrEmpty(piece) || this.Run(this.CommandCenter(module), this.Commands.ChangeActivePiece(piece)));
        }

        /// <summary>
        /// Loading a project belongs to the application, so the workspace manager's command center
        /// runs it.
        /// </summary>
        public bool LoadProject(string workspace, string project, string piece) =>
            this.Run(this.Managers.CreateCommandCenter(), this.Commands.LoadProject(workspace, project, piece));

        /// <summary>
        /// True when a reviewer already runs the project; otherwise a reviewer module is started on it.
        /// </summary>
        public bool OpenSpecificProjectInReviewer(string workspace, string project) =>
            this.Managers.Review_ModuleGet(workspace, project) != null
            || (object)new IMFactory().CreateWorkspaceManager().ModuleStart(EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW, workspace, project) != null;

        /// <summary>
        /// Updates CV snapshots in the inspector; the _Reviewer variant sends the same script to
        /// the reviewer.
        /// </summary>
        public bool UpdateSnapshots(string workspace, string project, string cvName, string axisPose) =>
            this.Run(this.Inspector(workspace, project), this.Commands.UpdateCVSnapshots(cvName, axisPose));

        public bool UpdateSnapshots_Reviewer(string workspace, string project, string cvName, string axisPose) =>
            this.Run(this.Reviewer(workspace, project), this.Commands.UpdateCVSnapshots(cvName, axisPose));

        public bool UpdateReportItemSnapshot(string workspace, string project, string reportItemSnapName, string axisPose) =>
            this.Run(this.Inspector(workspace, project), this.Commands.UpdateReportItemSnapshot(reportItemSnapName, axisPose));

        /// <summary>
        /// Read is used instead of Run, so a failing script or a missing command center throws here
        /// rather than returning false. With no variable requested, the null result is dropped.
        /// RestoreConfig and ExportConfig behave the same way.
        /// </summary>
        public void LoadConfig(string configFile) => this.Read(this.Managers.CreateCommandCenter(), this.Commands.ChangeConfig(configFile));

        public void RestoreConfig() => this.Read(this.Managers.CreateCommandCenter(), this.Commands.RestoreDefaultConfig());

        public void ExportConfig(string configFile) => this.Read(this.Managers.CreateCommandCenter(), this.Commands.ExportConfig(configFile));

        /// <summary>
        /// The language comes back through the script variable "language", the same name handed to
        /// the script builder.
        /// </summary>
        public string GetMSLanguage() => this.Read(this.Managers.CreateCommandCenter(), this.Commands.GetMSLanguage("language"), "language");

        /// <summary>
        /// The script answers "On" when connected.
        /// </summary>
        public bool IsDataLoopConnected(string workspaceFullPath, string projectName) =>
            this.Read(this.AnyModule(workspaceFullPath, projectName), this.Commands.GetDataLoopConnected("connected"), "connected") == "On";

        /// <summary>
        /// AnyModule prefers the inspector module and falls back to the reviewer. Both login and
        /// logout fail with false when neither runs.
        /// </summary>
        public bool LoginDataloop(string workspaceFullPath, string projectName, string username, string pass) =>
            this.Run(this.AnyModule(workspaceFullPath, projectName), this.Commands.LoginDataloop(username, pass));

        public bool LogoutDataloop(string workspaceFullPath, string projectName) =>
            this.Run(this.AnyModule(workspaceFullPath, projectName), this.Commands.LogoutDataloop());

        /// <summary>
        /// Connections are defined at application level, so no workspace or project is involved.
        /// </summary>
        public bool CreateDataloopConnection(string name, string url, string type) =>
            this.Run(this.Managers.CreateCommandCenter(), this.Commands.CreateDataloopConnection(name, url, type));

        public bool ActiveDataloopConnection(string name) => this.Run(this.Managers.CreateCommandCenter(), this.Commands.ActiveDataloopConnection(name));

        public bool ManagePolyworksUsingDataloop(string option) =>
            this.Run(this.Managers.CreateCommandCenter(), this.Commands.ManagePolyworksUsingDataloop(option));

        /// <summary>
        /// Only the inspector has this operation; there is no reviewer counterpart.
        /// </summary>
        public bool SetMode(string workspace, string project) => this.Run(this.Inspector(workspace, project), this.Commands.SetMode());

        public bool DeletePiece(string workspace, string project, string pieceName, bool isPieceTemplate) =>
            this.Run(this.Inspector(workspace, project), this.Commands.DeletePiece(pieceName, isPieceTemplate));

        public bool DeletePiece_Reviewer(string workspace, string project, string pieceName, bool isPieceTemplate) =>
            this.Run(this.Reviewer(workspace, project), this.Commands.DeletePiece(pieceName, isPieceTemplate));

        public bool ChangeProjectProp(string workspace, string project, string property, string value) =>
            this.Run(this.Inspector(workspace, project), this.Commands.ChangeProjectProp(property, value));

        public bool ChangeProjectProp_Reviewer(string workspace, string project, string property, string value) =>
            this.Run(this.Reviewer(workspace, project), this.Commands.ChangeProjectProp(property, value));

        public bool ChangePieceProp(string workspace, string project, string pieceName, string property, string value) =>
            this.Run(this.Inspector(workspace, project), this.Commands.ChangePieceProp(pieceName, property, value));

        public bool ChangePieceProp_Reviewer(string workspace, string project, string pieceName, string property, string value) =>
            this.Run(this.Reviewer(workspace, project), this.Commands.ChangePieceProp(pieceName, property, value));

        /// <summary>
        /// False, with nothing run, for a value that names no CVProperty.
        /// </summary>
        public bool CVChangeCtrlProperty(string workspace, string project, string controlName, string newValue, string objectName, CVProperty property) =>
            this.ControlScript(controlName, newValue, objectName, property) is string script && this.Run(this.Inspector(workspace, project), script);

        /// <summary>
        /// When ControlScript gives null, the pattern fails and &amp;&amp; stops before Reviewer is
        /// called, so no command center is created or released. The Inspector variant behaves the
        /// same way.
        /// </summary>
        public bool CVChangeCtrlProperty_Reviewer(string workspace, string project, string controlName, string newValue, string objectName, CVProperty property) =>
            this.ControlScript(controlName, newValue, objectName, property) is string script && this.Run(this.Reviewer(workspace, project), script);

        /// <summary>
        /// Both Datum variants pass the same fixed 0 as the last argument of ChangeObjFeatProperty.
        /// </summary>
        public bool ChangeObjFeatPropertyDatum(string workspace, string project, string objectName, string newValue) =>
            this.Run(this.Inspector(workspace, project), this.Commands.ChangeObjFeatProperty(objectName, newValue, 0));

        public bool ChangeObjFeatPropertyDatum_Reviewer(string workspace, string project, string objectName, string newValue) =>
            this.Run(this.Reviewer(workspace, project), this.Commands.ChangeObjFeatProperty(objectName, newValue, 0));

        /// <summary>
        /// The script builder takes the custom property first, then the value, then the object
        /// name. This order differs from the method's parameters, so mind it when editing. The same
        /// holds for the piece variants below.
        /// </summary>
        public bool ChangeObjectCustomProperty(string workspace, string project, string objectName, string customProperty, string newValue) =>
            this.Run(this.Inspector(workspace, project), this.Commands.ChangeObjectCustomProperty(customProperty, newValue, objectName));

        public bool ChangeObjectCustomProperty_Reviewer(string workspace, string project, string objectName, string customProperty, string newValue) =>
            this.Run(this.Reviewer(workspace, project), this.Commands.ChangeObjectCustomProperty(customProperty, newValue, objectName));

        public bool ChangePieceCustomProperty(string workspace, string project, string pieceName, string customProperty, string newValue) =>
            this.Run(this.Inspector(workspace, project), this.Commands.ChangePieceCustomProperty(customProperty, newValue, pieceName));

        public bool ChangePieceCustomProperty_Reviewer(string workspace, string project, string pieceName, string customProperty, string newValue) =>
            this.Run(this.Reviewer(workspace, project), this.Commands.ChangePieceCustomProperty(customProperty, newValue, pieceName));

        public bool ChangeProjectCustomProperty(string workspace, string project, string customProperty, string newValue) =>
            this.Run(this.Inspector(workspace, project), this.Commands.ChangeProjectCustomProperty(customProperty, newValue));

        public bool ChangeProjectCustomProperty_Reviewer(string workspace, string project, string customProperty, string newValue) =>
            this.Run(this.Reviewer(workspace, project), this.Commands.ChangeProjectCustomProperty(customProperty, newValue));

        public bool ChangeFeatureProperty(string workspace, string project, string objectName, string property, string newValue) =>
            this.Run(this.Inspector(workspace, project), this.Commands.ChangeFeatureProperty(objectName, property, newValue));

        public bool ChangeFeatureProperty_Reviewer(string workspace, string project, string objectName, string property, string newValue) =>
            this.Run(this.Reviewer(workspace, project), this.Commands.ChangeFeatureProperty(objectName, property, newValue));

        /// <summary>
        /// Chooses the script by the template flag; it does not check that the piece exists.
        /// </summary>
        private string OpenPiece(string piece, bool isPieceTemplate) =>
            isPieceTemplate ? this.Commands.ChangeToPieceTemplate(piece) : this.Commands.ChangeActivePiece(piece);

        /// <summary>
        /// The default case applies to values cast from numbers outside 0 to 2, such as
        /// (CVProperty)3, and yields null.
        /// </summary>
        private string ControlScript(string controlName, string newValue, string objectName, CVProperty property)
        {
            switch (property)
            {
                case CVProperty.CharNo: return this.Commands.CVChangeCharNo(controlName, newValue, objectName);
                case CVProperty.CharName: return this.Commands.CVChangeCharName(controlName, newValue, objectName);
                case CVProperty.Note: return this.Commands.CVChangeNote(controlName, newValue, objectName);
                default: return null;
            }
        }

        /// <summary>
        /// A missing module passes null on, CommandCenter returns null, and Run then gives false or
        /// Read throws.
        /// </summary>
        private object Inspector(string workspace, string project) => this.CommandCenter(this.Managers.Inspect_ModuleGet(workspace, project));

        private object Reviewer(string workspace, string project) => this.CommandCenter(this.Managers.Review_ModuleGet(workspace, project));

        /// <summary>
        /// ?? picks the inspector when both modules run the project, and looks up the reviewer only
        /// when the inspector is absent.
        /// </summary>
        private object AnyModule(string workspace, string project) =>
            this.CommandCenter(this.Managers.Inspect_ModuleGet(workspace, project) ?? this.Managers.Review_ModuleGet(workspace, project));

        /// <summary>
        /// A command center of the module's current project; null without a module or project.
        /// </summary>
        private object CommandCenter(object module)
        {
            // project stays null when the module is neither type, including a null module. Both
            // branches write the same variable, so a reviewer's project is held through the
            // inspector project interface.
            IMInspectLib.IIMInspectProject project = null;
            (module as IMInspectLib.IMInspect)?.ProjectGetCurrent(out project);
            (module as IMViewLib.IIMView)?.ProjectGetCurrent(out project);
            IMInspectLib.IIMCommandCenter commandCenter = null;
            // Without a current project no command center is created, and null is returned.
            project?.CommandCenterCreate(out commandCenter);
            return commandCenter;
        }

        /// <summary>
        /// Runs the script (module and workspace manager command centers are reached late-bound, as
        /// their type libraries differ); false when there is no command center or the script fails.
        /// </summary>
        private bool Run(dynamic commandCenter, string script)
        {
            // Checked before the try block, so Release is never given a null command center.
            if (commandCenter == null)
            {
                return false;
            }
            try
            {
                // Only a result of 0 counts as success; the script runs with an empty parameter
                // string.
                return commandCenter.ScriptExecuteFromBuffer(script, "") == 0;
            }
            finally
            {
                // Runs even when the call throws, so the command center cannot be reused after
                // this method.
                this.Releaser.Release(commandCenter);
            }
        }

        /// <summary>
        /// Runs the script and returns the value of one of its variables; throws the script's
        /// message when it fails.
        /// </summary>
        private string Read(dynamic commandCenter, string script, string variable = null)
        {
            // Unlike Run, a missing command center is an error here, because callers expect a
            // value back.
            if (commandCenter == null)
            {
                throw new InvalidOperationException("No module runs this workspace and project");
            }
            try
            {
                int result = commandCenter.ScriptExecuteFromBuffer(script, "");
                // The failure message is read from the command center inside the try block, before
                // the finally block releases it.
                if (result != 0)
                {
                    // The message text is built from the failing result code itself.
                    throw new Exception((string)commandCenter.ReturnValueGetAsString(result));
                }
                string value = null;
                // A null variable name skips the lookup, and null is returned.
                if (variable != null)
                {
                    // The value written by the script call is returned as it is.
                    commandCenter.ScriptVariableGetValueAsString(variable, 1, out value);
                }
                return value;
            }
            finally
            {
                // Released after a value is read and also after the exception above is thrown.
                this.Releaser.Release(commandCenter);
            }
        }
    }
}
