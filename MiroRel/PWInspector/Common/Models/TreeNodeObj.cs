using System.Collections.Generic;

namespace PWInspector.Common.Models
{
    /// <summary>
    /// A node of the task pane's tree: the object it shows, its children, and the generator that
    /// made it and whose next generators fill its children.
    /// </summary>
    public class TreeNodeObj
    {
        public enum TreeNodeType
        {
            DataSource,
            Workspace,
            Project,
            Piece,
            PieceTemplateFolder,
            PieceTemplate,
            ControlViewFolder,
            AllControls,
            ControlView,
            FeatureType,
            Feature,
            ReportSnapshotFolder,
            Report,
            ReportItemSnapshot,
            ReportItemTable,
            Inspector,
            Loading,
            Error,
            RestError
        }

        public TreeNodeObj()
        {
        }

        /// <summary>
        /// A REST error node showing the name given.
        /// </summary>
        public TreeNodeObj(string name)
        {
            Name = name;
            Type = TreeNodeType.RestError;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public TreeNodeType Type { get; set; }
        public object Value { get; set; }
        public List<TreeNodeObj> Children { get; set; } = new List<TreeNodeObj>();
        public TreeNodeGenerator Generator { get; set; }
    }
}
