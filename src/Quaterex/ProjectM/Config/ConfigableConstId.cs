/*
 * Names the rows of the configurable constants table. The loader keys that table by this enum, and
 * GetConfigableConst takes one of these values and returns the matching row, or null when the
 * table has no such row.
 */
namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Ids of the rows of ConfConfigableConst.
	/// </summary>
	[System.Serializable]
	public enum ConfigableConstId
	{
		/// <summary>
		/// Zero, the value any unset field of this enum holds.
		/// </summary>
		Invalid = 0,
		/// <summary>
		/// Every member has an explicit number, so reordering the members does not change which
		/// table id each one names.
		/// </summary>
		AdvancedEquipReformGoldMoney = 1,
		AdvancedEquipReformNeedItemNum = 2,
		ArenaChallengeNumMax = 3,
		CardSoulShopFreeRefreshCD = 4,
		CharacterTalkDelayTime = 5,
		CharacterTalkDurationTime = 6,
		CharacterTalkProbability = 7,
		EnergyRecoverthPeriod = 8,
		EnergySupplementNum = 9,
		EquipReformNeedItemId = 10,
		GuardRangeChangeLineX = 11,
		InstanceSweepOnePlayerLevel = 12,
		InstanceSweepTenVIPLevel = 13,
		ItemUseMaxCount = 14,
		KongfuEnhanceGameMoneyRatio = 15,
		KongfuRobAvoidFightGoldCost = 16,
		KongfuRobAvoidFightItemCost = 17,
		KongfuRobEnergyCost = 18,
		MeleeCardFightActorGuardRadius = 19,
		MeleeCardFightActorGuardRadiusBig = 20,
		MessHallLunchEndTime = 21,
		MessHallLunchStartTime = 22,
		MessHallSupperEndTime = 23,
		MessHallSupperStartTime = 24,
		MysteryShopGoldRefreshCost = 25,
		MysteryShopRefreshItemId = 26,
		NameChangeItemId = 27,
		NormalEquipReformNeedItemNum = 28,
		PlayerEnergyMax = 29,
		PlayerStrengthMax = 30,
		PvpBattleTimeMax = 31,
		SRGachaOutBurstThreshold = 32,
		SRGachaTenDrawGoldCost = 33,
		StrengthRecoverthPeriod = 34,
		StrengthSupplementNum = 35,
		TitleAdvertiseTextDelayTime = 36,
		TitleAdvertiseTextQueueLength = 37,
	}
}
