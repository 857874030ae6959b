namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Currencies of the shops.
	/// </summary>
	[System.Serializable]
	public enum CurrencyType
	{
		Invalid = 0,
		CardSoul = 1,
		ArenaCredit = 2,
		ArenaCredits = ArenaCredit,
	}
}
