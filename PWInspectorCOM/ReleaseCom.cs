using System.Runtime.InteropServices;

namespace PWInspectorCOM
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class ReleaseCom : IReleaseCom
    {
        /// <summary>
        /// Decrements the runtime callable wrapper's COM reference count; anything else is left alone.
        /// </summary>
        public void Release(object o)
        {
            if (Marshal.IsComObject(o)) Marshal.ReleaseComObject(o);
        }
    }
}
