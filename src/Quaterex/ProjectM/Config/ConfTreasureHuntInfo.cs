using System;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Treasure hunt between StartTime and EndTime.
	/// </summary>
	public class ConfTreasureHuntInfo
	{
		public int ID;
		public DateTime StartTime;
		public DateTime EndTime;
		/// <summary>
		/// The treasure (fragments) of the final prize steps.
		/// </summary>
		public ItemType RewardItemType;
		public int RewardItemId;
		public int CircleGroupId;
	}
}
