/*
 * Serializable item kinds with fixed numeric values, where Invalid is zero.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum ItemType 
	{
		Invalid = 0,
		GameMoney = 1,
		GoldMoney = 2,
		CardSoul = 3,
		Card = 4,
		/// <summary>
		/// Alias of Card: both names share the value 4 and compare equal.
		/// </summary>
		CARD = Card,
		CardFragment = 5,
		Equip = 6,
		EquipFragment = 7,
		Kongfu = 8,
		KongfuFragment = 9,
		Item = 10,
		LegacyPoint = 11,
		ArenaCredit = 12,
	}

}
