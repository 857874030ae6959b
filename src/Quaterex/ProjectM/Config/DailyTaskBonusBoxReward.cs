namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An item in a daily task chest.
	/// </summary>
	public class DailyTaskBonusBoxReward
	{
		public ItemType Type;
		public int Id;
		public uint Num;
	}
}
