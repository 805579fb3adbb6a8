/*
 * Adds only a Name, read from the "Name" key, to SummaryBasePiece.
 */
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class SummaryTemplate : SummaryBasePiece
    {
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
    }
}
