using MiroRel.Logic.UI.Forms;
using System.Collections.Generic;

namespace MiroRel.Controller.Forms
{
    /// <summary>
    /// The source sheets the user can choose from, the sheet active when the dialog opened and the
    /// index of the chosen one in Items.
    /// </summary>
    public class ChoicesData
    {
        public List<PiecesPerSheet> Items { get; set; }

        public string ActiveSheet { get; set; }

        public int SelectedIndex { get; set; }

        public ChoicesData()
        {
            Items = new List<PiecesPerSheet>();
        }
    }
}
