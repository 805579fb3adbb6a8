using System.Runtime.InteropServices;

namespace PWInspectorCOM
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class ReleaseCom : IReleaseCom
    {
        /// <summary>
        /// Decrements the runtime callable wrapper's COM reference count; o must be a COM object.
        /// </summary>
        public void Release(object o)
        {
            Marshal.ReleaseComObject(o);
        }
    }
}
