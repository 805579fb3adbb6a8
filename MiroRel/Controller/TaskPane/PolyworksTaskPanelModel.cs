namespace MiroRel.Controller.TaskPane
{
    /// <summary>
    /// Shared with the panel through Panel.Model; the controller reads connection state from it.
    /// </summary>
    public class PolyworksTaskPanelModel
    {
        /// <summary>
        /// Represent if MiroRel is connected to Inspector.
        /// </summary>
        public bool IsConnected { get; set; }
    }
}
