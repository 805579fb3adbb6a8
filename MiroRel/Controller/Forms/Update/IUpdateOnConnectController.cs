/*
 * Declares a controller whose single method opens a window and returns a DialogResponse.
 */
namespace MiroRel.Controller.Forms.Update
{
    public interface IUpdateOnConnectController
    {
        DialogResponse OpenWindow();
    }
}
