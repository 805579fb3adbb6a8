using System.Collections.Generic;
using LanroVel.Inspector;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// The process-wide cache of InspectorClient: the workspaces read so far, each holding the
    /// projects, pieces and objects found under it.
    /// </summary>
    public class InspectorCache
    {
        public static InspectorCache Instance { get; } = new InspectorCache();

        public List<Workspace> Workspaces { get; set; }

        public void Clear()
        {
            Workspaces = null;
        }
    }
}
