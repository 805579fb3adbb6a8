using System.Collections.Generic;
using System.Data;

namespace MiroRel.Logic.UI.TaskPane
{
    /// <summary>
    /// Responsible for encapsulating all tasks related to the dimensions data table.
    /// </summary>
    public interface IDimensionTableLogic
    {
        /// <summary>
        /// The table the panel binds to; Create fills it and Clear empties it.
        /// </summary>
        DataTable DataTable { get; set; }

        void Clear();

        void ClearSort();

        void Create(List<DimensionRow> dimensions);

        /// <summary>
        /// Maps a column, by name or by index, to its logical column id.
        /// </summary>
        string GetObjectColumnId(string name);

        string GetObjectColumnId(int indexCol);

        void ResetFilter();

        void SetFilter(string filter);

        void Sort(bool ascendent = true);

        /// <summary>
        /// An empty columnName is the default.
        /// </summary>
        void SortAsNumber(bool ascendent = true, string columnName = "");
    }
}
