namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A level of an activity instance and the player level that opens it.
	/// </summary>
	public class ActiveInstanceLevel
	{
		public int LevelId;
		public int UnlockPlayerLevel;
	}
}
