namespace LanroVel.Inspector
{
	using Newtonsoft.Json;

	/// <summary>
	/// Hypermedia link from the service: Rel names the relation and Href is its target.
	/// </summary>
	public class HATEOASLink
	{
		/// <summary>
		/// Property Href
		/// </summary>
	
    	[JsonProperty(PropertyName="Href")] 
		public string Href { get; set; } 


		/// <summary>
		/// Property Rel
		/// </summary>
	
		[JsonProperty(PropertyName="Rel")] 
		public string Rel { get; set; } 

	}
}
