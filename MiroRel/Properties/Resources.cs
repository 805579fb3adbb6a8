/*
 * Supplies the add-in's ribbon markup and its icons as static properties with no shared state. The
 * ribbon XML is read from the assembly's embedded resource stream on each access, and every image
 * property constructs a new blank bitmap whose width and height are fixed in its own line, so
 * repeated reads never share an object.
 */
using System.Drawing;
using System.IO;

namespace MiroRel.Properties
{
    /// <summary>
    /// The add-in's resources: the ribbon's custom UI XML, and its images, each a blank bitmap of
    /// the size its name gives.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The custom UI XML of the ribbon tab, read from the embedded Ribbon.xml.
        /// </summary>
        public static string PolyworksRibbon
        {
            // Nothing is cached: each read opens the resource stream again and returns a new
            // string, so every caller pays the read.
            get
            {
                // The manifest name must match the embedded file's full resource name exactly; if
                // no such resource exists GetManifestResourceStream returns null and the
                // StreamReader constructor throws ArgumentNullException.
                using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("MiroRel.Properties.Ribbon.xml"))
                using (var reader = new StreamReader(stream))
                {
                    // Both using blocks dispose reader and stream once the whole text is read, and
                    // also when reading throws.
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Each get runs new Bitmap, so every access allocates a separate GDI+ image that the
        /// caller owns and may dispose without affecting later reads. This set runs 16, 20, 24, 32,
        /// 40, 48 and 64 pixels square.
        /// </summary>
        public static Bitmap addcells_16x16 => new Bitmap(16, 16);
        public static Bitmap addcells_20x20 => new Bitmap(20, 20);
        public static Bitmap addcells_24x24 => new Bitmap(24, 24);
        public static Bitmap addcells_32x32 => new Bitmap(32, 32);
        public static Bitmap addcells_40x40 => new Bitmap(40, 40);
        public static Bitmap addcells_48x48 => new Bitmap(48, 48);
        public static Bitmap addcells_64x64 => new Bitmap(64, 64);
        /// <summary>
        /// This set stops at 32 pixels, four sizes instead of seven.
        /// </summary>
        public static Bitmap AddCellsAcrossSheets_16 => new Bitmap(16, 16);
        public static Bitmap AddCellsAcrossSheets_20 => new Bitmap(20, 20);
        public static Bitmap AddCellsAcrossSheets_24 => new Bitmap(24, 24);
        public static Bitmap AddCellsAcrossSheets_32 => new Bitmap(32, 32);
        public static Bitmap addsheet_16x16 => new Bitmap(16, 16);
        public static Bitmap addsheet_20x20 => new Bitmap(20, 20);
        public static Bitmap addsheet_24x24 => new Bitmap(24, 24);
        public static Bitmap addsheet_32x32 => new Bitmap(32, 32);
        public static Bitmap addsheet_40x40 => new Bitmap(40, 40);
        public static Bitmap addsheet_48x48 => new Bitmap(48, 48);
        public static Bitmap addsheet_64x64 => new Bitmap(64, 64);
        /// <summary>
        /// The width alone ends each name, after a number in the middle, yet each image is square,
        /// e.g. addworkbook_3_40 is 40 by 40.
        /// </summary>
        public static Bitmap addworkbook_3_16 => new Bitmap(16, 16);
        public static Bitmap addworkbook_3_20 => new Bitmap(20, 20);
        public static Bitmap addworkbook_3_24 => new Bitmap(24, 24);
        public static Bitmap addworkbook_3_32 => new Bitmap(32, 32);
        public static Bitmap addworkbook_3_40 => new Bitmap(40, 40);
        public static Bitmap addworkbook_3_48 => new Bitmap(48, 48);
        public static Bitmap addworkbook_3_64 => new Bitmap(64, 64);
        /// <summary>
        /// Only a 64-pixel size exists for this name, as for Error64 and MeasuredStatus64 below.
        /// </summary>
        public static Bitmap cellselector_7_64x64 => new Bitmap(64, 64);
        public static Bitmap Error64 => new Bitmap(64, 64);
        /// <summary>
        /// Help32x32 has no underscore, so its name does not follow the Help_NNxNN form of the
        /// other Help sizes.
        /// </summary>
        public static Bitmap Help32x32 => new Bitmap(32, 32);
        public static Bitmap Help_16x16 => new Bitmap(16, 16);
        public static Bitmap Help_20x20 => new Bitmap(20, 20);
        public static Bitmap Help_24x24 => new Bitmap(24, 24);
        public static Bitmap Help_40x40 => new Bitmap(40, 40);
        public static Bitmap Help_48x48 => new Bitmap(48, 48);
        public static Bitmap Help_64x64 => new Bitmap(64, 64);
        public static Bitmap MeasuredStatus64 => new Bitmap(64, 64);
        public static Bitmap NewPiece_16x16 => new Bitmap(16, 16);
        public static Bitmap NewPiece_20x20 => new Bitmap(20, 20);
        public static Bitmap NewPiece_24x24 => new Bitmap(24, 24);
        public static Bitmap NewPiece_32x32 => new Bitmap(32, 32);
        public static Bitmap NewPiece_40x40 => new Bitmap(40, 40);
        public static Bitmap NewPiece_48x48 => new Bitmap(48, 48);
        public static Bitmap NewPiece_64x64 => new Bitmap(64, 64);
        /// <summary>
        /// The only non-square image: 320 by 240 pixels, larger than any icon here.
        /// </summary>
        public static Bitmap NoImageAvailable => new Bitmap(320, 240);
        /// <summary>
        /// Options and undo give the size as a trailing number alone, such as Options16 for 16 by
        /// 16.
        /// </summary>
        public static Bitmap Options16 => new Bitmap(16, 16);
        public static Bitmap Options20 => new Bitmap(20, 20);
        public static Bitmap Options24 => new Bitmap(24, 24);
        public static Bitmap Options32 => new Bitmap(32, 32);
        public static Bitmap Options40 => new Bitmap(40, 40);
        public static Bitmap Options48 => new Bitmap(48, 48);
        public static Bitmap Options64 => new Bitmap(64, 64);
        public static Bitmap ReplacePiece_16x16 => new Bitmap(16, 16);
        public static Bitmap ReplacePiece_20x20 => new Bitmap(20, 20);
        public static Bitmap ReplacePiece_24x24 => new Bitmap(24, 24);
        public static Bitmap ReplacePiece_32x32 => new Bitmap(32, 32);
        public static Bitmap ReplacePiece_40x40 => new Bitmap(40, 40);
        public static Bitmap ReplacePiece_48x48 => new Bitmap(48, 48);
        public static Bitmap ReplacePiece_64x64 => new Bitmap(64, 64);
        /// <summary>
        /// report_snapshot follows the addcells pattern: seven square sizes from 16 to 64.
        /// </summary>
        public static Bitmap report_snapshot_16x16 => new Bitmap(16, 16);
        public static Bitmap report_snapshot_20x20 => new Bitmap(20, 20);
        public static Bitmap report_snapshot_24x24 => new Bitmap(24, 24);
        public static Bitmap report_snapshot_32x32 => new Bitmap(32, 32);
        public static Bitmap report_snapshot_40x40 => new Bitmap(40, 40);
        public static Bitmap report_snapshot_48x48 => new Bitmap(48, 48);
        public static Bitmap report_snapshot_64x64 => new Bitmap(64, 64);
        /// <summary>
        /// search has no size in its name; it is 16 by 16 and has no larger variant.
        /// </summary>
        public static Bitmap search => new Bitmap(16, 16);
        public static Bitmap showreportitems_1_16x16 => new Bitmap(16, 16);
        public static Bitmap showreportitems_1_20x20 => new Bitmap(20, 20);
        public static Bitmap showreportitems_1_24x24 => new Bitmap(24, 24);
        public static Bitmap showreportitems_1_32x32 => new Bitmap(32, 32);
        public static Bitmap showreportitems_1_40x40 => new Bitmap(40, 40);
        public static Bitmap showreportitems_1_48x48 => new Bitmap(48, 48);
        public static Bitmap showreportitems_1_64x64 => new Bitmap(64, 64);
        public static Bitmap undo16 => new Bitmap(16, 16);
        public static Bitmap undo20 => new Bitmap(20, 20);
        public static Bitmap undo24 => new Bitmap(24, 24);
        public static Bitmap undo32 => new Bitmap(32, 32);
        public static Bitmap undo40 => new Bitmap(40, 40);
        public static Bitmap undo48 => new Bitmap(48, 48);
        public static Bitmap undo64 => new Bitmap(64, 64);
        /// <summary>
        /// Last set, again seven square sizes; adding an image means adding a property of this form
        /// with its size in new Bitmap.
        /// </summary>
        public static Bitmap update_4_16x16 => new Bitmap(16, 16);
        public static Bitmap update_4_20x20 => new Bitmap(20, 20);
        public static Bitmap update_4_24x24 => new Bitmap(24, 24);
        public static Bitmap update_4_32x32 => new Bitmap(32, 32);
        public static Bitmap update_4_40x40 => new Bitmap(40, 40);
        public static Bitmap update_4_48x48 => new Bitmap(48, 48);
        public static Bitmap update_4_64x64 => new Bitmap(64, 64);
    }
}
