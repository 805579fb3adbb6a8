using Newtonsoft.Json;              // For object serialization

namespace LanroVel.Inspector
{
    /// <summary>
    /// Custom to qualify a measurement.
    /// </summary>
    public class QualitativeCustomMeasurement : CustomMeasurement
    {
        /// <summary>
        /// Adds nothing to CustomMeasurement.
        /// </summary>
        public QualitativeCustomMeasurement() : base() { }
    }
}
