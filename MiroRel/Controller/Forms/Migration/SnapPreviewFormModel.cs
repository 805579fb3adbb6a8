/*
 * View state for the snap preview form: title and close labels plus the image, which
 * MigrationController sets from the clipboard before rendering.
 */
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Controller.Forms.Migration
{
    [ExcludeFromCodeCoverage]
    public class SnapPreviewFormModel
    {
        public SnapPreviewFormLangModel Strings { get; set; }
        /// <summary>
        /// Stays null until an image is found on the clipboard.
        /// </summary>
        public System.Drawing.Image Preview { get; set; }

        public SnapPreviewFormModel()
        {
            Strings = new SnapPreviewFormLangModel();
        }
    }

    [ExcludeFromCodeCoverage]
    public class SnapPreviewFormLangModel
    {
        public string Title { get; set; }
        public string Close { get; set; }
    }
}
