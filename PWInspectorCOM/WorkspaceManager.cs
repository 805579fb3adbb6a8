using System;
using IMWorkspaceManagerLib;
using PWInspectorCOM.Factory;

namespace PWInspectorCOM
{
    /// <summary>
    /// IAllManagers over one workspace manager COM object, created through IMFactory on first use,
    /// so that building InspectorCOM works where the SDK cannot be activated.
    /// </summary>
    public class WorkspaceManager : IAllManagers
    {
        private IIMWorkspaceManager2 manager;

        private IIMWorkspaceManager2 Manager
        {
            get { return this.manager ?? (this.manager = new IMFactory().CreateWorkspaceManager()); }
        }

        public void RunningModulesGet(int type, out Array workspaces, out Array projects)
        {
            this.Manager.RunningModulesGet((EPWModuleTypes)type, out workspaces, out projects);
        }

        public object Inspect_ModuleGet(string workspace, string project)
        {
            return this.Manager.ModuleGet(workspace, project) as IMInspectLib.IMInspect;
        }

        public object Review_ModuleGet(string workspace, string project)
        {
            return this.Manager.ModuleGet(workspace, project) as IMViewLib.IIMView;
        }

        public IIMCommandCenter CreateCommandCenter()
        {
            IIMCommandCenter commandCenter;
            this.Manager.CommandCenterCreate(out commandCenter);
            return commandCenter;
        }
    }
}
