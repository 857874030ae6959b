namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Items an evolution step needs.
	/// </summary>
	public class CardEvolutionCostItem
	{
		public int ItemId;
		public uint Num;
	}
}
