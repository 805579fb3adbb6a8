/*
 * Piece template carrying its own Name. The constructor runs after PieceBase's and reads this
 * property's JsonProperty attribute by reflection, storing its key as FilterForName.
 */
using Newtonsoft.Json;


namespace LanroVel.Inspector
{
    public class PieceTemplate: PieceBase
    {
        /// <summary>
        /// Property Name
        /// </summary>


        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        public PieceTemplate() : base()
        {
            var attributes = (JsonPropertyAttribute[])this.GetType().GetProperty("Name").GetCustomAttributes(typeof(JsonPropertyAttribute), true);
            if (attributes.Length > 0)
            {
                var attr = attributes[0];
                this.FilterForName = attr.PropertyName;
            }
        }
    }
}
