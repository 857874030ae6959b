namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Gacha kinds, numbered as the ConfGachaInfo rows.
	/// </summary>
	[System.Serializable]
	public enum GachaType
	{
		Invalid = 0,
		Gacha = 1,
		RareGacha = 2,
		SuperRareGacha = 3,
		PVE_COIN_NORMAL = Gacha,
		DIAMOND_NORMAL = RareGacha,
		DIAMOND_ADVANCED = SuperRareGacha,
		SuperRare = SuperRareGacha,
	}
}
