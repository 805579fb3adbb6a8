using IMWorkspaceManagerLib;

namespace PWInspectorCOM
{
    /// <summary>
    /// Serializable attribute covers the class, but Instance is dynamic and may hold a COM object.
    /// </summary>
    [System.Serializable]
    public class ReturnInstance
    {
        public string WorkspaceName { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// Instance of the command center. Can be used to manage Inspector module. NOT TO BE USED to change workspaces/projects etc
        /// </summary>
        public dynamic Instance { get; set; }
        /// <summary>
        /// Webservice Port. If it is 0, the port was not changed
        /// </summary>
        public int Port { set; get; }

        public string SourceName { get; set; }

        public string SourceVersion { get; set; }

        /// <summary>
        /// Port defaults to 0, meaning it was left unchanged; SourceName is always set to the same
        /// fixed label.
        /// </summary>
        public ReturnInstance( string w, string p , dynamic i, int port = 0)
        {
            WorkspaceName = w;
            ProjectName = p;
            Instance = i;
            Port = port;
            SourceName = "Polyworks|Inspector";
        }
    }
}
