namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Shops the server keeps lists for.
	/// </summary>
	[System.Serializable]
	public enum ShopType
	{
		Invalid = 0,
		ST_PvpCreditShop = 1,
		ST_CardSoulShop = 2,
		PvpCreditShop = ST_PvpCreditShop,
		CardSoulShop = ST_CardSoulShop,
	}
}
