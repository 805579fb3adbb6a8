using System;
using PWInspectorCOM.Factory;

namespace PWInspectorCOM
{
    /// <summary>
    /// The SDK's activation context (not a licence).
    /// </summary>
    public static class ActivationContext
    {
        /// <summary>
        /// Whether the SDK's COM classes can be created in this process through IMFactory.
        /// </summary>
        public static bool IsActivationAvailable()
        {
            try
            {
                return new IMFactory().CreateWorkspaceManager() != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
