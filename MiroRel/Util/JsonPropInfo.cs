/*
 * Holds one flattened property: its joined JSON name, dotted property path and value.
 */
namespace MiroRel.Util
{
    public class JsonPropInfo
    {
        public string JsonName { get; set; }
        public string PropName { get; set; }
        public object Value { get; set; }
    }
}
