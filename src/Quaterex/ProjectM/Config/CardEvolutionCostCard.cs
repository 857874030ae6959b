namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Cards an evolution step needs.
	/// </summary>
	public class CardEvolutionCostCard
	{
		public int CardId;
		public uint Num;
	}
}
