/*
 * VIP privileges by level: GetVIPPrivilege looks up one level, and GetMaxVipLevel returns the
 * highest VIPLevel, or 0 for an empty table.
 */
using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Privileges of a VIP level.
	/// </summary>
	public class ConfVIPPrivilege
	{
		/// <summary>
		/// Map key; if two rows share a level, the last row loaded wins.
		/// </summary>
		public int VIPLevel;
		public int LevelUpRechargeNum;
		public int VIPGiftBoxID;
		public int StrengthSupplementCount;
		public int EnergySupplementCount;
		public int ArenaChallengeRefreshCount;
		/// <summary>
		/// Starts as an empty list, not null; the other two cost lists do the same.
		/// </summary>
		public List<int> ArenaChallengeRefreshCost = new List<int>();
		public int InstanceChallengeRefreshCount;
		public List<int> InstanceChallengeRefreshCost = new List<int>();
		public int JuxianzhuangChallengeRefreshCount;
		public List<int> JuxianzhuangChallengeRefreshCost = new List<int>();
		public int MysteryShopFreeRefreshMaxNum;
		public int MysteryShopGoldRefreshMaxNum;
	}
}
