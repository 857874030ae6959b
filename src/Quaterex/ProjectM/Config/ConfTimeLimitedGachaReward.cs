namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Reward of a rank in the time-limited gacha.
	/// </summary>
	public class ConfTimeLimitedGachaReward
	{
		public int Rank;
		/// <summary>
		/// A line of the rank reward text.
		/// </summary>
		public string Desc;
	}
}
