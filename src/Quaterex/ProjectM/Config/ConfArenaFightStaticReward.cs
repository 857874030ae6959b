namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Fixed reward of an arena fight at a player level.
	/// </summary>
	public class ConfArenaFightStaticReward
	{
		public int Level;
	}
}
