using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A circle of the treasure hunt map.
	/// </summary>
	public class ConfTreasureHuntMapCircleInfo
	{
		public int ID;
		/// <summary>
		/// ConfTreasureHuntCheckerboardInfo ids of steps 1 to 19.
		/// </summary>
		public List<int> CheckerboardList = new List<int>();
	}
}
