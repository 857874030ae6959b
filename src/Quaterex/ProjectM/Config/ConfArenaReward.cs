namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Arena reward of the ranks RankMin to RankMax.
	/// </summary>
	public class ConfArenaReward
	{
		public int ID;
		public int RankMin;
		public int RankMax;
		public int GameMoney;
		public int GlodMoney;
		public int Credit;
	}
}
