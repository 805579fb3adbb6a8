using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Inspector
{
    // The SPCObject class.
    public class SPCObject : Resource
    {
    } // End of the SPCObject class.

} // End of the 'PolyWorks.Inspector' namespace.
