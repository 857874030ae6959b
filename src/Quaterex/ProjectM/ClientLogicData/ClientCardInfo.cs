/*
 * Builds the client view of one owned card from a server record. Per-instance state (level, exp,
 * evolution and overfly levels, lock) sits on the CardInfo base, and the config rows this class
 * needs are cached: picture, profession skill ball, evolution and overfly templates, and the
 * star-based sell price. At construction, each evolution and overfly stage's cost is also
 * flattened into per-stage item and card tallies. InitEquip and InitKongfu attach slots later and
 * link each piece back to this card, and ClearForLeaveBattleTeam undoes that link. Other methods
 * answer UI queries from config, or preview the next stage's stats by briefly raising a level.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端卡牌信息类
    public class ClientCardInfo : CardInfo
    {
        /// <summary>
        /// int.MaxValue means the card holds no battle-team slot; ClearForLeaveBattleTeam sets it
        /// back to that value.
        /// </summary>
        public int BattleTeamSlotIndex = int.MaxValue;
        //装备信息
        public List<ClientEquipInfo> equipList = new List<ClientEquipInfo>();
        //功法信息
        public List<ClientKongfuInfo> kongfuList = new List<ClientKongfuInfo>();

        /// <summary>
        /// Keyed by zero-based stage index, then item id, mapping to the total count that stage
        /// needs; filled once by CalcEvolultionNeedThings in the constructor.
        /// </summary>
        public Dictionary<int, Dictionary<int, uint>> evolutionNeedItems = new Dictionary<int, Dictionary<int, uint>>();
        /// <summary>
        /// Uses the same stage-index keying as evolutionNeedItems, but counts cards, including
        /// copies of this card itself taken from SelfCardNum.
        /// </summary>
        public Dictionary<int, Dictionary<int, uint>> evolutionNeedCards = new Dictionary<int, Dictionary<int, uint>>();
        //超飞需求的道具和卡牌
        public Dictionary<int, Dictionary<int, uint>> overflyNeedItems = new Dictionary<int, Dictionary<int, uint>>();
        //超飞需求的卡牌
        public Dictionary<int, Dictionary<int, uint>> overflyNeedCards = new Dictionary<int, Dictionary<int, uint>>();

        /// <summary>
        /// The card id is narrowed to ushort for the base constructor. Instance fields are copied
        /// before InitializeWithInstanceData runs, and the config rows are then looked up from
        /// ConfCardInfo. Both templates must be assigned before CalcEvolultionNeedThings and
        /// CalcOverflyNeedThings, because those methods iterate the templates' cost-id lists.
        /// </summary>
        public ClientCardInfo(ProCardInfo proCardInfo)
            : base((ushort)proCardInfo.CardId)
        {
            CardInstanceId = proCardInfo.InstanceId;
            Level = (ushort)proCardInfo.Level;
            Exp = proCardInfo.Exp;
            EvolutionLevel = (ushort)proCardInfo.EvolutionLevel;
            OverFlyLevel = (ushort)proCardInfo.OverFlyLevel;
            IsLock = proCardInfo.IsLock;
            InitializeWithInstanceData();

            confCardPictureInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(ConfCardInfo.CardPictureId);
            confProfessionSkillBall = LogicDataHelper.ConfigDataLoader.GetProfessionSkillBall(ConfCardInfo.ProfessionType);
            confCardEvolutionTemplate = LogicDataHelper.ConfigDataLoader.GetCardEvoutionTemplate(ConfCardInfo.EvolutionTemplateId);
            // The overfly template comes from the same evolution-template lookup, so it has the
            // same shape and its own EvolutionCostIdList.
            confCardOverFlyTemplate = LogicDataHelper.ConfigDataLoader.GetCardEvoutionTemplate(ConfCardInfo.OverFlyTemplateId);
            // The sell base price is chosen by the card's star value, not by its id.
            confCardSellBasicInfo = LogicDataHelper.ConfigDataLoader.GetCardSellBasicInfo(ConfCardInfo.Star);
            CalcEvolultionNeedThings();
            CalcOverflyNeedThings();
        }

        /// <summary>
        /// Keeps one entry per slot, in the given order. A real piece is marked equipped and owned
        /// by this card; a null entry or one with EquipId 0 becomes a null placeholder, so list
        /// indexes still match slot positions. Entries are appended, and the input array,
        /// placeholders included, is also passed to InitCardEquip.
        /// </summary>
        public void InitEquip(System.Collections.Generic.List<ClientEquipInfo> list)
        {
            foreach (var equip in list)
            {
                if (equip != null && equip.EquipId != 0)
                {
                    equip.IsEquip = true;
                    equip.OwnerCard = this;
                    equipList.Add(equip);
                }
                else
                {
                    //代表是个空的格子
                    equipList.Add(null);
                }
            }
            //表现层装备
            InitCardEquip(list.ToArray());
        }

        /// <summary>
        /// Mirrors InitEquip for kongfu: a null entry or KongfuId 0 becomes a null slot
        /// placeholder, so the indexes from GetEquippedKongfuIndex are slot positions.
        /// </summary>
        public void InitKongfu(System.Collections.Generic.List<ClientKongfuInfo> list)
        {
            foreach (var kongfu in list)
            {
                if (kongfu != null && kongfu.KongfuId != 0)
                {
                    kongfu.IsEquip = true;
                    kongfu.OwnerCard = this;
                    kongfuList.Add(kongfu);
                }
                else
                {
                    //代表是个空的格子
                    kongfuList.Add(null);
                }
            }
            //表现层装备
            InitCardKongfu(list.ToArray());
        }
        //只能在CardInfoUtil.LeaveCurrentBattleTeam中调用
        public void ClearForLeaveBattleTeam()
        {
            // Each non-null piece is unlinked from this card before both lists are emptied, so no
            // piece keeps pointing at a card that left the team. ClearCardEquipAndKongfu is then
            // called for the side set up by InitCardEquip and InitCardKongfu.
            BattleTeamSlotIndex = int.MaxValue;

            equipList.ForEach((ClientEquipInfo c) =>
            {
                if (c != null)
                {
                    c.IsEquip = false;
                    c.OwnerCard = null;
                }
            });
            equipList.Clear();

            kongfuList.ForEach((ClientKongfuInfo c) =>
            {
                if (c != null)
                {
                    c.IsEquip = false;
                    c.OwnerCard = null;
                }
            });
            kongfuList.Clear();

            ClearCardEquipAndKongfu();
        }

        /// <summary>
        /// Returns the first slot index that holds this kongfu id, or null if none does; null
        /// placeholders are skipped.
        /// </summary>
        public int? GetEquippedKongfuIndex(int kongfuId)
        {
            int? result = null;
            for (int i = 0; i < kongfuList.Count; i++)
            {
                if (kongfuList[i] != null && kongfuList[i].KongfuId == kongfuId)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The card's level cap is the player's bjLevel, not a per-card config value.
        /// </summary>
        internal int GetCurrentMaxLevel()
        {
            return GameClient.instance.playerContext.bjLevel;
        }

        /// <summary>
        /// There is one evolution stage per cost id in the template, so a list of 5 ids caps
        /// evolution at 5.
        /// </summary>
        internal int GetCurrentMaxEvolutionLevel()
        {
            return confCardEvolutionTemplate.EvolutionCostIdList.Count;
        }

        internal int GetCurrentMaxOverFlyLevel()
        {
            return confCardOverFlyTemplate.EvolutionCostIdList.Count;
        }

        /// <summary>
        /// Matches by CardInstanceId, so another copy of the same card id in the team does not
        /// count.
        /// </summary>
        internal bool IsInBattleTeam()
        {
            var curPlayerBattleList = GameClient.instance.playerContext.battleTeamCardList;
            foreach (ClientCardInfo item in curPlayerBattleList)
            {
                if (item.CardInstanceId == CardInstanceId)
                {
                    return true;
                }
            }
            return false;
        }

        internal string GetCardLongPicPath()
        {
            return confCardPictureInfo.LongPicRes;
        }

        internal string GetCardCutScenePath()
        {
            return confCardPictureInfo.BattleCutInRes;
        }

        internal string GetCardNormalPicPath()
        {
            return confCardPictureInfo.NormalPicRes;
        }

        internal string GetCardProfessionName()
        {
            return ConfCardProfessionInfo.ProfessionName;
        }

        internal string GetActiveSkillName()
        {
            return ConfActiveSkillInfo.SkillName;
        }

        internal string GetActiveSkillDesc()
        {
            return ConfActiveSkillInfo.SkillDesc;
        }

        /// <summary>
        /// A config value of Invalid falls back to Slash, so callers always get a usable process
        /// type.
        /// </summary>
        internal Quaterex.ProjectM.Config.FightProcessType GetActiveSkillProcessType()
        {
            if (ConfActiveSkillInfo.CastingProcessType == Quaterex.ProjectM.Config.FightProcessType.Invalid)
            {
                return Quaterex.ProjectM.Config.FightProcessType.Slash;
            }
            return ConfActiveSkillInfo.CastingProcessType;
        }

        internal string GetSkillBallPicPath()
        {
            return confProfessionSkillBall.SkillBallPath;
        }

        internal int GetSkillBallCostCount()
        {
            return ConfActiveSkillInfo.Cost;
        }

        /// <summary>
        /// Experience still needed at the current level: the level row's Exp minus current Exp, for
        /// example 500 - 320 = 180.
        /// </summary>
        internal int GetCurrentLevelUpNeedLegacy()
        {
            var maxExp = GetCurrentLevelMaxExp();
            return maxExp - Exp;
        }

        internal int GetCurrentLevelMaxExp()
        {
            ConfCardLevelInfo currLevelInfo = LogicDataHelper.ConfigDataLoader.GetCardLevelInfo(Level);
            return currLevelInfo.Exp;
        }

        /// <summary>
        /// The passive skill at index i unlocks at evolution level i + 1, and its display icon
        /// switches to the unlocked one once EvolutionLevel reaches that level. Ids with no config
        /// row are skipped without shifting later unlock levels: if index 1 is missing, index 2
        /// still unlocks at 3.
        /// </summary>
        internal List<CardPassiveSkillDataEntry> GetPassiveSkillList()
        {
            List<CardPassiveSkillDataEntry> list = new List<CardPassiveSkillDataEntry>();

            for (int i = 0; i < ConfCardInfo.PassiveSkillIds.Count; ++i)
            {
                var skillInfo = LogicDataHelper.ConfigDataLoader.GetPassiveSkillInfo(ConfCardInfo.PassiveSkillIds[i]);
                if (skillInfo == null)
                {
                    continue;
                }

                var unlockEvolution = i + 1;
                CardPassiveSkillDataEntry entry = new CardPassiveSkillDataEntry();
                entry.skillId = skillInfo.PassiveSkillId;
                entry.skilldescription = skillInfo.SkillDesc;
                entry.skillName = skillInfo.SkillName;
                entry.unlockEvolution = unlockEvolution;
                entry.skillIconPath = EvolutionLevel >= unlockEvolution ? skillInfo.SkillUnlockIcon : skillInfo.SkillLockIcon;
                entry.skillIconPathUnLock = skillInfo.SkillUnlockIcon;
                list.Add(entry);
            }
            return list;
        }
        //得到累计获得的整个的经验值
        public int GetTotalCardExp()
        {
            // Adds the full Exp of every lower level to the current Exp. At Level 3 with Exp 50
            // this is 50 + row(2).Exp + row(1).Exp; at Level 1 the loop does not run.
            ushort tLevel = (ushort)(Level - 1);
            int exp = Exp;
            while (tLevel > 0)
            {
                ConfCardLevelInfo levelInfo = LogicDataHelper.ConfigDataLoader.GetCardLevelInfo(tLevel);
                exp += levelInfo.Exp;
                --tLevel;
            }
            return exp;
        }

        internal string GetCardDescription()
        {
            return ConfCardInfo.CharacterDesc;
        }
        //角色职业
        internal ProfessionType GetCardProfession()
        {
            return (ProfessionType)ConfCardProfessionInfo.ProfessionType;
        }
        //获得下一级的属性，如果已经最大等级，则根据当前等级计算属性
        internal bool GetNextLevelProperties(out int hpMax, out int attack)
        {
            // Returns true with the current stats when Level already equals the cap. Otherwise
            // Level is raised by one only while HPMax and Attack are read, then restored, and
            // false is returned.
            if (Level == GetCurrentMaxLevel())
            {
                //已经达到历史最大等级
                hpMax = HPMax;
                attack = Attack;
                return true;
            }
            else
            {
                Level++;
                hpMax = HPMax;
                attack = Attack;
                Level--;
                return false;
            }
        }
        //获得下一级的属性，如果已经最大进化，则根据当前等级计算属性
        internal bool GetNextEvolutionLevelProperties(out int hpMax, out int attack)
        {
            // The cap here is the template's stage count from GetCurrentMaxEvolutionLevel.
            if (EvolutionLevel == GetCurrentMaxEvolutionLevel())
            {
                //已经达到历史最大等级
                hpMax = HPMax;
                attack = Attack;
                return true;
            }
            else
            {
                // Same temporary bump and restore as GetNextLevelProperties, applied to
                // EvolutionLevel.
                EvolutionLevel++;
                hpMax = HPMax;
                attack = Attack;
                EvolutionLevel--;
                return false;
            }
        }
        //获得下一级的属性，如果已经最大藏飞，则根据当前等级计算属性
        internal bool GetNextOverFlyLevelProperties(out int hpMax, out int attack)
        {
            // Same pattern for OverFlyLevel, capped by the overfly template's stage count.
            if (OverFlyLevel == GetCurrentMaxOverFlyLevel())
            {
                //已经达到历史最大等级
                hpMax = HPMax;
                attack = Attack;
                return true;
            }
            else
            {
                OverFlyLevel++;
                hpMax = HPMax;
                attack = Attack;
                OverFlyLevel--;
                return false;
            }
        }
        //获取进化与下一级的消耗信息
        internal ConfCardEvolutionCost GetEvolutionCostInfo()
        {
            // The next stage's cost is read at index EvolutionLevel. At level 2 with 3 cost ids it
            // reads the third id; at level 3 the check fails and null is returned, meaning the
            // card is fully evolved.
            int evlutionLevel = EvolutionLevel + 1;
            if (confCardEvolutionTemplate.EvolutionCostIdList.Count >= evlutionLevel)
            {
                return LogicDataHelper.ConfigDataLoader.GetCardEvolutionCost(confCardEvolutionTemplate
                    .EvolutionCostIdList[evlutionLevel - 1]);
            }
            return null;
        }

        internal ConfCardEvolutionCost GetOverflyCostInfo()
        {
            // Same next-stage lookup against the overfly template; returns null once OverFlyLevel
            // equals its stage count.
            int evlutionLevel = OverFlyLevel + 1;
            if (confCardOverFlyTemplate.EvolutionCostIdList.Count >= evlutionLevel)
            {
                return LogicDataHelper.ConfigDataLoader.GetCardEvolutionCost(confCardOverFlyTemplate
                    .EvolutionCostIdList[evlutionLevel - 1]);
            }
            return null;
        }

        /// <summary>
        /// For each stage index i, sums duplicate item ids and card ids within that stage's cost,
        /// then adds SelfCardNum under this card's own CardId. A cost id with no config row is
        /// logged, and stage i is left out of both dictionaries. Example: CardList with card 7 x1
        /// and card 7 x2, SelfCardNum 1 and CardId 5 gives {7: 3, 5: 1}.
        /// </summary>
        private void CalcEvolultionNeedThings()
        {
            for (int i = 0; i < confCardEvolutionTemplate.EvolutionCostIdList.Count; ++i)
            {
                int evlutionCostId = confCardEvolutionTemplate.EvolutionCostIdList[i];
                ConfCardEvolutionCost evlutionCost = LogicDataHelper.ConfigDataLoader.GetCardEvolutionCost(evlutionCostId);
                if (evlutionCost == null)
                {
                    Debug.LogError("The ConfCardEvolutionCost of id={0} is not exist!", evlutionCostId.ToString());
                    continue;
                }
                evolutionNeedItems[i] = new Dictionary<int, uint>();
                evolutionNeedCards[i] = new Dictionary<int, uint>();
                foreach (var item in evlutionCost.ItemList)
                {
                    if (evolutionNeedItems[i].ContainsKey(item.ItemId))
                    {
                        evolutionNeedItems[i][item.ItemId] += item.Num;
                    }
                    else
                    {
                        evolutionNeedItems[i][item.ItemId] = item.Num;
                    }
                }
                foreach (var card in evlutionCost.CardList)
                {
                    if (evolutionNeedCards[i].ContainsKey(card.CardId))
                    {
                        evolutionNeedCards[i][card.CardId] += card.Num;
                    }
                    else
                    {
                        evolutionNeedCards[i][card.CardId] = card.Num;
                    }
                }
                if (evlutionCost.SelfCardNum > 0)
                {
                    if (evolutionNeedCards[i].ContainsKey(CardId))
                    {
                        evolutionNeedCards[i][CardId] += evlutionCost.SelfCardNum;
                    }
                    else
                    {
                        evolutionNeedCards[i][CardId] = (uint)evlutionCost.SelfCardNum;
                    }
                }
            }
        }
        /// <summary>
        /// Same tally as CalcEvolultionNeedThings, built from the overfly template's cost ids and
        /// written into overflyNeedItems and overflyNeedCards.
        /// </summary>
        private void CalcOverflyNeedThings()
        {
            for (int i = 0; i < confCardOverFlyTemplate.EvolutionCostIdList.Count; ++i)
            {
                int evlutionCostId = confCardOverFlyTemplate.EvolutionCostIdList[i];
                ConfCardEvolutionCost evlutionCost = LogicDataHelper.ConfigDataLoader.GetCardEvolutionCost(evlutionCostId);
                if (evlutionCost == null)
                {
                    Debug.LogError("The ConfCardEvolutionCost of id={0} is not exist!", evlutionCostId.ToString());
                    continue;
                }
                overflyNeedItems[i] = new Dictionary<int, uint>();
                overflyNeedCards[i] = new Dictionary<int, uint>();
                foreach (var item in evlutionCost.ItemList)
                {
                    if (overflyNeedItems[i].ContainsKey(item.ItemId))
                    {
                        overflyNeedItems[i][item.ItemId] += item.Num;
                    }
                    else
                    {
                        overflyNeedItems[i][item.ItemId] = item.Num;
                    }
                }
                foreach (var card in evlutionCost.CardList)
                {
                    if (overflyNeedCards[i].ContainsKey(card.CardId))
                    {
                        overflyNeedCards[i][card.CardId] += card.Num;
                    }
                    else
                    {
                        overflyNeedCards[i][card.CardId] = card.Num;
                    }
                }
                if (evlutionCost.SelfCardNum > 0)
                {
                    if (overflyNeedCards[i].ContainsKey(CardId))
                    {
                        overflyNeedCards[i][CardId] += evlutionCost.SelfCardNum;
                    }
                    else
                    {
                        overflyNeedCards[i][CardId] = (uint)evlutionCost.SelfCardNum;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the requirement row for the current EvolutionLevel and returns its NeedCardLevel,
        /// or null when there is no row.
        /// </summary>
        internal int? GetEvolutionNeedLevel()
        {
            ConfCardEvolutionLevelInfo confCardEvolutionLevelInfo = LogicDataHelper.ConfigDataLoader.GetCardEvolutionLevelInfo(EvolutionLevel);
            if (confCardEvolutionLevelInfo == null)
            {
                return null;
            }
            return (int)confCardEvolutionLevelInfo.NeedCardLevel;
        }

        /// <summary>
        /// Reads the same row as GetEvolutionNeedLevel but returns its NeedCardFlyLevel.
        /// </summary>
        internal int? GetEvolutionNeedOverFlyLevel()
        {
            ConfCardEvolutionLevelInfo confCardEvolutionLevelInfo = LogicDataHelper.ConfigDataLoader.GetCardEvolutionLevelInfo(EvolutionLevel);
            if (confCardEvolutionLevelInfo == null)
            {
                return null;
            }
            return (int)confCardEvolutionLevelInfo.NeedCardFlyLevel;
        }

        /// <summary>
        /// These config rows are set once in the constructor and read by the getters above.
        /// </summary>
        internal ConfCardPictureInfo confCardPictureInfo { get; private set; }

        internal ConfProfessionSkillBall confProfessionSkillBall { get; private set; }

        internal ConfCardEvolutionTemplate confCardEvolutionTemplate { get; private set; }

        internal ConfCardEvolutionTemplate confCardOverFlyTemplate { get; private set; }

        internal ConfCardSellBasicInfo confCardSellBasicInfo { get; private set; }

        public int Star { get { return ConfCardInfo.Star; } }
        public int SubStar { get { return ConfCardInfo.SubStar; } }
        public string CardName { get { return ConfCardInfo.CharacterName; } }

        public bool IsLock { get; set; }
        //战力
        public int Power { get { return (Attack + HPMax) / 10; } }
        //出售获得的游戏币
        public int SellMoney { get { return ConfCardInfo.SellGameMoney + confCardSellBasicInfo.BasicGameMoney; } }
    }
}
