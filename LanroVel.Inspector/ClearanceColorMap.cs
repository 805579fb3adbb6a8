/*
 * Declares no members of its own, so it maps exactly ColorMap's JSON keys.
 */
namespace LanroVel.Inspector
{
    public class ClearanceColorMap : ColorMap
    {
    }
}
