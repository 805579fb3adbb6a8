/*
 * Workspace entry with a full path, an id and its PWProject list.
 */
using System.Collections.Generic;

namespace LanroVel.Inspector
{
    public class PWWorkspace
    {
        public string Fullpath { get; set; }
        public string Id { get; set; }
        public List<PWProject> Project { get; set; }

        /// <summary>
        /// Strips directory and extension from Fullpath: "a/b/Main.ext" gives "Main", and a null
        /// Fullpath gives null.
        /// </summary>
        public string GetWorkspaceName()
        {
            return System.IO.Path.GetFileNameWithoutExtension(Fullpath);
        }

        /// <summary>
        /// The list starts empty rather than null.
        /// </summary>
        public PWWorkspace()
        {
            this.Project = new List<PWProject>();
        }
    }
}
