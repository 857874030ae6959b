namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An NPC team.
	/// </summary>
	public class ConfNPCTemplate
	{
		public int ID;
	}
}
