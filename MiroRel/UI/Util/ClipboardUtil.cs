/*
 * Gives IClipboard access to the Windows clipboard, whose API needs a single-threaded apartment,
 * by running each operation on a new STA thread and waiting for it. Results travel out through
 * captured local variables, and the instance methods just forward to the static ones.
 */
using MiroRel.Controller.Forms;
using System.Threading;
using System.Windows.Forms;

namespace MiroRel.UI.Util
{
    public class ClipboardUtil : IClipboard
    {
        public static void ClearClipboard()
        {
            // Create a thread that can interact with the Clipboard
            Thread thread = new Thread(delegate () {
                Clipboard.Clear();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        public static bool ContainsImg()
        {
            bool result = false;

            Thread thread = new Thread(delegate () {
                result = Clipboard.ContainsImage();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join blocks until the worker thread has written result, so the value returned below
            // is the one it set.
            thread.Join();

            return result;
        }

        public static System.Drawing.Image GetImg()
        {
            System.Drawing.Image img = null;

            Thread thread = new Thread(delegate () {
                img = Clipboard.GetImage();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();

            return img;
        }

        public void Clear()
        {
            ClipboardUtil.ClearClipboard();
        }

        public bool ContainsImage()
        {
            return ClipboardUtil.ContainsImg();
        }

        public System.Drawing.Image GetImage()
        {
            return ClipboardUtil.GetImg();
        }
    }
}
