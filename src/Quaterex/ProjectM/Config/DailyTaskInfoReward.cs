namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An item rewarded by a daily task.
	/// </summary>
	public class DailyTaskInfoReward
	{
		public ItemType Type;
		public int Id;
		public uint Num;
	}
}
