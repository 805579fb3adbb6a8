namespace MiroRel.Logic.UI.TaskPane
{
    /// <summary>
    /// A running instance offered for connection: the path of its workspace, its project and the
    /// name shown for it.
    /// </summary>
    public class ConnectSource
    {
        public string WorkspaceFullPath { get; set; }

        public string ProjectName { get; set; }

        public string InstanceName { get; set; }
    }
}
