namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Reward for reaching an arena rank for the first time.
	/// </summary>
	public class ConfArenaHighestRankReward
	{
		public int Rank;
	}
}
