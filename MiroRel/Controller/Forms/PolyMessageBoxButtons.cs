/*
 * Enumerates the button sets a message box can offer, from OK alone to RetryCancel.
 */
namespace MiroRel.Controller.Forms
{
    public enum PolyMessageBoxButtons
    {
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel
    }
}
