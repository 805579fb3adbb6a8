
/*
 * Declares a preview form with a settable model plus show and render methods.
 */
namespace MiroRel.Controller.Forms.Migration
{
    public interface ISnapPreviewForm
    {
        SnapPreviewFormModel Model { get; set; }

        void ShowForm();

        void Render();
    }
}
