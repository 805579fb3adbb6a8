namespace LanroVel.Inspector
{
	using Newtonsoft.Json;

	/// <summary>
	/// Direction vector with components I, J and K. Nothing here normalizes it, and any component
	/// may be null.
	/// </summary>
	public class IJK
	{
		/// <summary>
		/// Property I
		/// </summary>
	
    	[JsonProperty(PropertyName="I")] 
		public double?  I { get; set; } 


		/// <summary>
		/// Property J
		/// </summary>
	
    	[JsonProperty(PropertyName="J")] 
		public double?  J { get; set; } 


		/// <summary>
		/// Property K
		/// </summary>
	
    	[JsonProperty(PropertyName="K")] 
		public double?  K { get; set; } 

	}
}
