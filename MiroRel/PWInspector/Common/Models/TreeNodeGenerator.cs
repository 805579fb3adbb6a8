using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PWInspector.Common.Models
{
    /// <summary>
    /// Makes the children of a node from the node's id and context; the nodes it makes are
    /// expanded by its next generators.
    /// </summary>
    public class TreeNodeGenerator
    {
        public Func<string, Context, Task<List<TreeNodeObj>>> GetChildren { get; set; }

        public List<TreeNodeGenerator> NextGenerators { get; set; }
    }
}
