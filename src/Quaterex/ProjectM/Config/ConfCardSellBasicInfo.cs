namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Base sell price of a card by star.
	/// </summary>
	public class ConfCardSellBasicInfo
	{
		public int Star;
		public int BasicGameMoney;
	}
}
