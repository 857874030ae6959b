/*
 * One pve level row: the loader keys these rows by LevelId, and GetPveLevelInfo returns one or
 * null.
 */
using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A pve level.
	/// </summary>
	public class ConfPveLevelInfo
	{
		public int LevelId;
		public string Name;
		public string Desc;
		public string Picture;
		public int BattleId;
		public int MonsterLevel;
		public int StrengthCost;
		/// <summary>
		/// Both drop lists start empty, not null.
		/// </summary>
		public List<PveLevelDropItem> ItemDropList = new List<PveLevelDropItem>();
		public List<PveLevelDropItem> BossItemDropList = new List<PveLevelDropItem>();
		/// <summary>
		/// Read by other code.
		/// </summary>
		public bool IsEssenceLevel;
		/// <summary>
		/// Fights a day.
		/// </summary>
		public int MaxChallengeCount;
	}
}
