/*
 * Declares no members of its own, so all of its data comes from ColorMap.
 */
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class ThicknessColorMap : ColorMap
    {

    }
}
