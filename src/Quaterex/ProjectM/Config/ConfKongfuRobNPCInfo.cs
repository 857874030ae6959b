namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Kongfu rob opponent.
	/// </summary>
	public class ConfKongfuRobNPCInfo
	{
		public int ID;
	}
}
