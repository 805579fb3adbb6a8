/*
 * Declares a warning contract with a single Show method.
 */
namespace MiroRel.Controller.Ribbon
{
    public interface IFormWarning
    {
        void Show();
    }
}
