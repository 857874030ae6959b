/*
 * Serializable kinds of effect that using an item can have, with None as zero.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum ItemUseFunctionType 
	{
		None = 0,
		StaticBox = 1,
		RandomBox = 2,
		Key = 3,
		StrengthAdd = 4,
		EnergyAdd = 5,
		NameChange = 6,
		GameMoneyAdd = 7,
		GoldMoneyAdd = 8,
		LegacyPointAdd = 9,
		MonthVIP = 10,
	}

}
