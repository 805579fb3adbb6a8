namespace MiroRel.Util
{
    /// <summary>
    /// Version of the spreadsheet functions this add-in exposes, kept as compile-time constants.
    /// </summary>
    public static class UdfVersion
    {
        /// <summary>
        /// Raise on a breaking change to the function API.
        /// </summary>
        public const int Major = 1; // Update this when we have a breaking change to the API.

        public const int Minor = 0; // Update this when we introduce new features, avoid breaking the API.
    }
}
