using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The Slab class.
    public class Slab : Feature
    {
        /// <summary>
        /// Gets or sets the Slab.DatumLabel property.
        /// </summary>
        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }

    } // End of the Slab class.

} // End of the 'PolyWorks.Inspector' namespace.
