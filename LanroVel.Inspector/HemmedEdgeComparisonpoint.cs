namespace LanroVel.Inspector
{
	using System;



	using Newtonsoft.Json;

	/// <summary>
	/// Comparison point on a hemmed edge. The "%" keys carry percentages as sent and are not scaled
	/// here. Max Dev, Max Dev + and Max Dev - are three separate keys, whose names contain sign
	/// characters and so must match exactly. Edge IJK is the edge direction. Rad and Offset stay
	/// null when absent.
	/// </summary>
	public class HemmedEdgeComparisonpoint:ComparisonPoint
	{
		/// <summary>
		/// Property % Out of Safe Zone
		/// </summary>
	
    	[JsonProperty(PropertyName="% Out of Safe Zone")] 
		public double?  PercentOutOfSafeZone { get; set; } 


		/// <summary>
		/// Property % Out of Tol
		/// </summary>
	
    	[JsonProperty(PropertyName="% Out of Tol")] 
		public double?  PercentOutOfTol { get; set; } 


		/// <summary>
		/// Property Data
		/// </summary>
	
    	[JsonProperty(PropertyName="Data")] 
		public string Data { get; set; } 


		/// <summary>
		/// Property Edge IJK
		/// </summary>
	
    	[JsonProperty(PropertyName="Edge IJK")] 
		public IJK EdgeIJK { get; set; } 


		/// <summary>
		/// Property Max Dev
		/// </summary>
	
    	[JsonProperty(PropertyName="Max Dev")] 
		public double?  MaxDev { get; set; } 


		/// <summary>
		/// Property Max Dev +
		/// </summary>
	
		[JsonProperty(PropertyName="Max Dev +")]
		public double? MaxDevPlus { get; set; } 


		/// <summary>
		/// Property Max Dev -
		/// </summary>
	
		[JsonProperty(PropertyName="Max Dev -")]
		public double? MaxDevMinus { get; set; } 


		/// <summary>
		/// Property Meas Method
		/// </summary>
	
    	[JsonProperty(PropertyName="Meas Method")] 
		public string MeasMethod { get; set; } 


		/// <summary>
		/// Property Min Dev
		/// </summary>
	
    	[JsonProperty(PropertyName="Min Dev")] 
		public double?  MinDev { get; set; } 


		/// <summary>
		/// Property No. Pts
		/// </summary>
	
    	[JsonProperty(PropertyName="No. Pts")] 
		public long?  NoPts { get; set; } 


		/// <summary>
		/// Property Nom Surf Type
		/// </summary>
	
    	[JsonProperty(PropertyName="Nom Surf Type")] 
		public string NomSurfType { get; set; } 


		/// <summary>
		/// Property Offset
		/// </summary>
	
    	[JsonProperty(PropertyName="Offset")] 
		public double?  Offset { get; set; } 


		/// <summary>
		/// Property Rad
		/// </summary>
	
    	[JsonProperty(PropertyName="Rad")] 
		public double?  Rad { get; set; } 


		/// <summary>
		/// Property Rel to Cmp Pt
		/// </summary>
	
    	[JsonProperty(PropertyName="Rel to Cmp Pt")] 
		public string RelToCmpPt { get; set; } 

	}
}
