/*
 * Workspace resource with a name, a full path and its Project list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace LanroVel.Inspector
{
    public class Workspace : Resource
    { 

        /// <summary>
        /// Name is the only member with an explicit JSON key; the others use their C# names.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
        public Workspace()
        {
            // Projects starts as an empty list, not null.
            Projects = new List<Project>();
        }
        public List<Project> Projects { get; set; }
        public string FullPath { get; set; }
    }
}
