/*
 * Reports whether the metrology suite is available to callers.
 */
namespace PWInspectorCOM.Factory
{
    public interface ISDKCapabilities
    {
        bool IsMetrologySuiteAvailable();
    }
}
