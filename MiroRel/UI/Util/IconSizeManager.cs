/*
 * Scales a status resource or a given bitmap to a square of height plus padding; with the default
 * padding of -4, a height of 24 gives a 20×20 copy.
 */
using MiroRel.Properties;
using System.Drawing;

namespace MiroRel.UI.Util
{
    public static class IconSizeManager
    {
        public static Bitmap GetStatusIcon(bool success, int height, int padding = -4)
        {
            Bitmap bm = success ? Properties.Resources.MeasuredStatus64 : Properties.Resources.Error64;
            Size size = new Size(height + padding, height + padding);

            return new Bitmap(bm, size);
        }

        public static Bitmap Resize(Bitmap img, int height, int padding = -4)
        {
            Size size = new Size(height + padding, height + padding);

            return new Bitmap(img, size);
        }
    }
}
