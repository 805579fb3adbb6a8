namespace PWInspectorCOM.Factory
{
    public static class ActivationFactory
    {
        /// <summary>
        /// The activation in which the COM calls run. This platform has no Windows activation
        /// contexts, so the calls run as they are.
        /// </summary>
        public static IActivation Create()
        {
            return new DummyActivation();
        }
    }
}
