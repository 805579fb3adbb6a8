namespace MiroRel.Logic.UI.TaskPane
{
    /// <summary>
    /// Names of the dimensions table's own columns, which the panels keep hidden: the row object
    /// itself and the row's position in the table.
    /// </summary>
    public static class ColNameDimension
    {
        public const string InnerObject = "InnerObject";

        public const string Index = "Index";
    }
}
