using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Kongfu reform settings.
	/// </summary>
	public class ConfKongfuReformTemplate
	{
		public int ID;
		/// <summary>
		/// Cost ids of the reform steps, step n at index n-1.
		/// </summary>
		public List<int> ReformCostIdList = new List<int>();
	}
}
