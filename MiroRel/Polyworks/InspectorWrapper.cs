using PWInspectorCOM;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// What a data source asks of the application over COM rather than REST: changing the active
    /// piece, saving a project, the DataLoop state. Each call works through a new COM object.
    /// </summary>
    public class InspectorWrapper
    {
        private IInspectorFactory Factory { get; set; }

        public InspectorWrapper()
        {
            Factory = new InspectorComFactory();
        }

        public bool ChangePiece(string workspace, string project, string piece, bool isPieceTemplate)
        {
            using (IInspectorCOM com = Factory.Create())
            {
                return com.SetActivePiece(workspace, project, piece, isPieceTemplate);
            }
        }

        public void SaveProject(string workspacePath, string projectName)
        {
            using (IInspectorCOM com = Factory.Create())
            {
                com.Save(workspacePath, projectName);
            }
        }

        public bool IsDataLoopConnected(string workspaceFullPath, string projectName)
        {
            using (IInspectorCOM com = Factory.Create())
            {
                return com.IsDataLoopConnected(workspaceFullPath, projectName);
            }
        }
    }
}
