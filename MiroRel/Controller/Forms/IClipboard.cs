/*
 * Clipboard access limited to clearing it and checking for and reading an image.
 */
using System.Drawing;

namespace MiroRel.Controller.Forms
{
    public interface IClipboard
    {
        void Clear();
        bool ContainsImage();
        Image GetImage();
    }
}
