namespace MiroRel.Logic.Core
{
	/// <summary>
	/// Current data that is byeng processing
	/// </summary>
	public class ProgressUpdate
	{
		/// <summary>
		/// Position of the current item, which counts toward TotalProgress.
		/// </summary>
		public int IndexProgress { get; set; }

		public int TotalProgress { get; set; }

		public IReportObject Current { get; set; }
	}
}
