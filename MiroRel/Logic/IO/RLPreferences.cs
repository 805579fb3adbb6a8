/*
 * Defines the user preferences object that is serialized to JSON and kept in the session, along
 * with its nested column filter, sort and panel size settings. The constructors set the defaults:
 * font size 9, a preview panel height of 550 and a task panel width of 350, confirm on connect,
 * the insert warning on and the find/replace prompt on. When JSON is read back, Newtonsoft.Json
 * runs these constructors first, so properties missing from the file keep these defaults.
 */
using MiroRel.Logic.UI.Controls;
using MiroRel.Logic.UI.Properties;
using MiroRel.Util;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace MiroRel.Logic.IO
{
    [ExcludeFromCodeCoverage]
    public class RLPreferences
    {
        /// <summary>
        /// Holds one entry per grid column giving its order, visibility and width; the list starts
        /// empty.
        /// </summary>
        public List<ColumnFilters> ColumnFilters { get; set; }
        public ColumnSorted ColumnSorted { get; set; }
        public AddPiecesSorted AddPiecesSorted { get; set; }
        public int FontSize { get; set; }
        public Boundaries Boundaries { get; set; }

        public UpdateOnConnectOption UpdateOnconnect { get; set; }

        public ConfirmType InsertWarning { get; set; }

        public bool PromptFindReplaceWarning { get; set; }

        public RLPreferences()
        {
            ColumnFilters = new List<ColumnFilters>();
            ColumnSorted = new ColumnSorted();
            AddPiecesSorted = new AddPiecesSorted();
            FontSize = 9;
            Boundaries = new Boundaries();
            UpdateOnconnect = UpdateOnConnectOption.Confirm;
            InsertWarning = ConfirmType.True;
            PromptFindReplaceWarning = true;
        }
    }
    [ExcludeFromCodeCoverage]
    public class ColumnFilters
    {
        public string ColumnName { get; set; }
        public int DisplayIndex { get; set; }
        public bool IsDisplayed { get; set; }
        public int Width { get; set; }
    }
    [ExcludeFromCodeCoverage]
    public class ColumnSorted
    {
        public string ColumnName { get; set; }
        public SortOrder Sorting { get; set; }

        /// <summary>
        /// By default the sort is on the CharNo header's name, with no sort order applied.
        /// </summary>
        public ColumnSorted()
        {
            DimensionsHeaders DimensionsHeaders = new DimensionsHeaders();
            ColumnName = DimensionsHeaders.CharNo.Name;
            Sorting = SortOrder.None;
        }
    }
    [ExcludeFromCodeCoverage]
    public class AddPiecesSorted
    {
        public string ColumnName { get; set; }
        public SortOrder Sorting { get; set; }

        public AddPiecesSorted()
        {
            // By default the pieces list is sorted on the DateTime column in descending order.
            PiecesModel pieces = new PiecesModel();
            ColumnName = pieces.DateTime.Id;
            Sorting = SortOrder.Descending;
        }
    }
    [ExcludeFromCodeCoverage]
    public class Boundaries
    {
        public int PreviewPanelHeight { get; set; }
        public int TaskPanelWidth { get; set; }


        /// <summary>
        /// TaskPanelWidth can later be replaced by SaveAllPreferences when it is given a non-zero
        /// width.
        /// </summary>
        public Boundaries()
        {
            PreviewPanelHeight = 550;
            TaskPanelWidth = 350;
        }
    }
}
