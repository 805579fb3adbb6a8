using System;
using IMWorkspaceManagerLib;

namespace PWInspectorCOM
{
    /// <summary>
    /// The workspace manager as the COM layer uses it: running modules, the module of a workspace
    /// and project, and the manager's own command center.
    /// </summary>
    public interface IAllManagers
    {
        /// <summary>
        /// Lists the running modules of a type (an EPWModuleTypes value): index i of both arrays
        /// describes one module.
        /// </summary>
        void RunningModulesGet(int type, out Array workspaces, out Array projects);
        /// <summary>
        /// The inspector module of the workspace and project, or null.
        /// </summary>
        object Inspect_ModuleGet(string workspace, string project);
        /// <summary>
        /// The reviewer module of the workspace and project, or null.
        /// </summary>
        object Review_ModuleGet(string workspace, string project);
        IIMCommandCenter CreateCommandCenter();
    }
}
