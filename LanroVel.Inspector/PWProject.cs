/*
 * Holds a project's name, id and source version as strings. There are no JsonProperty attributes,
 * so the JSON keys follow the C# property names.
 */
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class PWProject
    {
        public string Name { get; set; }
        public string Id { get; set; }

        public string SourceVersion { get; set; }

        /// <summary>
        /// Leaves all three strings null. Newtonsoft.Json uses a parameterless constructor when one
        /// is present.
        /// </summary>
        public PWProject() { }

        public PWProject(string projectName, string projectId, string sourceversion)
        {
            Name = projectName;
            Id = projectId;
            SourceVersion = sourceversion;
        }
    }
}
