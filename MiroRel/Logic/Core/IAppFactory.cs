/*
 * Creates an ObmeVoAppImp through a single method that takes no arguments.
 */
namespace MiroRel.Logic.Core
{
    public interface IAppFactory
    {
        ObmeVoAppImp Create();
    }
}
