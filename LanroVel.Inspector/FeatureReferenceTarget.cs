using Newtonsoft.Json;
namespace LanroVel.Inspector
{
	using System;



	using Newtonsoft.Json;

	/// <summary>
	/// Reference target on a feature, holding the nominal point and how it is aligned and bound.
	/// Align Dir, Bound Object and Pt Type are free strings, and Nom Pt stays null when the service
	/// omits it.
	/// </summary>
	public class FeatureReferenceTarget:ReferenceTarget
	{
		/// <summary>
		/// Property Align Dir
		/// </summary>
	
    	[JsonProperty(PropertyName="Align Dir")] 
		public string AlignDir { get; set; } 


		/// <summary>
		/// Property Bound Object
		/// </summary>
	
    	[JsonProperty(PropertyName="Bound Object")] 
		public string BoundObject { get; set; } 


		/// <summary>
		/// Property Nom Pt
		/// </summary>
	
    	[JsonProperty(PropertyName="Nom Pt")] 
		public XYZ NomPt { get; set; } 


		/// <summary>
		/// Property Pt Type
		/// </summary>
	
    	[JsonProperty(PropertyName="Pt Type")] 
		public string PtType { get; set; } 

	}
}
