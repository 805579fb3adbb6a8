/*
 * Holds two lists of property models to report, one for pieces and one for controls.
 */
using System.Collections.Generic;

namespace MiroRel.Logic.UI.Forms
{
    public class PropertiesToReport
    {
        public List<PropertyModel> PieceProperties { get; set; }

        public List<PropertyModel> ControlProperties { get; set; }
    }
}
