namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Item of the arena shop.
	/// </summary>
	public class ConfArenaShop
	{
		public int ID;
		public ItemType ItemType;
		public int ItemId;
		public CurrencyType CurrencyType;
		public int CurrencyPrice;
		public int GoldMoneyPrice;
		public int NeedLevel;
		public int TodayExchangeMax;
		public int TotalExchangeMax;
	}
}
