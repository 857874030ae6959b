namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// AI settings of a fighter.
	/// </summary>
	public class ConfAIInfo
	{
		public int ID;
	}
}
