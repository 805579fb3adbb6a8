/*
 * Serves as the payload of the update form's quit event, so a handler can cancel the quit.
 */
namespace MiroRel.Controller.Forms.Update
{
    public interface IQuitFormEvent
    {
        void CancelQuit();
    }
}
