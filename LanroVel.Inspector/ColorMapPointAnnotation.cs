/*
 * Declares no members, only a distinct type over the keys Resource maps.
 */
namespace LanroVel.Inspector
{
    public class ColorMapPointAnnotation : Resource
    {
    }
}
