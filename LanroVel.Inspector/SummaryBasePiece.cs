using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The SummaryBasePiece class.
    public class SummaryBasePiece : Resource
    {
    } // End of the SummaryBasePiece class.

} // End of the 'PolyWorks.Inspector' namespace.
