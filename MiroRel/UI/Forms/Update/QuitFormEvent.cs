namespace MiroRel.UI.Forms.Update
{
    using MiroRel.Controller.Forms.Update;

    /// <summary>
    /// Sent with the update form's quit event; a handler that calls CancelQuit keeps the form open.
    /// </summary>
    public class QuitFormEvent : IQuitFormEvent
    {
        public bool QuitCanceled { get; private set; }

        public void CancelQuit()
        {
            this.QuitCanceled = true;
        }
    }
}
