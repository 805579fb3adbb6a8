using PWInspectorCOM;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MiroRel.Logic.UI.TaskPane
{
    /// <summary>
    /// Turns the running instances found over COM into the sources the connect form offers, and
    /// keeps the last list.
    /// </summary>
    public class ConnectFormLogic
    {
        private List<ConnectSource> Sources { get; set; }

        public ConnectFormLogic()
        {
            Sources = new List<ConnectSource>();
        }

        /// <summary>
        /// The COM layer gives each instance's workspace as its file path; the source is named
        /// after the workspace file and the project.
        /// </summary>
        public List<ConnectSource> SetDataSources(List<ReturnInstance> dataSources)
        {
            Sources = dataSources.Select(e => new ConnectSource
            {
                WorkspaceFullPath = e.WorkspaceName,
                ProjectName = e.ProjectName,
                InstanceName = Path.GetFileNameWithoutExtension(e.WorkspaceName) + " - " + e.ProjectName
            }).ToList();
            return Sources;
        }

        public List<ConnectSource> GetSourcelist()
        {
            return Sources;
        }
    }
}
