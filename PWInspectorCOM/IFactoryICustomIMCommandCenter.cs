namespace PWInspectorCOM
{
    public interface IFactoryICustomIMCommandCenter
    {
        ICustomIMCommandCenter Create();
        /// <summary>
        /// Creates a command center for the running inspector module, which opens the given
        /// workspace, project and piece when it runs a script.
        /// </summary>
        ICustomIMCommandCenter Create(string workspace, string project, string piece);
    }
}
