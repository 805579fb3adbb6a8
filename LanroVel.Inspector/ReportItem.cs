using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The ReportItem class.
    public class ReportItem : Resource
    {
    } // End of the ReportItem class.

} // End of the 'PolyWorks.Inspector' namespace.
