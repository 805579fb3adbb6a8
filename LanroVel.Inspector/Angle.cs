/*
 * Adds only two string keys, "Feature" and "Ref Feature", to the members Feature already maps.
 */
namespace LanroVel.Inspector
{
    public class Angle : Feature
    {
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Feature")]
        public string Feature { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "Ref Feature")]
        public string RefFeature { get; set; }
    }
}
