/*
 * Loads every config table and answers lookups over them. Load fills each private field through
 * Rows, which fetches one table's JSON text from the stored reader delegate and parses it with
 * LitJson, or through Map, which indexes those rows by one column. The getters read only these
 * fields: keyed lookups go through Find, index lookups through At, and time-window, band and
 * weighted lookups scan the rows. Load must run before any getter. ClientConfigDataLoader calls
 * the base Load first, so m_readTable is set before it reads its own tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.ConfigDataLoader
{
	/// <summary>
	/// Holds every config table. Each table is a JSON array of rows named after its class
	/// (ConfCardInfo.json); a table without text loads empty. Lookups of a missing id give null.
	/// </summary>
	public class ConfigDataLoader : IConfigDataLoader
	{
		/// <summary>
		/// Loads every table from folder/&lt;ConfClass&gt;.json.
		/// </summary>
		public void Load(string folder)
		{
			// Wraps the folder as a reader delegate. A missing file gives null, which Rows treats
			// as an empty table, not an error.
			Load(name =>
			{
				// Example: folder Data and name ConfCardInfo give Data/ConfCardInfo.json, with the
				// platform's separator.
				string path = Path.Combine(folder, name + ".json");
				return File.Exists(path) ? File.ReadAllText(path) : null;
			});
		}

		/// <summary>
		/// Loads every table; readTable gives the JSON text of a table by class name, or null.
		/// </summary>
		public virtual void Load(Func<string, string> readTable)
		{
			// Stored first because every Rows and Map call below reads through it. A subclass
			// reads its extra tables through it after this method returns.
			m_readTable = readTable;
			// Each field is rebuilt from scratch, so calling Load again replaces every table. The
			// key lambda decides uniqueness: if the key column repeats, only the last row with
			// each key survives.
			m_activeInstance = Map<int, ConfActiveInstanceInfo>(r => r.ID);
			m_activeInstanceBonus = Map<int, ConfActiveInstanceBonus>(r => r.ID);
			m_activeSkill = Map<int, ConfActiveSkillInfo>(r => r.ID);
			m_ai = Map<int, ConfAIInfo>(r => r.ID);
			// The two reform tables are keyed by property, so each property has at most one row in
			// each.
			m_advancedReform = Map<EquipReformPropertyId, ConfAdvancedEquipReformPropertyInfo>(r => r.PropertyId);
			m_normalReform = Map<EquipReformPropertyId, ConfNormalEquipReformPropertyInfo>(r => r.PropertyId);
			m_arenaFightReward = Map<int, ConfArenaFightStaticReward>(r => r.Level);
			m_kongfuFightReward = Map<int, ConfKongfuFightStaticReward>(r => r.Level);
			m_arenaHighestRankReward = Map<int, ConfArenaHighestRankReward>(r => r.Rank);
			m_arenaNpc = Map<int, ConfArenaNPCInfo>(r => r.Rank);
			m_arenaReward = Map<int, ConfArenaReward>(r => r.ID);
			m_arenaShop = Map<int, ConfArenaShop>(r => r.ID);
			m_mysteryShop = Map<int, ConfMysteryShop>(r => r.ID);
			m_avatar = Map<int, ConfAvatarInfo>(r => r.ID);
			m_battle = Map<int, ConfBattleInfo>(r => r.ID);
			// A list because GetBattleTeamSlotUnlock reads it by position, so the file order is
			// the index order.
			m_battleTeamSlotUnlock = Rows<ConfBattleTeamSlotUnlock>();
			m_battleWave = Map<int, ConfBattleWaveInfo>(r => r.BattleWaveId);
			m_battleWaveMonster = Map<int, ConfBattleWaveMonsterInfo>(r => r.ID);
			m_buf = Map<int, ConfBufInfo>(r => r.ID);
			m_cardEvolutionCost = Map<int, ConfCardEvolutionCost>(r => r.ID);
			m_cardEvolutionLevel = Map<int, ConfCardEvolutionLevelInfo>(r => r.EvolutionLevel);
			m_cardEvolutionTemplate = Map<int, ConfCardEvolutionTemplate>(r => r.ID);
			m_card = Map<int, ConfCardInfo>(r => r.CardId);
			m_cardLevel = Map<int, ConfCardLevelInfo>(r => r.Level);
			m_cardOverFlyLevel = Map<int, ConfCardOverFlyLevelInfo>(r => r.OverFlyLevel);
			m_cardPicture = Map<int, ConfCardPictureInfo>(r => r.ID);
			m_cardProfession = Map<ProfessionType, ConfCardProfessionInfo>(r => r.ProfessionType);
			m_cardSellBasic = Map<int, ConfCardSellBasicInfo>(r => r.Star);
			m_commonAnimation = Map<int, ConfCommonAnimationInfo>(r => r.ID);
			m_configableConst = Map<ConfigableConstId, ConfConfigableConst>(r => r.ID);
			// Also read by position: GetDailyTaskBonusBox takes a zero-based index into file
			// order.
			m_dailyTaskBonusBox = Rows<ConfDailyTaskBonusBox>();
			// Keyed by the task type cast to int; GetDailyTaskInfo casts the same way, so each
			// type has one row.
			m_dailyTask = Map<int, ConfDailyTaskInfo>(r => (int)r.TaskType);
			m_demoPvpEnemy = Map<int, ConfDemoPVPEnemy>(r => r.ID);
			m_equip = Map<int, ConfEquip>(r => r.ID);
			m_equipEnhanceCost = Map<int, ConfEquipEnhanceCost>(r => r.EnhanceLevel);
			m_equipReformTemplate = Map<int, ConfEquipReformTemplate>(r => r.ID);
			m_firstRechargeGiftBox = Map<int, ConfFirstRechargeGiftBox>(r => r.ID);
			m_flyObject = Map<int, ConfFlyObjectInfo>(r => r.ID);
			// Cast to int so that both the int overload of GetGachaInfo and the GachaType
			// extension method find the row.
			m_gacha = Map<int, ConfGachaInfo>(r => (int)r.GachaType);
			m_item = Map<int, ConfItem>(r => r.ID);
			m_juxianzhuangInstance = Map<int, ConfJuxianzhuangInstanceInfo>(r => r.ID);
			m_kongfu = Map<int, ConfKongfu>(r => r.ID);
			m_kongfuEnhanceTemplate = Map<int, ConfKongfuEnhanceTemplate>(r => r.ID);
			m_kongfuLevelUpExp = Map<int, ConfKongfuLevelUpExp>(r => r.Level);
			m_kongfuReformCost = Map<int, ConfKongfuReformCost>(r => r.ID);
			m_kongfuReformTemplate = Map<int, ConfKongfuReformTemplate>(r => r.ID);
			m_kongfuRobNpc = Map<int, ConfKongfuRobNPCInfo>(r => r.ID);
			m_mail = Map<int, ConfMailInfo>(r => r.ID);
			m_functionLevel = Map<UIFunctionType, ConfMainSceneUIFunctionLevelRequirement>(r => r.FunctionType);
			m_mainUIDialog = Map<int, ConfMainUIDialogInfo>(r => r.ID);
			m_mallRecharge = Map<int, ConfMallRecharge>(r => r.ID);
			m_monster = Map<int, ConfMonsterInfo>(r => r.MonsterId);
			m_npcTemplate = Map<int, ConfNPCTemplate>(r => r.ID);
			m_npcEquipTemplate = Map<int, ConfNPCEquipTemplate>(r => r.ID);
			m_npcKongfuTemplate = Map<int, ConfNPCKongfuTemplate>(r => r.ID);
			// A list because GetPVPRandomDrop groups these rows by Level and draws among them by
			// Weight.
			m_pvpRandomDrop = Rows<ConfPVPRandomDropLevelBase>();
			m_passiveSkill = Map<int, ConfPassiveSkillInfo>(r => r.PassiveSkillId);
			m_playerLevel = Map<int, ConfPlayerLevelInfo>(r => r.Level);
			m_playerLevelProfit = Map<int, ConfPlayerLevelProfit>(r => r.Index);
			m_professionSkillBall = Map<ProfessionType, ConfProfessionSkillBall>(r => r.ProfessionType);
			m_propertiesGrows = Map<int, ConfPropertiesGrowsTemplate>(r => r.ID);
			m_propertiesName = Map<PropertiesId, ConfPropertiesNameInfo>(r => r.ID);
			m_pveInstance = Map<int, ConfPveInstanceInfo>(r => r.InstanceId);
			m_pveLevel = Map<int, ConfPveLevelInfo>(r => r.LevelId);
			m_pveLevelList = Map<int, ConfPveLevelListInfo>(r => r.ID);
			m_randomBox = Map<int, ConfRandomBox>(r => r.ID);
			m_vipRandomBox = Map<int, ConfVIPRandomBoxInfo>(r => r.ID);
			// A list: GetRandomName draws family names and given names from separate subsets of
			// these rows.
			m_randomName = Rows<ConfRandomName>();
			m_rechargeActive = Map<int, ConfRechargeActiveInfo>(r => r.ID);
			// A list because several rewards can share one ActiveId; GetRechargeActiveRewardList
			// filters on it.
			m_rechargeActiveReward = Rows<ConfRechargeActiveRewardInfo>();
			m_signIn = Map<int, ConfSignInInfo>(r => r.Day);
			m_staticBox = Map<int, ConfStaticBox>(r => r.ID);
			// A list because GetStrengthEnergySupplement matches a range of BuyCount values, not
			// an exact key.
			m_strengthEnergySupplement = Rows<ConfStrengthEnergySupplement>();
			m_stringTable = Map<string, ConfStringTable>(r => r.ID);
			m_systemAnnouncement = Map<int, ConfSystemAnnouncement>(r => r.ID);
			// The time-limited gacha, treasure hunt and timed drop tables stay lists. Their
			// getters scan for a time window or draw by weight instead of looking up an id.
			m_timeLimitedGacha = Rows<ConfTimeLimitedGachaInfo>();
			m_timeLimitedGachaReward = Map<int, ConfTimeLimitedGachaReward>(r => r.Rank);
			m_timeRewardDrop = Rows<ConfTimeRewardDropInfo>();
			m_treasureHunt = Rows<ConfTreasureHuntInfo>();
			m_treasureHuntCheckerboard = Map<int, ConfTreasureHuntCheckerboardInfo>(r => r.ID);
			m_treasureHuntMapCircle = Map<int, ConfTreasureHuntMapCircleInfo>(r => r.ID);
			m_treasureHuntMapCircleGroup = Map<int, ConfTreasureHuntMapCircleGroupInfo>(r => r.ID);
			m_userGuide = Map<int, ConfUserGuideData>(r => r.UserGuideId);
			m_vipPrivilege = Map<int, ConfVIPPrivilege>(r => r.VIPLevel);
		}

		/// <summary>
		/// The rows of table T in file order, empty when the table has no text.
		/// </summary>
		protected List<T> Rows<T>()
		{
			// The table name is the class name, so renaming a Conf class changes which table text
			// it asks for.
			string text = m_readTable(typeof(T).Name);
			// Null or empty text gives a new empty list, so lookups on that table return null
			// instead of throwing. Otherwise the text must be a JSON array whose objects LitJson
			// can map onto T.
			return string.IsNullOrEmpty(text) ? new List<T>() : JsonMapper.ToObject<List<T>>(text);
		}

		/// <summary>
		/// The rows of table T by key, in file order; a repeated key keeps the last row.
		/// </summary>
		protected Dictionary<K, T> Map<K, T>(Func<T, K> key)
		{
			var map = new Dictionary<K, T>();
			// Rows are visited in file order, which is what makes the last duplicate win below.
			foreach (T row in Rows<T>())
			{
				// Assigns through the indexer rather than Add, so a duplicate key overwrites
				// silently. Example: two rows with ID 5 leave only the second one.
				map[key(row)] = row;
			}
			return map;
		}

		/// <summary>
		/// TryGetValue leaves row at its default, null for a class, so a missing key returns null.
		/// A null key still makes the dictionary throw.
		/// </summary>
		private static T Find<K, T>(Dictionary<K, T> map, K key) where T : class
		{
			T row;
			map.TryGetValue(key, out row);
			return row;
		}

		/// <summary>
		/// Bounds-checked read. Example: with three rows, indexes 0 to 2 return rows, while 3 and
		/// -1 return null.
		/// </summary>
		private static T At<T>(List<T> list, int index) where T : class
		{
			return index >= 0 && index < list.Count ? list[index] : null;
		}

		/// <summary>
		/// A row picked with probability Weight / total weight, or null when there is none.
		/// </summary>
		private static T PickByWeight<T>(List<T> rows, Func<T, int> weight, Random rand) where T : class
		{
			// First pass: sums the weights so the roll can span all of them.
			int total = 0;
			foreach (T row in rows)
			{
				total += weight(row);
			}
			// An empty list, or weights that sum to zero or less, returns null before any roll.
			if (total <= 0)
			{
				return null;
			}
			// roll is uniform in 0 to total-1. Each row's weight is subtracted in turn, and the
			// row that takes roll below zero wins. Example: weights 2, 3, 5 (total 10) and roll 4
			// give 4-2=2, then 2-3=-1, so the second row wins; it covers rolls 2 to 4, which is 3
			// chances in 10.
			int roll = rand.Next(total);
			foreach (T row in rows)
			{
				roll -= weight(row);
				if (roll < 0)
				{
					return row;
				}
			}
			// Reached only when negative weights keep the running roll from dropping below zero.
			return null;
		}

		/// <summary>
		/// Names are letters and digits only.
		/// </summary>
		public bool NameCharacterValidCheck(string strCharacter)
		{
			// Null or empty is rejected before the scan, so an empty name never passes.
			if (string.IsNullOrEmpty(strCharacter))
			{
				return false;
			}
			foreach (char c in strCharacter)
			{
				// IsLetterOrDigit uses Unicode categories, so letters of any script pass. Spaces,
				// punctuation, symbols and each half of a surrogate pair fail.
				if (!char.IsLetterOrDigit(c))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Like every one-line getter that calls Find, returns the row for the id, or null when
		/// there is none.
		/// </summary>
		public ConfActiveSkillInfo GetActiveSkillInfo(int activeSkillId) { return Find(m_activeSkill, activeSkillId); }

		public ConfAIInfo GetAIInfo(int aiId) { return Find(m_ai, aiId); }

		public ConfAvatarInfo GetAvatarInfo(int avatarInfoId) { return Find(m_avatar, avatarInfoId); }

		public ConfBattleInfo GetBattleInfo(int battleId) { return Find(m_battle, battleId); }

		public ConfBattleWaveInfo GetBattleWaveInfo(int battleWaveId) { return Find(m_battleWave, battleWaveId); }

		public ConfBattleWaveMonsterInfo GetBattleWaveMonsterInfo(int waveMonsterInfoId) { return Find(m_battleWaveMonster, waveMonsterInfoId); }

		public ConfBufInfo GetBufInfo(int bufId) { return Find(m_buf, bufId); }

		public ConfCardInfo GetCardInfo(int CardId) { return Find(m_card, CardId); }

		/// <summary>
		/// Returns the stored dictionary itself, not a copy. Changing it changes the loader's
		/// table, and the other map getters below behave the same way.
		/// </summary>
		public Dictionary<int, ConfCardInfo> GetCardInfoMap() { return m_card; }

		public ConfCardPictureInfo GetCardPictureInfo(int cardPictureId) { return Find(m_cardPicture, cardPictureId); }

		public ConfCardProfessionInfo GetCardProfessionInfo(ProfessionType professionType) { return Find(m_cardProfession, professionType); }

		public ConfCommonAnimationInfo GetCommonAnimationInfo(int commonAnimationId) { return Find(m_commonAnimation, commonAnimationId); }

		/// <summary>
		/// Keyed by ConfigableConstId, so one row per constant; Invalid finds a row only if the
		/// table has one with id 0.
		/// </summary>
		public ConfConfigableConst GetConfigableConst(ConfigableConstId constId) { return Find(m_configableConst, constId); }

		public ConfMainUIDialogInfo GetMainUIDialogInfo(int mainUIDialogId) { return Find(m_mainUIDialog, mainUIDialogId); }

		public ConfMonsterInfo GetMonsterInfo(int monsterId) { return Find(m_monster, monsterId); }

		public ConfPassiveSkillInfo GetPassiveSkillInfo(int passiveSkillId) { return Find(m_passiveSkill, passiveSkillId); }

		public ConfPropertiesGrowsTemplate GetPropertiesGrowsTemplate(int templateId) { return Find(m_propertiesGrows, templateId); }

		public ConfDemoPVPEnemy GetDemoPVPEnemyInfo(int enemyId) { return Find(m_demoPvpEnemy, enemyId); }

		public ConfPveInstanceInfo GetPveInstanceInfo(int instanceId) { return Find(m_pveInstance, instanceId); }

		public ConfPveLevelInfo GetPveLevelInfo(int levelId) { return Find(m_pveLevel, levelId); }

		public ConfPveLevelListInfo GetPveLevelListInfo(int levelListId) { return Find(m_pveLevelList, levelListId); }

		public ConfFlyObjectInfo GetFlyObjectInfo(int flyObjectId) { return Find(m_flyObject, flyObjectId); }

		public ConfPlayerLevelInfo GetPlayerLevelInfo(int level) { return Find(m_playerLevel, level); }

		/// <summary>
		/// The highest level of the player level table, 0 when it is empty.
		/// </summary>
		public int GetMaxPlayerLevel()
		{
			// Starts at 0, so an empty table, or one with only negative levels, gives 0. Example:
			// levels 1 to 60 give 60.
			int max = 0;
			foreach (int level in m_playerLevel.Keys)
			{
				max = Math.Max(max, level);
			}
			return max;
		}

		public ConfCardLevelInfo GetCardLevelInfo(int level) { return Find(m_cardLevel, level); }

		public ConfCardEvolutionLevelInfo GetCardEvolutionLevelInfo(int evolutionLevel) { return Find(m_cardEvolutionLevel, evolutionLevel); }

		public ConfCardOverFlyLevelInfo GetCardOverFlyLevelInfo(int overFlyLevel) { return Find(m_cardOverFlyLevel, overFlyLevel); }

		public ConfCardSellBasicInfo GetCardSellBasicInfo(int cardStar) { return Find(m_cardSellBasic, cardStar); }

		public ConfCardEvolutionCost GetCardEvolutionCost(int costId) { return Find(m_cardEvolutionCost, costId); }

		public ConfCardEvolutionTemplate GetCardEvoutionTemplate(int templateId) { return Find(m_cardEvolutionTemplate, templateId); }

		public ConfItem GetItemInfo(int itemId) { return Find(m_item, itemId); }

		public ConfStaticBox GetStaticBoxInfo(int sBoxId) { return Find(m_staticBox, sBoxId); }

		public ConfVIPRandomBoxInfo GetVIPRandomBoxInfo(int vipBoxId) { return Find(m_vipRandomBox, vipBoxId); }

		public ConfRandomBox GetRandomBoxInfo(int rBoxId) { return Find(m_randomBox, rBoxId); }

		public ConfArenaNPCInfo GetArenaNpcInfo(int rank) { return Find(m_arenaNpc, rank); }

		public ConfNPCTemplate GetNpcTemplate(int templateId) { return Find(m_npcTemplate, templateId); }

		public ConfNPCEquipTemplate GetNpcEquipTemplate(int templateId) { return Find(m_npcEquipTemplate, templateId); }

		public ConfNPCKongfuTemplate GetNpcKongfuTemplate(int templateId) { return Find(m_npcKongfuTemplate, templateId); }

		/// <summary>
		/// The reward band that holds the rank.
		/// </summary>
		public ConfArenaReward GetArenaReward(int rank)
		{
			// Returns the first band in dictionary order with RankMin <= rank <= RankMax, so
			// overlapping bands resolve to whichever is met first. A rank in no band gives null.
			// Example: with bands 1-10 and 11-50, rank 11 gives the second.
			foreach (ConfArenaReward reward in m_arenaReward.Values)
			{
				if (rank >= reward.RankMin && rank <= reward.RankMax)
				{
					return reward;
				}
			}
			return null;
		}

		public ConfArenaShop GetArenaShopItem(int shopItemId) { return Find(m_arenaShop, shopItemId); }

		public ConfArenaHighestRankReward GetArenaHighestRankReward(int arenaRank) { return Find(m_arenaHighestRankReward, arenaRank); }

		public ConfVIPPrivilege GetVIPPrivilege(int vipLevel) { return Find(m_vipPrivilege, vipLevel); }

		/// <summary>
		/// A card of the sub star and profession (Invalid: any) that is not excluded, or null.
		/// </summary>
		public ConfCardInfo GetRandomCardByCondition(int subStar, ProfessionType profType, List<int> excludeCardId, Random rd)
		{
			var candidates = new List<ConfCardInfo>();
			foreach (ConfCardInfo card in m_card.Values)
			{
				// Sub star must match exactly. Profession must match unless profType is Invalid.
				// An id listed in excludeCardId is skipped, and a null list excludes nothing.
				if (card.SubStar == subStar && (profType == ProfessionType.Invalid || card.ProfessionType == profType)
					&& (excludeCardId == null || !excludeCardId.Contains(card.CardId)))
				{
					candidates.Add(card);
				}
			}
			// Picks one candidate uniformly with the caller's generator. Returns null when none
			// qualify, so rd.Next is never called with 0.
			return candidates.Count == 0 ? null : candidates[rd.Next(candidates.Count)];
		}

		public ConfEquip GetEquipInfo(int equipId) { return Find(m_equip, equipId); }

		public ConfEquipEnhanceCost GetEquipEnhanceCost(int enhanceLevel) { return Find(m_equipEnhanceCost, enhanceLevel); }

		public ConfEquipReformTemplate GetEquipReformTemplate(int templateId) { return Find(m_equipReformTemplate, templateId); }

		public ConfAdvancedEquipReformPropertyInfo GetAdvancedEquipReformPropertyInfo(EquipReformPropertyId propertyId) { return Find(m_advancedReform, propertyId); }

		public ConfNormalEquipReformPropertyInfo GetNormalEquipReformPropertyInfo(EquipReformPropertyId propertyId) { return Find(m_normalReform, propertyId); }

		/// <summary>
		/// An id without a row gives a row holding defaultValue.
		/// </summary>
		public ConfStringTable GetStringTableInfo(string id, string defaultValue = "")
		{
			// A null id is checked here because the dictionary throws on a null key.
			ConfStringTable row = id == null ? null : Find(m_stringTable, id);
			// The fallback row is built new on each call and never stored. It keeps the requested
			// id. Example: missing id X with defaultValue ? gives ID X and Value ?.
			return row ?? new ConfStringTable { ID = id, Value = defaultValue };
		}

		/// <summary>
		/// Zero-based position in file order; out of range gives null.
		/// </summary>
		public ConfBattleTeamSlotUnlock GetBattleTeamSlotUnlock(int index) { return At(m_battleTeamSlotUnlock, index); }

		public ConfKongfu GetKongfuInfo(int kongfuId) { return Find(m_kongfu, kongfuId); }

		public ConfKongfuEnhanceTemplate GetKongfuEnhanceTemplate(int templateId) { return Find(m_kongfuEnhanceTemplate, templateId); }

		/// <summary>
		/// Exp[star - 1] of the level's row; 0 without a value.
		/// </summary>
		public uint GetKongfuLevelUpExp(int level, byte star)
		{
			ConfKongfuLevelUpExp row = Find(m_kongfuLevelUpExp, level);
			// star is one-based: star 1 reads Exp[0]. Example: with three Exp values, star 3 reads
			// Exp[2], while star 4, star 0 or a missing level give 0.
			return row != null && star >= 1 && star <= row.Exp.Count ? row.Exp[star - 1] : 0;
		}

		public ConfKongfuReformCost GetKongfuReformCost(int costId) { return Find(m_kongfuReformCost, costId); }

		public ConfKongfuReformTemplate GetKongfuReformTemplate(int templateId) { return Find(m_kongfuReformTemplate, templateId); }

		public ConfArenaFightStaticReward GetArenaFightStaticReward(int level) { return Find(m_arenaFightReward, level); }

		/// <summary>
		/// Picks by Weight among the rows of the highest Level not above level.
		/// </summary>
		public ConfPVPRandomDropLevelBase GetPVPRandomDrop(int level, Random rand)
		{
			// int.MinValue means no base level found yet. The loop keeps the largest Level at or
			// below the requested level, so the result does not depend on file order.
			int baseLevel = int.MinValue;
			foreach (ConfPVPRandomDropLevelBase row in m_pvpRandomDrop)
			{
				if (row.Level <= level && row.Level > baseLevel)
				{
					baseLevel = row.Level;
				}
			}
			// Draws by Weight among rows at that base level only. Example: rows at levels 1, 10
			// and 20 with level 15 give base 10. If every row is above level, no row matches and
			// the result is null.
			return PickByWeight(m_pvpRandomDrop.FindAll(r => r.Level == baseLevel), r => r.Weight, rand);
		}

		public ConfKongfuFightStaticReward GetKongfuFightStaticReward(int level) { return Find(m_kongfuFightReward, level); }

		public ConfProfessionSkillBall GetProfessionSkillBall(ProfessionType profession) { return Find(m_professionSkillBall, profession); }

		public Dictionary<int, ConfKongfuRobNPCInfo> GetKongfuRobNpcInfoMap() { return m_kongfuRobNpc; }

		public ConfMysteryShop GetMysteryShopItem(int shopItemId) { return Find(m_mysteryShop, shopItemId); }

		public ConfActiveInstanceInfo GetActiveInstanceInfo(int instanceId) { return Find(m_activeInstance, instanceId); }

		/// <summary>
		/// The bonuses with StartTime &lt;= now &lt; EndTime, keyed by id.
		/// </summary>
		public List<KeyValuePair<int, ConfActiveInstanceBonus>> GetActiveInstanceBonus(DateTime now)
		{
			var result = new List<KeyValuePair<int, ConfActiveInstanceBonus>>();
			foreach (var pair in m_activeInstanceBonus)
			{
				// Half-open window: active from StartTime inclusive to EndTime exclusive, so at
				// exactly EndTime the bonus is already over. Every active bonus is returned, so
				// there may be several.
				if (pair.Value.StartTime <= now && now < pair.Value.EndTime)
				{
					result.Add(pair);
				}
			}
			return result;
		}

		/// <summary>
		/// Keys are GachaType values as ints, matching the cast in Load.
		/// </summary>
		public ConfGachaInfo GetGachaInfo(int gachaType) { return Find(m_gacha, gachaType); }

		public ConfMallRecharge GetMallRechargeInfo(int rechargeId) { return Find(m_mallRecharge, rechargeId); }

		public ConfPropertiesNameInfo GetPropertiesNameInfo(PropertiesId id) { return Find(m_propertiesName, id); }

		public IEnumerable<KeyValuePair<int, ConfMallRecharge>> GetMallRechargeMap() { return m_mallRecharge; }

		public IEnumerable<KeyValuePair<int, ConfFirstRechargeGiftBox>> GetFirstRechargeGfitBoxMap() { return m_firstRechargeGiftBox; }

		public IEnumerable<KeyValuePair<int, ConfSignInInfo>> GetSignInInfoMap() { return m_signIn; }

		public ConfSignInInfo GetSignInInfo(Int32 day) { return Find(m_signIn, day); }

		/// <summary>
		/// The cast matches the int key chosen for this table in Load.
		/// </summary>
		public ConfDailyTaskInfo GetDailyTaskInfo(DailyTaskType taskType) { return Find(m_dailyTask, (int)taskType); }

		public IEnumerable<KeyValuePair<int, ConfDailyTaskInfo>> GetDailyTaskInfoMap() { return m_dailyTask; }

		/// <summary>
		/// Zero-based index into file order; out of range gives null.
		/// </summary>
		public ConfDailyTaskBonusBox GetDailyTaskBonusBox(int boxIndex) { return At(m_dailyTaskBonusBox, boxIndex); }

		public ConfJuxianzhuangInstanceInfo GetJuxianzhuangInstanceInfo(int instanceId) { return Find(m_juxianzhuangInstance, instanceId); }

		public ConfRechargeActiveInfo GetRechargeActiveInfoByTime(DateTime now)
		{
			foreach (ConfRechargeActiveInfo info in m_rechargeActive.Values)
			{
				// Same half-open window, but only the first match in dictionary order is returned;
				// overlapping events still yield one, and no active event gives null.
				if (info.StartTime <= now && now < info.EndTime)
				{
					return info;
				}
			}
			return null;
		}

		public ConfRechargeActiveInfo GetRechargeActiveInfoById(int activeId) { return Find(m_rechargeActive, activeId); }

		public List<ConfRechargeActiveRewardInfo> GetRechargeActiveRewardList(int activeId)
		{
			// FindAll returns a new list that is empty when no reward has this ActiveId; the rows
			// keep file order.
			return m_rechargeActiveReward.FindAll(r => r.ActiveId == activeId);
		}

		public ConfMailInfo GetMailInfo(int configId) { return Find(m_mail, configId); }

		/// <summary>
		/// Draws by Weight over the whole table; null for an empty table or a total weight of zero
		/// or less.
		/// </summary>
		public ConfTimeRewardDropInfo GetTimeRewardDropInfo(Random rand) { return PickByWeight(m_timeRewardDrop, r => r.Weight, rand); }

		/// <summary>
		/// The row of the highest BuyCount not above buyCount, so the last row prices every later
		/// purchase.
		/// </summary>
		public ConfStrengthEnergySupplement GetStrengthEnergySupplement(int buyCount)
		{
			ConfStrengthEnergySupplement result = null;
			foreach (ConfStrengthEnergySupplement row in m_strengthEnergySupplement)
			{
				// Keeps the row with the largest BuyCount not above buyCount. Because the
				// comparison is strict, the first of two rows with equal BuyCount wins. Example:
				// rows 0, 5 and 10 with buyCount 7 give row 5, and 12 gives row 10. If every row
				// is above buyCount, the result is null.
				if (row.BuyCount <= buyCount && (result == null || row.BuyCount > result.BuyCount))
				{
					result = row;
				}
			}
			return result;
		}

		public ConfMainSceneUIFunctionLevelRequirement GetMainSceneUIFunctionLevelRequirement(UIFunctionType functionType) { return Find(m_functionLevel, functionType); }

		public IEnumerable<KeyValuePair<UIFunctionType, ConfMainSceneUIFunctionLevelRequirement>> GetMainSceneUIFunctionLevelRequirementMap() { return m_functionLevel; }

		public ConfSystemAnnouncement GetSystemAnnouncement(int id) { return Find(m_systemAnnouncement, id); }

		/// <summary>
		/// The content of the first ClientOnly announcement, empty without one.
		/// </summary>
		public string GetClientOnlySystemAnnouncement()
		{
			foreach (ConfSystemAnnouncement row in m_systemAnnouncement.Values)
			{
				// Only the first ClientOnly row in dictionary order is used; any later ones are
				// ignored.
				if (row.ClientOnly)
				{
					return row.Content;
				}
			}
			return string.Empty;
		}

		public ConfTimeLimitedGachaInfo GetCurrentTimeLimitedGachaInfo(DateTime now)
		{
			// The first row in file order whose half-open window holds now, or null.
			return m_timeLimitedGacha.Find(r => r.StartTime <= now && now < r.EndTime);
		}

		public ConfTimeLimitedGachaReward GetTimeLimitedGachaReward(int rank) { return Find(m_timeLimitedGachaReward, rank); }

		public IEnumerable<KeyValuePair<int, ConfTimeLimitedGachaReward>> GetAllTimeLimitedGachaRewardInfo() { return m_timeLimitedGachaReward; }

		public IEnumerable<KeyValuePair<int, ConfUserGuideData>> GetUserGuideDataDict() { return m_userGuide; }

		public ConfUserGuideData GetUserGuideById(int userGuideId) { return Find(m_userGuide, userGuideId); }

		/// <summary>
		/// A random family name followed by a random given name.
		/// </summary>
		public string GetRandomName()
		{
			// The two parts are drawn independently: family names come from rows with a non-empty
			// FamilyName, and given names from rows with a non-empty GivenName, so one row may
			// supply either or both.
			List<ConfRandomName> family = m_randomName.FindAll(r => !string.IsNullOrEmpty(r.FamilyName));
			List<ConfRandomName> given = m_randomName.FindAll(r => !string.IsNullOrEmpty(r.GivenName));
			// An empty subset adds an empty part. The draw uses the loader's own m_random, not a
			// caller's generator, so results cannot be replayed from a seed.
			return (family.Count == 0 ? string.Empty : family[m_random.Next(family.Count)].FamilyName)
				+ (given.Count == 0 ? string.Empty : given[m_random.Next(given.Count)].GivenName);
		}

		public int GetMaxVipLevel()
		{
			// Same scan as GetMaxPlayerLevel: the highest key, or 0 for an empty table.
			int max = 0;
			foreach (int level in m_vipPrivilege.Keys)
			{
				max = Math.Max(max, level);
			}
			return max;
		}

		public List<ConfKongfu> GetKeepExistKongfuList(bool isAlwaysExist = true)
		{
			var result = new List<ConfKongfu>();
			foreach (ConfKongfu kongfu in m_kongfu.Values)
			{
				// Exact match on the flag: the default true returns kongfu whose flag is set,
				// false returns the rest, so the two calls together cover the table.
				if (kongfu.IsFragmentKeepExsit == isAlwaysExist)
				{
					result.Add(kongfu);
				}
			}
			return result;
		}

		public IEnumerable<KeyValuePair<int, ConfPlayerLevelProfit>> GetAllPlayerLevelProfitInfo() { return m_playerLevelProfit; }

		public ConfPlayerLevelProfit GetPlayerLevelProfitInfoByIndex(int index) { return Find(m_playerLevelProfit, index); }

		public ConfTreasureHuntInfo GetTreasureHuntInfoByTime(DateTime now)
		{
			// The first row in file order whose half-open window holds now, or null.
			return m_treasureHunt.Find(r => r.StartTime <= now && now < r.EndTime);
		}

		public ConfTreasureHuntCheckerboardInfo GetTreasureHuntCheckerboardInfoById(int id) { return Find(m_treasureHuntCheckerboard, id); }

		public ConfTreasureHuntMapCircleInfo GetTreasureHuntMapCircleInfoById(int id) { return Find(m_treasureHuntMapCircle, id); }

		public ConfTreasureHuntMapCircleGroupInfo GetTreasureHuntMapCircleGroupInfoById(int id) { return Find(m_treasureHuntMapCircleGroup, id); }

		/// <summary>
		/// The SortId of the treasure hunt square holding the item, 0 when no square does.
		/// </summary>
		public int GetSortIdByItemInfo(ItemType type, int id)
		{
			foreach (ConfTreasureHuntCheckerboardInfo row in m_treasureHuntCheckerboard.Values)
			{
				// The first square in dictionary order whose ItemType and ItemId both match. A
				// return of 0 also covers a matching square whose SortId is 0.
				if (row.ItemType == type && row.ItemId == id)
				{
					return row.SortId;
				}
			}
			return 0;
		}

		/// <summary>
		/// Typed as a sequence, but it is still the stored dictionary, not a copy.
		/// </summary>
		public IEnumerable<KeyValuePair<int, ConfPveInstanceInfo>> GetPveInstanceInfoMap() { return m_pveInstance; }

		public Dictionary<int, ConfArenaReward> GetArenaRewardMap() { return m_arenaReward; }

		public Dictionary<int, ConfArenaShop> GetArenaShopMap() { return m_arenaShop; }

		public Dictionary<int, ConfVIPPrivilege> GetVIPPrivilegeMap() { return m_vipPrivilege; }

		public Dictionary<int, ConfKongfu> GetKongfuMap() { return m_kongfu; }

		public Dictionary<int, ConfEquip> GetEquipMap() { return m_equip; }

		/// <summary>
		/// Set by Load and read by Rows on every table read; null before Load.
		/// </summary>
		private Func<string, string> m_readTable;
		/// <summary>
		/// One generator per loader, used only by GetRandomName; every other random pick takes the
		/// caller's Random.
		/// </summary>
		private readonly Random m_random = new Random();
		/// <summary>
		/// Each table field is null until Load assigns it, and the getters do not check, so calling
		/// a getter before Load throws.
		/// </summary>
		private Dictionary<int, ConfActiveInstanceInfo> m_activeInstance;
		private Dictionary<int, ConfActiveInstanceBonus> m_activeInstanceBonus;
		private Dictionary<int, ConfActiveSkillInfo> m_activeSkill;
		private Dictionary<int, ConfAIInfo> m_ai;
		private Dictionary<EquipReformPropertyId, ConfAdvancedEquipReformPropertyInfo> m_advancedReform;
		private Dictionary<EquipReformPropertyId, ConfNormalEquipReformPropertyInfo> m_normalReform;
		private Dictionary<int, ConfArenaFightStaticReward> m_arenaFightReward;
		private Dictionary<int, ConfKongfuFightStaticReward> m_kongfuFightReward;
		private Dictionary<int, ConfArenaHighestRankReward> m_arenaHighestRankReward;
		private Dictionary<int, ConfArenaNPCInfo> m_arenaNpc;
		private Dictionary<int, ConfArenaReward> m_arenaReward;
		private Dictionary<int, ConfArenaShop> m_arenaShop;
		private Dictionary<int, ConfMysteryShop> m_mysteryShop;
		private Dictionary<int, ConfAvatarInfo> m_avatar;
		private Dictionary<int, ConfBattleInfo> m_battle;
		private List<ConfBattleTeamSlotUnlock> m_battleTeamSlotUnlock;
		private Dictionary<int, ConfBattleWaveInfo> m_battleWave;
		private Dictionary<int, ConfBattleWaveMonsterInfo> m_battleWaveMonster;
		private Dictionary<int, ConfBufInfo> m_buf;
		private Dictionary<int, ConfCardEvolutionCost> m_cardEvolutionCost;
		private Dictionary<int, ConfCardEvolutionLevelInfo> m_cardEvolutionLevel;
		private Dictionary<int, ConfCardEvolutionTemplate> m_cardEvolutionTemplate;
		private Dictionary<int, ConfCardInfo> m_card;
		private Dictionary<int, ConfCardLevelInfo> m_cardLevel;
		private Dictionary<int, ConfCardOverFlyLevelInfo> m_cardOverFlyLevel;
		private Dictionary<int, ConfCardPictureInfo> m_cardPicture;
		private Dictionary<ProfessionType, ConfCardProfessionInfo> m_cardProfession;
		private Dictionary<int, ConfCardSellBasicInfo> m_cardSellBasic;
		private Dictionary<int, ConfCommonAnimationInfo> m_commonAnimation;
		private Dictionary<ConfigableConstId, ConfConfigableConst> m_configableConst;
		private List<ConfDailyTaskBonusBox> m_dailyTaskBonusBox;
		private Dictionary<int, ConfDailyTaskInfo> m_dailyTask;
		private Dictionary<int, ConfDemoPVPEnemy> m_demoPvpEnemy;
		private Dictionary<int, ConfEquip> m_equip;
		private Dictionary<int, ConfEquipEnhanceCost> m_equipEnhanceCost;
		private Dictionary<int, ConfEquipReformTemplate> m_equipReformTemplate;
		private Dictionary<int, ConfFirstRechargeGiftBox> m_firstRechargeGiftBox;
		private Dictionary<int, ConfFlyObjectInfo> m_flyObject;
		private Dictionary<int, ConfGachaInfo> m_gacha;
		private Dictionary<int, ConfItem> m_item;
		private Dictionary<int, ConfJuxianzhuangInstanceInfo> m_juxianzhuangInstance;
		private Dictionary<int, ConfKongfu> m_kongfu;
		private Dictionary<int, ConfKongfuEnhanceTemplate> m_kongfuEnhanceTemplate;
		private Dictionary<int, ConfKongfuLevelUpExp> m_kongfuLevelUpExp;
		private Dictionary<int, ConfKongfuReformCost> m_kongfuReformCost;
		private Dictionary<int, ConfKongfuReformTemplate> m_kongfuReformTemplate;
		private Dictionary<int, ConfKongfuRobNPCInfo> m_kongfuRobNpc;
		private Dictionary<int, ConfMailInfo> m_mail;
		private Dictionary<UIFunctionType, ConfMainSceneUIFunctionLevelRequirement> m_functionLevel;
		private Dictionary<int, ConfMainUIDialogInfo> m_mainUIDialog;
		private Dictionary<int, ConfMallRecharge> m_mallRecharge;
		private Dictionary<int, ConfMonsterInfo> m_monster;
		private Dictionary<int, ConfNPCTemplate> m_npcTemplate;
		private Dictionary<int, ConfNPCEquipTemplate> m_npcEquipTemplate;
		private Dictionary<int, ConfNPCKongfuTemplate> m_npcKongfuTemplate;
		private List<ConfPVPRandomDropLevelBase> m_pvpRandomDrop;
		private Dictionary<int, ConfPassiveSkillInfo> m_passiveSkill;
		private Dictionary<int, ConfPlayerLevelInfo> m_playerLevel;
		private Dictionary<int, ConfPlayerLevelProfit> m_playerLevelProfit;
		private Dictionary<ProfessionType, ConfProfessionSkillBall> m_professionSkillBall;
		private Dictionary<int, ConfPropertiesGrowsTemplate> m_propertiesGrows;
		private Dictionary<PropertiesId, ConfPropertiesNameInfo> m_propertiesName;
		private Dictionary<int, ConfPveInstanceInfo> m_pveInstance;
		private Dictionary<int, ConfPveLevelInfo> m_pveLevel;
		private Dictionary<int, ConfPveLevelListInfo> m_pveLevelList;
		private Dictionary<int, ConfRandomBox> m_randomBox;
		private Dictionary<int, ConfVIPRandomBoxInfo> m_vipRandomBox;
		private List<ConfRandomName> m_randomName;
		private Dictionary<int, ConfRechargeActiveInfo> m_rechargeActive;
		private List<ConfRechargeActiveRewardInfo> m_rechargeActiveReward;
		private Dictionary<int, ConfSignInInfo> m_signIn;
		private Dictionary<int, ConfStaticBox> m_staticBox;
		private List<ConfStrengthEnergySupplement> m_strengthEnergySupplement;
		private Dictionary<string, ConfStringTable> m_stringTable;
		private Dictionary<int, ConfSystemAnnouncement> m_systemAnnouncement;
		private List<ConfTimeLimitedGachaInfo> m_timeLimitedGacha;
		private Dictionary<int, ConfTimeLimitedGachaReward> m_timeLimitedGachaReward;
		private List<ConfTimeRewardDropInfo> m_timeRewardDrop;
		private List<ConfTreasureHuntInfo> m_treasureHunt;
		private Dictionary<int, ConfTreasureHuntCheckerboardInfo> m_treasureHuntCheckerboard;
		private Dictionary<int, ConfTreasureHuntMapCircleInfo> m_treasureHuntMapCircle;
		private Dictionary<int, ConfTreasureHuntMapCircleGroupInfo> m_treasureHuntMapCircleGroup;
		private Dictionary<int, ConfUserGuideData> m_userGuide;
		private Dictionary<int, ConfVIPPrivilege> m_vipPrivilege;
	}
}
