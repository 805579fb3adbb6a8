using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The Report class.
    public class Report : Resource
    {
        /// <summary>
        /// Gets or sets the Report.Name property.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Report.Features property.
        /// </summary>
        public List<Feature> listFeatures { get; set; }

        /// <summary>
        /// Gets or sets the Report.Snapshots property.
        /// </summary>
        public List<Snapshot> listSnapshots { get; set; }

        /// <summary>
        ///  Creates a new instance of the Report class.
        /// </summary>
        public Report()
        {
            // Both lists start empty, so callers can add features and snapshots without null
            // checks. Neither property has a JsonProperty attribute, so their JSON names are the
            // property names as written, lower-case prefix included.
            listSnapshots = new List<Snapshot>();
            listFeatures = new List<Feature>();
        }

    } // End of the Report class.

} // End of the 'PolyWorks.Inspector' namespace.
