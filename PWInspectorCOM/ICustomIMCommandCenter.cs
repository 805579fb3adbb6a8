namespace PWInspectorCOM
{
    /// <summary>
    /// A command center of a running inspector module's current project.
    /// </summary>
    public interface ICustomIMCommandCenter
    {
        int ScriptExecuteFromBuffer(string command, string parameter);
        bool GetInspectorInstance(out Inspector localInspector);
        bool InitInspector();
        bool StartNewInstance();
        bool BuildFromInspectorProj();
    }
}
