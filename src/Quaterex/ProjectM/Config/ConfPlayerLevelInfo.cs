namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Experience the player needs at a level.
	/// </summary>
	public class ConfPlayerLevelInfo
	{
		public int Level;
		public int LevelUpExp;
	}
}
