namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Enemy of the demo pvp battle.
	/// </summary>
	public class ConfDemoPVPEnemy
	{
		public int ID;
	}
}
