using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The ReportItemTable class.
    public class ReportItemTable : ReportItem
    {
        /// <summary>
        /// Gets or sets the ReportItemTable.Content property.
        /// </summary>
        [JsonProperty(PropertyName = "Content")]
        public List<List<string>> Content { get; set; }

        /// <summary>
        /// Gets or sets the ReportItemTable.Name property.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

    } // End of the ReportItemTable class.

} // End of the 'PolyWorks.Inspector' namespace.
