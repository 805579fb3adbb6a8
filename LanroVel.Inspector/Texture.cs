/*
 * Names a texture by its "Reference Name" and lists its media as HATEOASLink entries. Medias stays
 * null when the key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class Texture
    {
        [JsonProperty(PropertyName = "Medias")]
        public List<HATEOASLink> Medias { get; set; }

        [JsonProperty(PropertyName = "Reference Name")]
        public string ReferenceName { get; set; }
        
    }
}
