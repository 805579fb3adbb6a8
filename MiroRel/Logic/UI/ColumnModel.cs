namespace MiroRel.Logic.UI
{
    /// <summary>
    /// A property shown in a panel: the id it is read under and the name it is shown with.
    /// </summary>
    public class ColumnModel
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
