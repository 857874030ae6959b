namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Arena opponent standing at a rank.
	/// </summary>
	public class ConfArenaNPCInfo
	{
		public int Rank;
		public int NPCTemplateId;
	}
}
