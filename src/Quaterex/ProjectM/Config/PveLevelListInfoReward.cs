namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Star chest of a difficulty.
	/// </summary>
	public class PveLevelListInfoReward
	{
		public uint StarNum;
		public int ItemId;
	}
}
