/*
 * Declares the read-only lookup surface the game uses for its configuration tables. Most methods
 * map an int id, level, rank or an enum key to one Conf record, and others return whole tables as
 * dictionaries, lists or key-value sequences. Some lookups take a DateTime from the caller to pick
 * time-bound entries. Others take a Random from the caller to make a random pick, so the results
 * of those depend on the clock value or generator passed in. The interface fixes no result for an
 * unknown key.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.ConfigDataLoader
{
	/// <summary>
	/// 读取程序配置的接口
	/// </summary>
	public interface IConfigDataLoader
	{
		/// <summary>
		/// Returns true or false for a candidate name string; the interface fixes no rule for which
		/// strings pass.
		/// </summary>
		bool NameCharacterValidCheck(string strCharacter);

		ConfActiveSkillInfo GetActiveSkillInfo(int activeSkillId);

		ConfAIInfo GetAIInfo(int aiId);

		ConfAvatarInfo GetAvatarInfo(int avatarInfoId);

		ConfBattleInfo GetBattleInfo(int battleId);

		ConfBattleWaveInfo GetBattleWaveInfo(int battleWaveId);

		ConfBattleWaveMonsterInfo GetBattleWaveMonsterInfo(int waveMonsterInfoId);

		ConfBufInfo GetBufInfo(int bufId);

		ConfCardInfo GetCardInfo(int CardId);

		/// <summary>
		/// Returns the card table as a Dictionary keyed by int, the same key type GetCardInfo
		/// takes.
		/// </summary>
		Dictionary<int, ConfCardInfo> GetCardInfoMap();

		ConfCardPictureInfo GetCardPictureInfo(int cardPictureId);

		/// <summary>
		/// Keyed by the ProfessionType value rather than an int id, so there is one record per
		/// profession.
		/// </summary>
		ConfCardProfessionInfo GetCardProfessionInfo(ProfessionType professionType);

		ConfCommonAnimationInfo GetCommonAnimationInfo(int commonAnimationId);

		/// <summary>
		/// Keyed by the ConfigableConstId enum rather than an int.
		/// </summary>
		ConfConfigableConst GetConfigableConst(ConfigableConstId constId);

		ConfMainUIDialogInfo GetMainUIDialogInfo(int mainUIDialogId);

		ConfMonsterInfo GetMonsterInfo(int monsterId);

        ConfPassiveSkillInfo GetPassiveSkillInfo(int passiveSkillId);

        ConfPropertiesGrowsTemplate GetPropertiesGrowsTemplate(int templateId);

        ConfDemoPVPEnemy GetDemoPVPEnemyInfo(int enemyId);

		ConfPveInstanceInfo GetPveInstanceInfo(int instanceId);

		ConfPveLevelInfo GetPveLevelInfo(int levelId);

		ConfPveLevelListInfo GetPveLevelListInfo(int levelListId);

        ConfFlyObjectInfo GetFlyObjectInfo(int flyObjectId);

		ConfPlayerLevelInfo GetPlayerLevelInfo(int level);

		/// <summary>
		/// Returns the top player level as a single int and needs no key.
		/// </summary>
		int GetMaxPlayerLevel();

		ConfCardLevelInfo GetCardLevelInfo(int level);

        ConfCardEvolutionLevelInfo GetCardEvolutionLevelInfo(int evolutionLevel);

        ConfCardOverFlyLevelInfo GetCardOverFlyLevelInfo(int overFlyLevel);

		/// <summary>
		/// Keyed by the card's star count, not by a card id.
		/// </summary>
		ConfCardSellBasicInfo GetCardSellBasicInfo(int cardStar);

		ConfCardEvolutionCost GetCardEvolutionCost(int costId);

		ConfCardEvolutionTemplate GetCardEvoutionTemplate(int templateId);

		ConfItem GetItemInfo(int itemId);

		ConfStaticBox GetStaticBoxInfo(int sBoxId);

		ConfVIPRandomBoxInfo GetVIPRandomBoxInfo(int vipBoxId);

		ConfRandomBox GetRandomBoxInfo(int rBoxId);

		/// <summary>
		/// Arena NPC data and arena rewards are both looked up by rank, not by a config id.
		/// </summary>
		ConfArenaNPCInfo GetArenaNpcInfo(int rank);

		ConfNPCTemplate GetNpcTemplate(int templateId);

		ConfNPCEquipTemplate GetNpcEquipTemplate(int templateId);

		ConfNPCKongfuTemplate GetNpcKongfuTemplate(int templateId);

		ConfArenaReward GetArenaReward(int rank);

		ConfArenaShop GetArenaShopItem(int shopItemId);
		ConfArenaHighestRankReward GetArenaHighestRankReward(int arenaRank);
		ConfVIPPrivilege GetVIPPrivilege(int vipLevel);
		
		/// <summary>
		/// Picks a card using the caller's Random rd, given a star value, a profession and a list
		/// of card ids to exclude; the caller owns rd and its seed.
		/// </summary>
		ConfCardInfo GetRandomCardByCondition(int subStar, ProfessionType profType, List<int> excludeCardId, Random rd);
		
		ConfEquip GetEquipInfo(int equipId);
		
		ConfEquipEnhanceCost GetEquipEnhanceCost(int enhanceLevel);

		ConfEquipReformTemplate GetEquipReformTemplate(int templateId);
		ConfAdvancedEquipReformPropertyInfo GetAdvancedEquipReformPropertyInfo(EquipReformPropertyId propertyId);
		ConfNormalEquipReformPropertyInfo GetNormalEquipReformPropertyInfo(EquipReformPropertyId propertyId);

		/// <summary>
		/// Unlike most lookups here, this one is keyed by a string id and takes an optional
		/// defaultValue argument.
		/// </summary>
		ConfStringTable GetStringTableInfo(string id, string defaultValue = "");

		ConfBattleTeamSlotUnlock GetBattleTeamSlotUnlock(int index);

        ConfKongfu GetKongfuInfo(int kongfuId);
        
        ConfKongfuEnhanceTemplate GetKongfuEnhanceTemplate(int templateId);

        /// <summary>
        /// The result depends on both the level and the kongfu star, which is passed as a byte; it
        /// returns the experience as a uint.
        /// </summary>
        uint GetKongfuLevelUpExp(int level, byte star);

        ConfKongfuReformCost GetKongfuReformCost(int costId);

        ConfKongfuReformTemplate GetKongfuReformTemplate(int templateId);

        ConfArenaFightStaticReward GetArenaFightStaticReward(int level);

        /// <summary>
        /// Chooses a drop record for a level using the caller's Random.
        /// </summary>
        ConfPVPRandomDropLevelBase GetPVPRandomDrop(int level, Random rand);

        ConfKongfuFightStaticReward GetKongfuFightStaticReward(int level);

        ConfProfessionSkillBall GetProfessionSkillBall(ProfessionType profession);

        Dictionary<int, ConfKongfuRobNPCInfo> GetKongfuRobNpcInfoMap();

        ConfMysteryShop GetMysteryShopItem(int shopItemId);

        ConfActiveInstanceInfo GetActiveInstanceInfo(int instanceId);
        /// <summary>
        /// The caller passes in the time. The matching bonuses come back as int-keyed pairs in a
        /// List.
        /// </summary>
        List<KeyValuePair<int, ConfActiveInstanceBonus>> GetActiveInstanceBonus(DateTime now);

        ConfGachaInfo GetGachaInfo(int gachaType);

        ConfMallRecharge GetMallRechargeInfo(int rechargeId);

        //获取属性名字配置信息
        ConfPropertiesNameInfo GetPropertiesNameInfo(PropertiesId id);

        IEnumerable<KeyValuePair<int, ConfMallRecharge>> GetMallRechargeMap();

        /// <summary>
        /// Sign-in entries are exposed both as a full sequence and as a single record for an Int32
        /// day.
        /// </summary>
        IEnumerable<KeyValuePair<int, ConfFirstRechargeGiftBox>> GetFirstRechargeGfitBoxMap();
        IEnumerable<KeyValuePair<int, ConfSignInInfo>> GetSignInInfoMap();
        ConfSignInInfo GetSignInInfo(Int32 day);

        /// <summary>
        /// A single daily task is keyed by DailyTaskType, while the map below enumerates int keys.
        /// </summary>
        ConfDailyTaskInfo GetDailyTaskInfo(DailyTaskType taskType);
        IEnumerable<KeyValuePair<int, ConfDailyTaskInfo>> GetDailyTaskInfoMap();

        /// <summary>
        /// Indexed by the position of the bonus box, not by a config id.
        /// </summary>
        ConfDailyTaskBonusBox GetDailyTaskBonusBox(int boxIndex);

        ConfJuxianzhuangInstanceInfo GetJuxianzhuangInstanceInfo(int instanceId);

        /// <summary>
        /// Recharge events can be found by time or by id; their reward list is fetched by the event
        /// id.
        /// </summary>
        ConfRechargeActiveInfo GetRechargeActiveInfoByTime(DateTime now);
        ConfRechargeActiveInfo GetRechargeActiveInfoById(int activeId);
        List<ConfRechargeActiveRewardInfo> GetRechargeActiveRewardList(int activeId);

        ConfMailInfo GetMailInfo(int configId);

        /// <summary>
        /// The caller's Random decides which drop record is returned.
        /// </summary>
        ConfTimeRewardDropInfo GetTimeRewardDropInfo(Random rand);

        /// <summary>
        /// Keyed by how many purchases have been made, so each further purchase can map to a
        /// different record.
        /// </summary>
        ConfStrengthEnergySupplement GetStrengthEnergySupplement(int buyCount);
        /// <summary>
        /// Both the single lookup and the map are keyed by UIFunctionType.
        /// </summary>
        ConfMainSceneUIFunctionLevelRequirement GetMainSceneUIFunctionLevelRequirement(UIFunctionType functionType);
        IEnumerable<KeyValuePair<UIFunctionType, ConfMainSceneUIFunctionLevelRequirement>> GetMainSceneUIFunctionLevelRequirementMap();


        ConfSystemAnnouncement GetSystemAnnouncement(int id);
        /// <summary>
        /// Returns a plain string rather than a Conf record.
        /// </summary>
        string GetClientOnlySystemAnnouncement();

        /// <summary>
        /// Selects the time-limited gacha for the given moment; its rewards are keyed by rank.
        /// </summary>
        ConfTimeLimitedGachaInfo GetCurrentTimeLimitedGachaInfo(DateTime now);
        ConfTimeLimitedGachaReward GetTimeLimitedGachaReward(int rank);

        IEnumerable<KeyValuePair<int, ConfTimeLimitedGachaReward>> GetAllTimeLimitedGachaRewardInfo();

        IEnumerable<KeyValuePair<int, ConfUserGuideData>> GetUserGuideDataDict();
        ConfUserGuideData GetUserGuideById(int userGuideId);

        /// <summary>
        /// Takes no Random, unlike the other random picks in this interface.
        /// </summary>
        string GetRandomName();
        int GetMaxVipLevel();

        /// <summary>
        /// The flag defaults to true when omitted.
        /// </summary>
        List<ConfKongfu> GetKeepExistKongfuList(bool isAlwaysExist = true);

        IEnumerable<KeyValuePair<int, ConfPlayerLevelProfit>> GetAllPlayerLevelProfitInfo();
        ConfPlayerLevelProfit GetPlayerLevelProfitInfoByIndex(int index);

        ConfTreasureHuntInfo GetTreasureHuntInfoByTime(DateTime now);
        ConfTreasureHuntCheckerboardInfo GetTreasureHuntCheckerboardInfoById(int id);

        ConfTreasureHuntMapCircleInfo GetTreasureHuntMapCircleInfoById(int id);
        ConfTreasureHuntMapCircleGroupInfo GetTreasureHuntMapCircleGroupInfoById(int id);

        /// <summary>
        /// Needs both the ItemType and the id to produce an int sort key.
        /// </summary>
        int GetSortIdByItemInfo(ItemType type, int id);

        IEnumerable<KeyValuePair<int, ConfPveInstanceInfo>> GetPveInstanceInfoMap();

        /// <summary>
        /// These whole-table getters return Dictionary instances keyed by int.
        /// </summary>
        System.Collections.Generic.Dictionary<int, ConfArenaReward> GetArenaRewardMap();
        System.Collections.Generic.Dictionary<int, ConfArenaShop> GetArenaShopMap();

        System.Collections.Generic.Dictionary<int, ConfVIPPrivilege> GetVIPPrivilegeMap();

        Dictionary<int, ConfKongfu> GetKongfuMap();

        Dictionary<int, ConfEquip> GetEquipMap();

    }
}
