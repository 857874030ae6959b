/*
 * Models owned equipment and equipment fragments on the client. ClientEquipInfo is built from a
 * server record or copied from another instance, and ClientCardInfo sets its IsEquip and OwnerCard
 * when it is slotted. Stat helpers combine the config's initial value, grows-template growth times
 * an enhance level, and reform bonuses. CheckEnhanceable and CheckReformable return numeric codes
 * that the matching GetReason methods turn into string-table text. GetLinkList caches, per equip
 * id, the cards whose config links to it, and ClientEquipFragmentInfo compares collected fragments
 * with the config's combine count.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{

    //客户端装备信息
    public class ClientEquipInfo : EquipInfo
    {
        /// <summary>
        /// Set to true, along with OwnerCard, by ClientCardInfo.InitEquip; both are cleared by
        /// ClearForLeaveBattleTeam.
        /// </summary>
        public bool IsEquip;
        public ClientCardInfo OwnerCard;
        /// <summary>
        /// Reform values are copied field by field into a new EquipReformPropertyInfo, so the copy
        /// does not share the source's object, and ServerEquip is set to the new instance itself.
        /// IsEquip and OwnerCard are not copied, so a copy starts unequipped and ownerless.
        /// </summary>
        public ClientEquipInfo(ClientEquipInfo equip)
            : base(equip.InstanceId, equip.EquipId, equip.EnhanceLevel, null)
        {
            EnhanceGameMoney = equip.EnhanceGameMoney;
            ReformCount = equip.ReformCount;
            if (equip.ReformInfo != null)
            {
                ReformInfo = new EquipReformPropertyInfo();
                ReformInfo.HP = equip.ReformInfo.HP;
                ReformInfo.Attack = equip.ReformInfo.Attack;
                ReformInfo.DamageRecvAdd = equip.ReformInfo.DamageRecvAdd;
                ReformInfo.DamageAdd = equip.ReformInfo.DamageAdd;
            }

            ServerEquip = this;
        }
        /// <summary>
        /// Builds from a server record the same way; a null ReformInfo on the record leaves this
        /// equip without reform bonuses.
        /// </summary>
        public ClientEquipInfo(ProEquipInfo proInfo)
            : base(proInfo.InstanceId, proInfo.EquipId, proInfo.EnhanceLevel, null)
        {
            EnhanceGameMoney = proInfo.EnhanceGameMoney;
            ReformCount = proInfo.ReformCount;
            if (proInfo.ReformInfo != null)
            {
                ReformInfo = new EquipReformPropertyInfo();
                ReformInfo.HP = proInfo.ReformInfo.HP;
                ReformInfo.Attack = proInfo.ReformInfo.Attack;
                ReformInfo.DamageRecvAdd = proInfo.ReformInfo.DamageRecvAdd;
                ReformInfo.DamageAdd = proInfo.ReformInfo.DamageAdd;
            }

            ServerEquip = this;
        }

        public uint EnhanceGameMoney { get; set; }
        //装备洗炼次数
        public uint ReformCount { get; set; }

        /// <summary>
        /// Static cache from equip id to linked cards, shared by every instance and filled lazily
        /// by GetLinkList; nothing here removes entries.
        /// </summary>
        static Dictionary<int, List<ClientEquipLinkInfo>> EquipLinkMap = new Dictionary<int, List<ClientEquipLinkInfo>>();


        public bool IsEquiped()
        {
            return IsEquip;
        }

        public ClientCardInfo GetOwner()
        {
            return OwnerCard;
        }

        /// <summary>
        /// Weapon, Armor and Jewelry get their names from the string table; any other sub type
        /// returns null.
        /// </summary>
        internal string GetTypeName()
        {
            switch (ConfEquipInfo.SubType)
            {
                case EquipSubType.Weapon:
                    return LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Weapon", "ST:Weapon").Value;
                case EquipSubType.Armor:
                    return LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Armor", "ST:Armor").Value;
                case EquipSubType.Jewelry:
                    return LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Jewelry", "ST:Jewelry").Value;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Previews a stat at EnhanceLevel + 1: initial value plus growth times that level, plus
        /// any reform bonus. For example, InitPropertiesHP 100, PropertiesHPGrows 20 and
        /// EnhanceLevel 4 give 100 + 20 * 5 = 200 before reform. Damage ids come only from reform,
        /// and any other id gives 0.
        /// </summary>
        public int GetPropertiesByIdForNextEnhanceLevel(PropertiesId propertiesId)
        {
            int propertiesValue = 0;
            uint nextEnhanceLevel = EnhanceLevel + 1;
            switch (propertiesId)
            {
                case PropertiesId.HPAdd:
                    {
                        propertiesValue = ConfEquipInfo.InitPropertiesHP + GrowsTemplateConf.PropertiesHPGrows * (int)nextEnhanceLevel;
                        if (ReformInfo != null)
                        {
                            propertiesValue += ReformInfo.HP;
                        }
                    }
                    break;
                case PropertiesId.AttackAdd:
                    {
                        propertiesValue = ConfEquipInfo.InitPropertiesAttack + GrowsTemplateConf.PropertiesAttackGrows * (int)nextEnhanceLevel;
                        if (ReformInfo != null)
                        {
                            propertiesValue += ReformInfo.Attack;
                        }
                    }
                    break;
                case PropertiesId.DamageRecvAdd:
                    {
                        propertiesValue = 0;
                        if (ReformInfo != null)
                        {
                            propertiesValue += ReformInfo.DamageRecvAdd;
                        }
                    }
                    break;
                case PropertiesId.DamageAdd:
                    {
                        propertiesValue = 0;
                        if (ReformInfo != null)
                        {
                            propertiesValue += ReformInfo.DamageAdd;
                        }
                    }
                    break;
            }
            return propertiesValue;
        }

        /// <summary>
        /// The cost row is chosen by the current EnhanceLevel and the price within it by star, so a
        /// 3-star equip reads GameMoney[2]. A missing row, or a list shorter than Star, gives 0.
        /// </summary>
        public int GetEnhanceCost()
        {
            ConfEquipEnhanceCost enhanceCost = LogicDataHelper.ConfigDataLoader.GetEquipEnhanceCost((int)EnhanceLevel);
            if (enhanceCost != null && enhanceCost.GameMoney.Count >= Star)
            {
                return enhanceCost.GameMoney[Star - 1];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same formula as the next-level preview, but at the current EnhanceLevel and without
        /// reform; the damage ids always return 0.
        /// </summary>
        public int GetPropertiesByIdForWithOutReform(PropertiesId propertiesId)
        {
            int propertiesValue = 0;
            switch (propertiesId)
            {
                case PropertiesId.HPAdd:
                    {
                        propertiesValue = ConfEquipInfo.InitPropertiesHP + GrowsTemplateConf.PropertiesHPGrows * (int)EnhanceLevel;
                    }
                    break;
                case PropertiesId.AttackAdd:
                    {
                        propertiesValue = ConfEquipInfo.InitPropertiesAttack + GrowsTemplateConf.PropertiesAttackGrows * (int)EnhanceLevel;
                    }
                    break;
                case PropertiesId.DamageRecvAdd:
                    {
                    }
                    break;
                case PropertiesId.DamageAdd:
                    {
                    }
                    break;
            }
            return propertiesValue;
        }

        /// <summary>
        /// Returns only the reform bonus for the stat, or 0 when the equip has no reform info.
        /// </summary>
        public int GetPropertiesByIdForOnlyReform(PropertiesId propertiesId)
        {
            int propertiesValue = 0;
            if (ReformInfo == null)
            {
                return 0;
            }
            switch (propertiesId)
            {
                case PropertiesId.HPAdd:
                    {
                        propertiesValue += ReformInfo.HP;
                    }
                    break;
                case PropertiesId.AttackAdd:
                    {
                        propertiesValue += ReformInfo.Attack;
                    }
                    break;
                case PropertiesId.DamageRecvAdd:
                    {
                        propertiesValue += ReformInfo.DamageRecvAdd;
                    }
                    break;
                case PropertiesId.DamageAdd:
                    {
                        propertiesValue += ReformInfo.DamageAdd;
                    }
                    break;
            }
            return propertiesValue;
        }

        /// <summary>
        /// The reform cap grows in steps: growCount is EnhanceLevel / GrowupInterval with integer
        /// division. Level 7 with interval 5 gives 1 step, so the cap is MaxInit + MaxGrows. A
        /// missing reform template gives 0.
        /// </summary>
        public int GetMaxPropertiesByIdForReform(PropertiesId propertiesId)
        {
            int propertiesValue = 0;
            ConfEquipReformTemplate equipReformTemplate = LogicDataHelper.ConfigDataLoader.GetEquipReformTemplate(ConfEquipInfo.ReformTemplateId);
            if (equipReformTemplate == null)
            {
                return 0;
            }
            int growCount = (int)EnhanceLevel / equipReformTemplate.GrowupInterval;
            switch (propertiesId)
            {
                case PropertiesId.HPAdd:
                    {
                        propertiesValue += equipReformTemplate.HPMaxInit + equipReformTemplate.HPMaxGrows * growCount;
                    }
                    break;
                case PropertiesId.AttackAdd:
                    {
                        propertiesValue += equipReformTemplate.AttackMaxInit + equipReformTemplate.AttackMaxGrows * growCount;
                    }
                    break;
                case PropertiesId.DamageRecvAdd:
                    {
                        propertiesValue += equipReformTemplate.DamageRecvAddMaxInit + equipReformTemplate.DamageRecvAddMaxGrows * growCount;
                    }
                    break;
                case PropertiesId.DamageAdd:
                    {
                        propertiesValue += equipReformTemplate.DamageAddMaxInit + equipReformTemplate.DamageAddMaxGrows * growCount;
                    }
                    break;
            }
            return propertiesValue;
        }

        /// <summary>
        /// Returns 0 when enhancing is allowed, 1 when EnhanceLevel has reached twice the player's
        /// bjLevel (bjLevel 10 caps at 20), and 2 when the cost exceeds the player's gameMoney. The
        /// level check runs first, so 1 is returned when both fail.
        /// </summary>
        public int CheckEnhanceable()
        {
            int gameMoney = GetEnhanceCost();
            PlayerContext playerContext = GameClient.instance.playerContext;
            if (EnhanceLevel >= playerContext.bjLevel * 2)
            {
                return 1;
            }
            if (gameMoney > playerContext.gameMoney)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Maps CheckEnhanceable's codes 1 and 2 to string-table text; 0 or any other code gives an
        /// empty string.
        /// </summary>
        public string GetReasonFormCheckEnhanceable(int retOfCheckEnhanceable)
        {
            string resonString = string.Empty;
            switch (retOfCheckEnhanceable)
            {
                case 1:
                    resonString = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EquipInfoUI_NeedHigherBjLevel", string.Empty).Value;
                    break;
                case 2:
                    resonString = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EquipInfoUI_NeedMoreGameMoney", string.Empty).Value;
                    break;
            }
            return resonString;
        }

        /// <summary>
        /// Needs scale with reformCount. Advanced reform costs items and gold, while normal reform
        /// costs only items, so needDragonScale stays 0 and the gold check is skipped. Checks run
        /// in order and return the first failure: 1 for too little goldMoney, 2 for too few of the
        /// configured item, 3 for a missing template or all four reform values at their caps.
        /// Otherwise 0 is returned.
        /// </summary>
        public int CheckReformable(int reformCount, bool isAdvance)
        {
            // The id of the consumed item comes from a configurable constant.
            int needSpeciItem = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.EquipReformNeedItemId).Value;
            int needItemCount = 0;
            int needDragonScale = 0;
            PlayerContext playerInfo = GameClient.instance.playerContext;
            if (isAdvance)
            {
                needItemCount = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.AdvancedEquipReformNeedItemNum).Value * reformCount;
                needDragonScale = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.AdvancedEquipReformGoldMoney).Value * reformCount;
            }
            else
            {
                needItemCount = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.NormalEquipReformNeedItemNum).Value * reformCount;
            }
            if (needDragonScale > 0 && needDragonScale > playerInfo.goldMoney)
            {
                return 1;
            }
            if (needItemCount > 0 && needItemCount > playerInfo.GetItemCountById(needSpeciItem))
            {
                return 2;
            }
            ConfEquipReformTemplate equipReformTemplate = LogicDataHelper.ConfigDataLoader.GetEquipReformTemplate(ConfEquipInfo.ReformTemplateId);
            if (equipReformTemplate == null)
            {
                return 3;
            }

            // Uses the same cap formula as GetMaxPropertiesByIdForReform, computed for all four
            // stats at once.
            int growCount = (int)EnhanceLevel / equipReformTemplate.GrowupInterval;
            int maxHP = equipReformTemplate.HPMaxInit + equipReformTemplate.HPMaxGrows * growCount;
            int maxAttack = equipReformTemplate.AttackMaxInit + equipReformTemplate.AttackMaxGrows * growCount;
            int maxDamageRecv = equipReformTemplate.DamageRecvAddMaxInit + equipReformTemplate.DamageRecvAddMaxGrows * growCount;
            int maxDamageAdd = equipReformTemplate.DamageAddMaxInit + equipReformTemplate.DamageAddMaxGrows * growCount;

            // An equip with no ReformInfo is never treated as capped, and all four stats must
            // equal their caps for code 3.
            if (ReformInfo != null && ReformInfo.Attack == maxAttack && ReformInfo.HP == maxHP
                && ReformInfo.DamageRecvAdd == maxDamageRecv && ReformInfo.DamageAdd == maxDamageAdd)
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Maps CheckReformable's codes 1, 2 and 3 to string-table text; 0 gives an empty string.
        /// </summary>
        public string GetReasonFromCheckReformable(int retOfCheckReformable)
        {
            string resonString = string.Empty;
            switch (retOfCheckReformable)
            {
                case 1:
                    resonString = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EquipInfoUI_NeedMoreGoldMoney", string.Empty).Value;
                    break;
                case 2:
                    resonString = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EquipInfoUI_NeedMoreXiliangShi", string.Empty).Value;
                    break;
                case 3:
                    resonString = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EquipInfoUI_MaxReformValue", string.Empty).Value;
                    break;
            }
            return resonString;
        }

        /// <summary>
        /// On the first request for an id, scans every card config and adds one link per card whose
        /// EquipLink list contains this equip id, stopping at that card's first match. The result
        /// is cached even when empty, so later calls return the same list instance.
        /// </summary>
        public static List<ClientEquipLinkInfo> GetLinkList(int equipId)
        {
            if (!EquipLinkMap.ContainsKey(equipId))
            {
                var cardInfoMap = LogicDataHelper.ConfigDataLoader.GetCardInfoMap();
                List<ClientEquipLinkInfo> linkList = new List<ClientEquipLinkInfo>();
                foreach (var item in cardInfoMap)
                {
                    var equipLinkList = item.Value.EquipLink;
                    foreach (var link in equipLinkList)
                    {
                        if (link.EquipId == equipId)
                        {
                            ClientEquipLinkInfo linkInfo = new ClientEquipLinkInfo(item.Value, link);
                            linkList.Add(linkInfo);
                            break;
                        }
                    }
                }
                EquipLinkMap.Add(equipId, linkList);
                return linkList;
            }
            else
            {
                return EquipLinkMap[equipId];
            }
        }

        public int Star { get { return ConfEquipInfo.Star; } }
        public int SubStar { get { return ConfEquipInfo.SubStar; } }
        public EquipSubType EquipType { get { return ConfEquipInfo.SubType; } }
        /// <summary>
        /// Config price plus EnhanceGameMoney, cast to int.
        /// </summary>
        public int SellMoney { get { return (int)(ConfEquipInfo.Price + EnhanceGameMoney); } }
    }

    //客户端装备碎片信息
    public class ClientEquipFragmentInfo
    {
        /// <summary>
        /// The config row is looked up by the fragment's equip id; CombineCount and the star values
        /// are read from it.
        /// </summary>
        public ClientEquipFragmentInfo(ProEquipFragmentInfo proInfo)
        {
            ConfEquipInfo = LogicDataHelper.ConfigDataLoader.GetEquipInfo(proInfo.EquipId);
            EquipId = proInfo.EquipId;
            CurrCount = proInfo.CollectCount;
        }

        public ConfEquip ConfEquipInfo { get; private set; }

        public int EquipId { get; private set; }

        public uint CurrCount { get; set; }
        public int CombineCount { get { return (int)ConfEquipInfo.CombineCount; } }

        public int Star { get { return ConfEquipInfo.Star; } }
        public int SubStar { get { return ConfEquipInfo.SubStar; } }

        /// <summary>
        /// True once the collected fragments reach the config's CombineCount.
        /// </summary>
        internal bool IsCombineable() { return CurrCount >= CombineCount; }
    }
}
