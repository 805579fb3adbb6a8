/*
 * Adds no members, so its JSON shape is exactly that of ColorMap.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Web;

namespace LanroVel.Inspector
{
    public class DeviationColorMap : ColorMap
    {

    }    
}
