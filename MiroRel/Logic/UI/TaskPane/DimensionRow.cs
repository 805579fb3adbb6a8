using LanroVel.Inspector;

namespace MiroRel.Logic.UI.TaskPane
{
    /// <summary>
    /// One row of a dimensions panel: the dimension shown and, when the rows come from several
    /// measurement objects, the id of the object it belongs to. The whole row is kept in the
    /// table's ColNameDimension.InnerObject column.
    /// </summary>
    public class DimensionRow
    {
        public Dimension Dimension { get; set; }

        public string MeasObjId { get; set; }
    }
}
