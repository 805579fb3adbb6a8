/*
 * Base model for measured objects: adds a JSON-mapped custom property list and name to Resource,
 * plus two dimension lists that carry no JsonProperty attribute and so map under their own
 * property names.
 */
using Newtonsoft.Json;


namespace LanroVel.Inspector
{
    using System.Collections.Generic;


    public class MeasurementObject:Resource
    {
        /// <summary>
        /// Property Custom Properties
        /// </summary>


        [JsonProperty(PropertyName = "Custom Properties")]
        public List<CustomProperty> CustomProperties { get; set; }


        /// <summary>
        /// Property Name
        /// </summary>


        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        public List<Dimension> listDimensions
        {
            get;
            set;
        }

        public List<string> Dimensions
        {
            get;
            set;
        }

        /// <summary>
        /// Both dimension lists start empty so callers can add to them without null checks, while
        /// Custom Properties stays null until assigned.
        /// </summary>
        public MeasurementObject()
        {
            listDimensions= new List<Dimension>();
            Dimensions= new List<string>();
        }
    }
}
