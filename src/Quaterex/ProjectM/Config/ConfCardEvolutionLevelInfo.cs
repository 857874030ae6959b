namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Requirements of an evolution level.
	/// </summary>
	public class ConfCardEvolutionLevelInfo
	{
		public int EvolutionLevel;
		public int NeedCardLevel;
		public int NeedCardFlyLevel;
	}
}
