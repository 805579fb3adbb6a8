/*
 * Declares creation of the workspace manager, inspection and view objects.
 */
using IMInspectLib;
using IMViewLib;
using IMWorkspaceManagerLib;

namespace PWInspectorCOM.Factory
{
    public interface IIMFactory
    {
        IIMWorkspaceManager2 CreateWorkspaceManager();
        IMInspect CreateIMInspect();
        IMView CreateIMView();
    }
}
