namespace MiroRel.Logic.Core
{
    /// <summary>
    /// Whether the projects that an update's scope refers to were found among the running instances.
    /// </summary>
    public class ProjectsToUpdate
    {
        /// <summary>
        /// The scope holds no report object at all.
        /// </summary>
        public bool EmptySelection { get; set; }

        /// <summary>
        /// None of the projects the scope refers to is open.
        /// </summary>
        public bool NoProjectFound { get; set; }

        /// <summary>
        /// Some project the scope refers to is not open.
        /// </summary>
        public bool AtLeastOneProjectNotFound { get; set; }

        public ProjectsToUpdate()
        {
            this.EmptySelection = false;
            this.NoProjectFound = false;
            this.AtLeastOneProjectNotFound = false;
        }
    }
}
