namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Reward for reaching an arena rank for the first time.
	/// </summary>
	public class ConfArenaHighestRankReward
	{
		public int Rank;
		/// <summary>
		/// Gold for each best rank newly reached in this band (the ranks after the previous row's, up to Rank).
		/// </summary>
		public int GoldMoney;
	}
}
