using System;

namespace PWInspectorCOM
{
    /// <summary>
    /// Holds only a name; marked serializable so it can be persisted or passed across boundaries.
    /// </summary>
    [Serializable]
    public class Inspector
    {
        /// <summary>
        /// Name of the Inspector Instance
        /// </summary>
        public string Name { get; set; }

    }
}
