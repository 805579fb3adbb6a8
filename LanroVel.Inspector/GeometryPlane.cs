namespace LanroVel.Inspector
{
	using Newtonsoft.Json;

	/// <summary>
	/// Plane held as its four coefficients A, B, C and D. All are nullable and nothing here
	/// normalizes them.
	/// </summary>
	public class GeometryPlane
	{
		/// <summary>
		/// Property A
		/// </summary>
	
    	[JsonProperty(PropertyName="A")] 
		public double?  A { get; set; } 


		/// <summary>
		/// Property B
		/// </summary>
	
    	[JsonProperty(PropertyName="B")] 
		public double?  B { get; set; } 


		/// <summary>
		/// Property C
		/// </summary>
	
    	[JsonProperty(PropertyName="C")] 
		public double?  C { get; set; } 


		/// <summary>
		/// Property D
		/// </summary>
	
    	[JsonProperty(PropertyName="D")] 
		public double?  D { get; set; } 

	}
}
