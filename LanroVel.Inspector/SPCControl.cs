using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The SPCControl class.
    public class SPCControl : Resource
    {
        /// <summary>
        /// Gets or sets the SPCControl.Meas property.
        /// </summary>
        [JsonProperty(PropertyName = "Meas")]
        public double? Meas { get; set; }

        /// <summary>
        /// Gets or sets the SPCControl.Nom property.
        /// </summary>
        [JsonProperty(PropertyName = "Nom")]
        public double? Nom { get; set; }

    } // End of the SPCControl class.

} // End of the 'PolyWorks.Inspector' namespace.
