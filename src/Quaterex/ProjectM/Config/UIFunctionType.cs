/*
 * Serializable UI function ids numbered 1 to 27 with no zero member, so a default value names none
 * of them. IConfigDataLoader keys its main-scene level requirements by these values.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum UIFunctionType 
	{
		Arena = 1,
		PveInstance = 2,
		Decompose = 3,
		DailyTask = 4,
		SignIn = 5,
		GameEvent = 6,
		KongfuRob = 7,
		ActiveInstance = 8,
		JuxianzhuangTask = 9,
		MoJiaoRuQinTask = 10,
		MallItem = 11,
		MallGacha = 12,
		MailAttachment = 13,
		CardEnhance = 14,
		CardEvolution = 15,
		EquipEnhance = 16,
		EquipReform = 17,
		KongfuEnhance = 18,
		KongfuReform = 19,
		CardOverFly = 20,
		/// <summary>
		/// Ids 21 to 23 name in-battle buttons rather than menu functions.
		/// </summary>
		OnBattleAddButton4 = 21,
		OnBattleAddButton5 = 22,
		OnBattleEmptyButton5 = 23,
		Cultivation = 24,
		Gacha = 25,
		ChangeCard = 26,
		AutoFight = 27,
	}

}
