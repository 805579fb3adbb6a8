using PWInspectorCOM;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// Responsible for creating IInspectorCOM instances.
    /// </summary>
    public interface IInspectorFactory
    {
        /// <summary>
        /// Creates an instance of IInspectorCOM
        /// </summary>
        /// <returns></returns>
        IInspectorCOM Create();
    }
}
