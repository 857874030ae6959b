namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Fixed reward of a kongfu rob fight at a player level.
	/// </summary>
	public class ConfKongfuFightStaticReward
	{
		public int Level;
	}
}
