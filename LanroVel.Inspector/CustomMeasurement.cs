/*
 * Adds a measurement script string and a type string to MeasurementObject, both taken straight
 * from JSON.
 */
using Newtonsoft.Json;
using System;

namespace LanroVel.Inspector
{
    public class CustomMeasurement : MeasurementObject
    {
        [JsonProperty(PropertyName = "Object Meas Script")]
        public string ObjectMeasScript { get; set; }

        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }
    }
}
