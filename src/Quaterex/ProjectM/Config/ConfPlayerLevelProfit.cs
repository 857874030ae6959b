namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Reward at a player level; Index counts from 0.
	/// </summary>
	public class ConfPlayerLevelProfit
	{
		public int Index;
		public int NeedLevel;
		public uint GoldMoneyNum;
	}
}
