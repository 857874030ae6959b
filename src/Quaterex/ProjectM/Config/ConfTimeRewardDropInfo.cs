namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A timed reward, picked by Weight.
	/// </summary>
	public class ConfTimeRewardDropInfo
	{
		public int ID;
		public int Weight;
	}
}
