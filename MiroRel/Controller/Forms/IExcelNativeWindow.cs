/*
 * Holds an untyped native window object that form Show methods take as their parent.
 */
namespace MiroRel.Controller.Forms
{
    public interface IExcelNativeWindow
    {
       object NativeWindow { get; }
    }
}
