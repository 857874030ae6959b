namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Kongfu rob opponent.
	/// </summary>
	public class ConfKongfuRobNPCInfo
	{
		public int ID;
		public int NPCTemplateId;
		/// <summary>
		/// Percent chance that a won fight takes the fragment.
		/// </summary>
		public int RobProbability;
	}
}
