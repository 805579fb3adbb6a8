using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The Reference class.
    public class Reference : Resource
    {
        /// <summary>
        /// Gets or sets the Reference.Medias property.
        /// </summary>
        [JsonProperty(PropertyName = "Medias")]
        public List<HATEOASLink> Medias { get; set; }

        /// <summary>
        /// Gets or sets the Reference.Name property.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

    } // End of the Reference class.

} // End of the 'PolyWorks.Inspector' namespace.
