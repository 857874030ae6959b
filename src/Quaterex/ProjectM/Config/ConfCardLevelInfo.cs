namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Experience a card needs at a level.
	/// </summary>
	public class ConfCardLevelInfo
	{
		public int Level;
		public int Exp;
	}
}
