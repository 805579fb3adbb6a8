using Newtonsoft.Json;


namespace LanroVel.Inspector
{
    /// <summary>
    /// Tolerance band for a geometry control. Lo and Up are the limits, LoWarn and UpWarn the
    /// warning thresholds, and Bonus an additional allowance. All are nullable, so a limit left
    /// unset stays null rather than becoming zero. No ordering between the limits is enforced here.
    /// </summary>
    public class GeometryControlTolerance
    {
        /// <summary>
        /// Property Bonus
        /// </summary>


        [JsonProperty(PropertyName = "Bonus")]
        public double? Bonus { get; set; }


        /// <summary>
        /// Property Display
        /// </summary>


        [JsonProperty(PropertyName = "Display")]
        public string Display { get; set; }


        /// <summary>
        /// Property Lo
        /// </summary>


        [JsonProperty(PropertyName = "Lo")]
        public double? Lo { get; set; }


        /// <summary>
        /// Property LoWarn
        /// </summary>


        [JsonProperty(PropertyName = "LoWarn")]
        public double? LoWarn { get; set; }


        /// <summary>
        /// Property Up
        /// </summary>


        [JsonProperty(PropertyName = "Up")]
        public double? Up { get; set; }


        /// <summary>
        /// Property UpWarn
        /// </summary>


        [JsonProperty(PropertyName = "UpWarn")]
        public double? UpWarn { get; set; }

    }
}
