namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Equipment of an NPC.
	/// </summary>
	public class ConfNPCEquipTemplate
	{
		public int ID;
	}
}
