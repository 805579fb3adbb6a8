namespace PWInspectorCOM.Factory
{
    public class SDKCapabilities : ISDKCapabilities
    {
        /// <summary>
        /// The metrology suite licence check. This build holds no suite licence: the answer is
        /// always no, and nothing changes it.
        /// </summary>
        public bool IsMetrologySuiteAvailable()
        {
            return false;
        }
    }
}
