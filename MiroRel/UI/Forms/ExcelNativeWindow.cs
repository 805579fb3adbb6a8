using MiroRel.Controller.Forms;
using System.Windows.Forms;

namespace MiroRel.UI.Forms
{
    /// <summary>
    /// Excel's main window as an owner for forms: a NativeWindow holding Excel's window handle.
    /// </summary>
    public class ExcelNativeWindow : IExcelNativeWindow
    {
        public object NativeWindow { get; }

        public ExcelNativeWindow()
        {
            var window = new System.Windows.Forms.NativeWindow();
            window.AssignHandle(ExcelDna.Integration.ExcelDnaUtil.WindowHandle);
            NativeWindow = window;
        }
    }
}
