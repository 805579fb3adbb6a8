/*
 * Pairs a nullable numeric deviation with a text flag. Dimension.Dev and
 * DeviationColorMapPoint.Dist both use this shape.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Web;

namespace LanroVel.Inspector
{
    public class Deviation
    {
        [JsonProperty(PropertyName = "Flag")]
        public string Flag { get; set; }

        [JsonProperty(PropertyName = "Value")]
        public Nullable<double> Value { get; set; }
    }
}
