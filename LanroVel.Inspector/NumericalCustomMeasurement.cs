/*
 * Declares a CustomMeasurement subtype that adds no members.
 */
namespace LanroVel.Inspector
{
    using Newtonsoft.Json;

    public class NumericalCustomMeasurement:CustomMeasurement
    {


    }
}
