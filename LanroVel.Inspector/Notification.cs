using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    /// <summary>
    /// Service notification; Id identifies the event kind and is compared against the constants in
    /// Types.
    /// </summary>
    public class Notification
    {
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Known notification Ids. The fields are static but not readonly, so assigning one changes
        /// what every check below matches.
        /// </summary>
        public class Types
        {
            /// <summary>
            /// The project has been saved
            /// </summary>
            public static string ProjectSaved = "d73d5f09-279d-4472-907e-b3e4e4f2eefc";

            /// <summary>
            /// The project's status has been modified
            /// </summary>
            public static string ProjectModified = "118b7756-0612-4119-a28d-2cb7815cb609";

            /// <summary>
            /// The piece has been changed
            /// </summary>
            public static string ProjectPieceChanged = "8eede064-f977-4215-b518-2c4a910d2a5b";
        }

        public bool IsProjectSaved()
        {
            // Ordinal, case-sensitive comparison; the same Id in a different letter case does not
            // match, and a null Id gives false.
            return Id == Types.ProjectSaved;
        }

        public bool IsProjectModified()
        {
            return Id == Types.ProjectModified;
        }

        /// <summary>
        /// Matches only the piece-changed Id, not the project-modified one.
        /// </summary>
        public bool IsProjectPieceChanged()
        {
            return Id == Types.ProjectPieceChanged;
        }
    }

}
