using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A group of treasure hunt circles.
	/// </summary>
	public class ConfTreasureHuntMapCircleGroupInfo
	{
		public int ID;
		/// <summary>
		/// Each round of the board is one of these circles, at random.
		/// </summary>
		public List<int> CircleList = new List<int>();
	}
}
