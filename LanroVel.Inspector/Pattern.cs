/*
 * Feature subtype adding only a Datum Label string under that JSON key.
 */
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class Pattern:Feature
    {
        /// <summary>
        /// Property Datum Label
        /// </summary>


        [JsonProperty(PropertyName = "Datum Label")]
        public string DatumLabel { get; set; }

    }
}
