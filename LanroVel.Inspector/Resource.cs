using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IMOpenAPI;

namespace LanroVel.Inspector
{
    /// <summary>
    /// The converter picks the subclass from the "schemaType" field, looked up together with the
    /// "LanroVel.Inspector" namespace. That key must match the JSON name on SchemaType below
    /// exactly, lower-case "s" included. If the two drift apart, the field is no longer found when
    /// reading.
    /// </summary>
    [ JsonConverter(typeof(DiscriminatorConverter), typeof(Resource), "schemaType", "LanroVel.Inspector") ]
    // The Resource class.
    public class Resource
    {
        /// <summary>
        /// Gets or sets the Resource.Id property.
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the Resource.Links property.
        /// </summary>
        [JsonProperty(PropertyName = "Links")]
        public List<HATEOASLink> Links { get; set; }

        /// <summary>
        /// Gets or sets the Resource.SchemaTypeHierarchy property.
        /// </summary>
        [JsonProperty(PropertyName = "SchemaTypeHierarchy")]
        public List<string> SchemaTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the Resource.SchemaType property.
        /// </summary>
        [JsonProperty(PropertyName = "schemaType")]
        public string SchemaType { get; set; }

    } // End of the Resource class.

} // End of the 'PolyWorks.Inspector' namespace.
