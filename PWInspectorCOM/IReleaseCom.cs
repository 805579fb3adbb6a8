/*
 * Declares one operation that releases an object handed to it.
 */
namespace PWInspectorCOM
{
    public interface IReleaseCom
    {
        void Release(object o);
    }
}
