using IMInspectLib;
using IMViewLib;
using IMWorkspaceManagerLib;

namespace PWInspectorCOM.Factory
{
    /// <summary>
    /// Creates the inspection software's COM objects: creating a module starts a new one.
    /// </summary>
    public class IMFactory : IIMFactory
    {
        public IIMWorkspaceManager2 CreateWorkspaceManager()
        {
            return new IMWorkspaceManagerClass();
        }

        public IMInspect CreateIMInspect()
        {
            return new IMInspectClass();
        }

        public IMView CreateIMView()
        {
            return new IMViewClass();
        }
    }
}
