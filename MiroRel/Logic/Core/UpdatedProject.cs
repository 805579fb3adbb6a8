/*
 * Plain record of a project name, its workspace name and a list of piece names.
 */
using System.Collections.Generic;

namespace MiroRel.Logic.Core
{
    public class UpdatedProject
    {
        public string ProjectName { get; set; }

        public string WorkspaceName { get; set; }

        public List<string> Pieces { get; set; }
    }
}
