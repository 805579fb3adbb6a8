using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The ReportItemSnapshot class.
    public class ReportItemSnapshot : ReportItem
    {
        /// <summary>
        /// Gets or sets the ReportItemSnapshot.Height property.
        /// </summary>
        [JsonProperty(PropertyName = "Height")]
        public long? Height { get; set; }

        /// <summary>
        /// Gets or sets the ReportItemSnapshot.Medias property.
        /// </summary>
        [JsonProperty(PropertyName = "Medias")]
        public List<HATEOASLink> Medias { get; set; }

        /// <summary>
        /// Gets or sets the ReportItemSnapshot.Name property.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ReportItemSnapshot.Width property.
        /// </summary>
        [JsonProperty(PropertyName = "Width")]
        public long? Width { get; set; }

    } // End of the ReportItemSnapshot class.

} // End of the 'PolyWorks.Inspector' namespace.
