/*
 * Version string plus the workspaces it lists.
 */
using System;
using System.Collections.Generic;

namespace LanroVel.Inspector
{
    public class PWProjectData
    {
        public string Version { get; set; }
        public List<PWWorkspace> Workspaces { get; set; }

        /// <summary>
        /// Starts Workspaces as an empty list, so Add works right after construction.
        /// </summary>
        public PWProjectData()
        {
            Workspaces = new List<PWWorkspace>();
        }
    }
}
