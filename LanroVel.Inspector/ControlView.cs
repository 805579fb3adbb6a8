/*
 * Binds a control view's Name and Content strings to JSON and holds a separate in-memory list of
 * Dimension objects.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;

namespace LanroVel.Inspector
{
    public class ControlView : Resource
    {
        [JsonProperty (PropertyName = "Content")]
        public string Content { get; set; }

        public List<Dimension> listDimensions;

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        public ControlView()
        {
            // Starting with an empty list lets callers add dimensions without a null check.
            listDimensions = new List<Dimension>();
        }
    }
}
