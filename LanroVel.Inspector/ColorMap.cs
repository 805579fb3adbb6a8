/*
 * Maps a color map's active flag, name and list of media links from JSON onto Resource; because
 * Active is nullable, it reads as null rather than false when its key is missing.
 */
using System.Collections.Generic;

namespace LanroVel.Inspector
{
    public class ColorMap : Resource
    {
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Active")]
        public bool? Active { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Medias")]
        public List<LanroVel.Inspector.HATEOASLink> Medias { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Name")]
        public string Name { get; set; }
    }
}
