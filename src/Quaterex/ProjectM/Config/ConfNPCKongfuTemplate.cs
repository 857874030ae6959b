namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Kongfu of an NPC.
	/// </summary>
	public class ConfNPCKongfuTemplate
	{
		public int ID;
	}
}
