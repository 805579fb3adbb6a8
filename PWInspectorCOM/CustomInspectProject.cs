using IMInspectLib;

namespace PWInspectorCOM
{
    /// <summary>
    /// The current project of the inspector module running a workspace and project.
    /// </summary>
    public class CustomInspectProject
    {
        private IAllManagers Managers { get; set; }
        private string Workspace { get; set; }
        private string Project { get; set; }

        public CustomInspectProject(IAllManagers managers, string workspace, string project)
        {
            this.Managers = managers;
            this.Workspace = workspace;
            this.Project = project;
        }

        /// <summary>
        /// Runs a script in the project's command center; returns its result (0 = success), or -1
        /// when no inspector module runs the workspace and project.
        /// </summary>
        public int ScriptExecuteFromBuffer(string script, string parameter)
        {
            IMInspect inspect = this.Managers.Inspect_ModuleGet(this.Workspace, this.Project) as IMInspect;
            IIMInspectProject project = null;
            inspect?.ProjectGetCurrent(out project);
            IIMCommandCenter commandCenter = null;
            project?.CommandCenterCreate(out commandCenter);
            return commandCenter == null ? -1 : commandCenter.ScriptExecuteFromBuffer(script, parameter);
        }
    }
}
