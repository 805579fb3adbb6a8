using System.Collections.Generic;
using Newtonsoft.Json;              // For object serialization

namespace LanroVel.Inspector
{
    /// <summary>
    /// The project model.
    /// </summary>
    public class Project : Resource
    {
        /// <summary>
        /// The project name.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            // Key is "Name" exactly, matched against the software's label.
            get;
            set;
        }

        /// <summary>
        /// The user properties.
        /// </summary>
        [JsonProperty(PropertyName = "User Properties")]
        public List<CustomProperty> UserProperties
        {
            // Null when the JSON has no "User Properties" key; the constructor does not initialise
            // it.
            get;
            set;
        }

        /// <summary>
        /// Creation of the project.
        /// </summary>
        public Project()
            : base()
        {
            // The list of pieces attribute.
            this.listPieces = new List<PieceBase>();
        }

        /// <summary>
        /// The list of pieces.
        /// </summary>
        public List<PieceBase> listPieces
        {
            // No JsonProperty, so Json.NET maps it under its own name "listPieces"; the
            // constructor sets an empty list, but a JSON null replaces it.
            get;
            set;
        }
    }
}
