using LanroVel.Inspector;
using System.Collections.Generic;

namespace MiroRel.Logic.UI.TaskPane
{
    /// <summary>
    /// The measurement objects of one schema type, gathered for one "objects" group of the tree.
    /// </summary>
    public class FeaturesPerSchemaTypeHierarchy
    {
        public string Type { get; set; }

        public List<MeasurementObject> ListObjects { get; set; }

        /// <summary>
        /// Starts the group with the first object found of that type.
        /// </summary>
        public FeaturesPerSchemaTypeHierarchy(string type, MeasurementObject first)
        {
            Type = type;
            ListObjects = new List<MeasurementObject> { first };
        }
    }
}
