namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A score box of the time-limited gacha: the ConfStaticBox BoxId, from Score on.
	/// </summary>
	public class TimeLimitedGachaScoreReward
	{
		public int Score;
		public int BoxId;
	}
}
