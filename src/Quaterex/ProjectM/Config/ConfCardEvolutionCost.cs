using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Cost of one evolution or over-fly step.
	/// </summary>
	public class ConfCardEvolutionCost
	{
		public int ID;
		public int GameMoney;
		/// <summary>
		/// Copies of the card itself.
		/// </summary>
		public uint SelfCardNum;
		public List<CardEvolutionCostItem> ItemList = new List<CardEvolutionCostItem>();
		public List<CardEvolutionCostCard> CardList = new List<CardEvolutionCostCard>();
	}
}
