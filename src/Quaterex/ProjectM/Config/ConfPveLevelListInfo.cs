using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Levels of one difficulty of an instance, and its star chests.
	/// </summary>
	public class ConfPveLevelListInfo
	{
		public int ID;
		public List<int> SortLevelList = new List<int>();
		public List<PveLevelListInfoReward> Reward = new List<PveLevelListInfoReward>();
	}
}
