/*
 * Holds one card's instance state (level, evolution, overfly level, equip and kongfu slots) and
 * derives its HP, attack and defend from config. InitializeWithInstanceData resolves the card's
 * config rows, throwing InvalidConfIdException when a required row is missing, and then computes
 * the stats once. After that, the setters and the Init and Clear methods only raise dirty flags.
 * Each stat getter recomputes everything through RecalcChachedProperties when a relevant flag is
 * up, and otherwise returns the cached value. All flags start raised and the recalculation reads
 * ConfCardInfo, so a getter called before initialization throws NullReferenceException.
 */
using System;
using Quaterex.ProjectM.Config;
using System.Collections.Generic;
namespace Quaterex.ProjectM.LogicData
{
    public class CardInfo
    {
        public CardInfo(int cardId)
        {
            CardId = cardId;
        }

        /// <summary>
        /// 初始化卡牌自己的装备信息
        /// </summary>
        public void InitCardEquip(EquipInfo[] equipList)
        {
            // The array is ignored unless it has exactly CardEquipMax (3) entries, so a short or
            // null array leaves the current slots and flags untouched.
            if (equipList == null || equipList.Length != ConstDefine.CardEquipMax)
            {
                return;
            }
            for (int i = 0; i < equipList.Length; ++i)
            {
                CardEquipList[i] = equipList[i];
            }

            // The flag is raised even if the new equipment equals the old, so the next stat read
            // always recomputes.
            m_equipDirtyFlag = true;
        }

        public void ClearCardEquipAndKongfu()
        {
            for (int i = 0; i < CardEquipList.Length; ++i)
            {
                // A flag is raised only when a slot actually held something, so clearing slots
                // that are already empty keeps the cached stats valid.
                if (CardEquipList[i] != null)
                {
                    m_equipDirtyFlag = true;
                }
                CardEquipList[i] = null;
            }
            for (int i = 0; i < CardKongfuList.Length; ++i)
            {
                if (CardKongfuList[i] != null)
                {
                    m_kongfuDirtyFlag = true;
                }
                CardKongfuList[i] = null;
            }
        }

        /// <summary>
        /// Forces the next stat read to recompute, just as replacing the equipment would.
        /// </summary>
        public void SetEquipDirtyFlag()
        {
            m_equipDirtyFlag = true;
        }

        public void SetKongfuDirtyFlag()
        {
            m_kongfuDirtyFlag = true;
        }


        /// <summary>
        /// 初始化卡牌自己的功夫信息
        /// </summary>
        public void InitCardKongfu(KongfuInfo[] kongfuList)
        {
            // The same length rule as InitCardEquip applies, here checked against CardKongfuMax
            // (3). After the check, both arrays have equal length, so either bound works in the
            // loop.
            if (kongfuList == null || kongfuList.Length != ConstDefine.CardKongfuMax)
            {
                return;
            }
            for (int i = 0; i < CardKongfuList.Length; ++i)
            {
                CardKongfuList[i] = kongfuList[i];
            }
            m_kongfuDirtyFlag = true;
        }

        public void InitializeWithInstanceData()
        {
            // The card, avatar, growth template and active skill rows are required, and a missing
            // one throws with the failing id. The profession row is stored without a check and may
            // be null.
            ConfCardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(CardId);
            if (ConfCardInfo == null)
            {
                throw new InvalidConfIdException("Invalid cardId", CardId);
            }

            ConfAvatarInfo = LogicDataHelper.ConfigDataLoader.GetAvatarInfo(ConfCardInfo.AvatarInfoId);
            if (ConfAvatarInfo == null)
            {
                throw new InvalidConfIdException("Invalid AvatarInfoId", ConfCardInfo.AvatarInfoId);
            }
            ConfCardProfessionInfo = LogicDataHelper.ConfigDataLoader.GetCardProfessionInfo(ConfCardInfo.ProfessionType);


            ConfPropertiesGrowsTemplate = LogicDataHelper.ConfigDataLoader.GetPropertiesGrowsTemplate(ConfCardInfo.PropertiesGrowsTemplateId);
            if (ConfPropertiesGrowsTemplate == null)
            {
                throw new InvalidConfIdException("Invalid PropertiesGrowsTemplateId", ConfCardInfo.PropertiesGrowsTemplateId);
            }

            ConfActiveSkillInfo = LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(ConfCardInfo.ActiveSkillId);
            if (ConfActiveSkillInfo == null)
            {
                throw new InvalidConfIdException("Invalid ActiveSkillId", ConfCardInfo.ActiveSkillId);
            }
            foreach (ushort id in ConfCardInfo.PassiveSkillIds)
            {
                // An invalid id adds a null placeholder, so each entry keeps the same index it has
                // in PassiveSkillIds. RecalcChachedProperties pairs those indexes with evolution
                // steps.
                if (id == ConstDefine.PassiveSkillIdInvalid)
                {
                    ConfPassiveSkillInfoList.Add(null);
                }
                else
                {
                    ConfPassiveSkillInfo passiveSkillInfo = LogicDataHelper.ConfigDataLoader.GetPassiveSkillInfo(id);
                    if (passiveSkillInfo == null)
                    {
                        throw new InvalidConfIdException("Invalid PassiveSkillIds", id);
                    }
                    ConfPassiveSkillInfoList.Add(passiveSkillInfo);
                }
            }

            // Computes the stats at once and clears every dirty flag.
            RecalcChachedProperties();
        }

        /// <summary>
        /// 所有的属性计算是延迟计算的，当角色的属性被访问时才会检查是否被修改，并重新计算
        /// </summary>
        private bool IsBufferedPropertiesNeedRecalc()
        {
            // Buffered stats depend on every source, so the buff flag counts here as well.
            return m_levelDirtyFlag || m_evolutionDirtyFlag || m_equipDirtyFlag || m_bufDirtyFlag || m_kongfuDirtyFlag || m_overFlyDirtyFlag;
        }

        private bool IsUnbufferedPropertiesNeedRecalc()
        {
            // The buff flag is left out here, so a raised buff flag alone does not make the
            // unbuffered getters recompute.
            return m_levelDirtyFlag || m_evolutionDirtyFlag || m_equipDirtyFlag || m_kongfuDirtyFlag || m_overFlyDirtyFlag;
        }

        public void RecalcChachedProperties()
        {
            // Buffs are rebuilt from scratch on every call, from unlocked passive skills and
            // active equip and kongfu links, before the Calc methods read them.
            m_bufList.Clear();
            int hp = ConfCardInfo.InitPropertiesHP;
            int attack = ConfCardInfo.InitPropertiesAttack;
            int defend = ConfCardInfo.InitPropertiesDefend;

            // Growth applies once per level above 1. With base HP 100, HP growth 20 and Level 5,
            // hp is 100 + 20 * 4 = 180.
            hp += ConfPropertiesGrowsTemplate.PropertiesHPGrows * (Level - 1);
            attack += ConfPropertiesGrowsTemplate.PropertiesAttackGrows * (Level - 1);
            defend += ConfPropertiesGrowsTemplate.PropertiesDefendGrows * (Level - 1);

            // Evolution level n unlocks the first n passive entries. With level 2 and entries [A,
            // null, C], only A's buffs are added: index 1 is a placeholder and C lies beyond the
            // level.
            for (int i = 0; i < m_evolutionLevel && i < ConfPassiveSkillInfoList.Count; ++i)
            {
                ConfPassiveSkillInfo confPassiveSkillInfo = ConfPassiveSkillInfoList[i];
                if (confPassiveSkillInfo == null)
                {
                    continue;
                }
                foreach (int bufId in confPassiveSkillInfo.BufIdList)
                {
                    m_bufList.Add(new BufInfo(bufId));
                }
            }

            // An equip link counts when any filled slot holds its EquipId. Its buff is then added
            // and the link is recorded at the same index in m_EquiplinkList; otherwise that index
            // is set to null.
            for (int i = 0; i < ConfCardInfo.EquipLink.Count; ++i)
            {
                CardInfoEquipLink link = ConfCardInfo.EquipLink[i];

                bool match = false;
                foreach (var equip in CardEquipList)
                {
                    if (equip != null && equip.EquipId == link.EquipId)
                    {
                        match = true;
                        break;
                    }
                }

                if (match)
                {
                    m_bufList.Add(new BufInfo(link.BufId));
                    m_EquiplinkList[i] = link;
                }
                else
                {
                    m_EquiplinkList[i] = null;
                }

            }

            // Kongfu links follow the same rule, matched on KongfuId and recorded in
            // m_KongfulinkList.
            for (int i = 0; i < ConfCardInfo.KongfuLink.Count; ++i)
            {
                CardInfoKongfuLink link = ConfCardInfo.KongfuLink[i];

                bool match = false;
                foreach (var kongfu in CardKongfuList)
                {
                    if (kongfu != null && kongfu.KongfuId == link.KongfuId)
                    {
                        match = true;
                        break;
                    }
                }

                if (match)
                {
                    m_bufList.Add(new BufInfo(link.BufId));
                    m_KongfulinkList[i] = link;
                }
                else
                {
                    m_KongfulinkList[i] = null;
                }

            }

            // The unbuffered values come from base stats and level growth only. They are stored
            // through the private setters, which check no flags, so this causes no recursion.
            HPMaxUnbuffered = hp;
            AttackUnbuffered = attack;
            DefendUnbuffered = defend;

            // Each modifier is the sum over buffs, equipment, kongfu and overfly for that property
            // id. Formula applies the priority multiplier, then the flat add, then the plain
            // multiplier.
            HPMax = Formula.CalcHPMaxFinal(hp,
                CalcPropertiesFromAll(PropertiesId.HPPriorityMulti),
                CalcPropertiesFromAll(PropertiesId.HPMulti),
                CalcPropertiesFromAll(PropertiesId.HPAdd));

            Attack = Formula.CalcAttackFinal(attack,
    CalcPropertiesFromAll(PropertiesId.AttackPriorityMulti),
    CalcPropertiesFromAll(PropertiesId.AttackMulti),
    CalcPropertiesFromAll(PropertiesId.AttackAdd));

            Defend = Formula.CalcDefendFinal(defend,
            CalcPropertiesFromAll(PropertiesId.DefendPriorityMulti),
            CalcPropertiesFromAll(PropertiesId.DefendMulti),
            CalcPropertiesFromAll(PropertiesId.DefendAdd));

            // Clearing all flags last makes later getter calls return the cached values until a
            // setter or an Init or Clear method raises one again.
            m_levelDirtyFlag = m_evolutionDirtyFlag = m_equipDirtyFlag = m_bufDirtyFlag = m_kongfuDirtyFlag = m_overFlyDirtyFlag = false;
        }

        public int CalcPropertiesFromAll(PropertiesId propertiesId)
        {
            // Sums the raw contributions without checking dirty flags, so it reads m_bufList as
            // the last recalculation built it.
            return  CalcPropertiesFromBuf(propertiesId) +
                    CalcPropertiesFromEquip(propertiesId) +
                    CalcPropertiesFromKongfu(propertiesId) + 
                    CalcPropertiesFromOverFly(propertiesId);
        }

        private int CalcPropertiesFromOverFly(PropertiesId propertiesId)
        {
            // A missing overfly row contributes 0. Only the three priority-multiplier ids take a
            // value from the row, and every other id gets 0.
            ConfCardOverFlyLevelInfo confCardOverFlyLevelInfo = LogicDataHelper.ConfigDataLoader.GetCardOverFlyLevelInfo(OverFlyLevel);
            if (confCardOverFlyLevelInfo == null)
            {
                return 0;
            }

            switch (propertiesId)
            {
                case PropertiesId.HPPriorityMulti:
                    return confCardOverFlyLevelInfo.HPMaxRatio;
                case PropertiesId.AttackPriorityMulti:
                    return confCardOverFlyLevelInfo.AttackRatio;
                case PropertiesId.DefendPriorityMulti:
                    return confCardOverFlyLevelInfo.DefendRatio;
                default:
                    break;
            }
            return 0;
        }

        private int CalcPropertiesFromBuf(PropertiesId propertiesId)
        {
            int result = 0;
            foreach (BufInfo bufInfo in m_bufList)
            {
                // Buffs that do not modify properties are skipped.
                if (bufInfo.IsPropertiesModifyBuf())
                {
                    result += bufInfo.GetPropertiesById(propertiesId);
                }
            }
            return result;
        }

        private int CalcPropertiesFromEquip(PropertiesId propertiesId)
        {
            int result = 0;
            foreach (EquipInfo equipInfo in CardEquipList)
            {
                // Empty slots are null and contribute nothing.
                if (equipInfo != null)
                {
                    result += equipInfo.GetPropertiesById(propertiesId);
                }
            }
            return result;
        }

        private int CalcPropertiesFromKongfu(PropertiesId propertiesId)
        {
            int result = 0;
            foreach (KongfuInfo kongfuInfo in CardKongfuList)
            {
                if (kongfuInfo != null)
                {
                    result += kongfuInfo.GetPropertiesById(propertiesId);
                }
            }
            return result;
        }

        public int CardId { get; private set; }
        public UInt64 CardInstanceId { get; set; }
        public ushort Level
        {
            get
            {
                return m_level;
            }
            set
            {
                // Any assignment, even of the same value, raises the flag and forces a recompute
                // on the next stat read.
                m_level = value;
                m_levelDirtyFlag = true;
            }
        }

        public int Exp { get; set; }
        public ushort EvolutionLevel
        {
            get
            {
                return m_evolutionLevel;
            }
            set
            {
                m_evolutionLevel = value;
                m_evolutionDirtyFlag = true;
            }
        }

        public ushort OverFlyLevel
        {
            get
            {
                return m_overFlyLevel;
            }
            set
            {
                m_overFlyLevel = value;
                m_overFlyDirtyFlag = true;
            }
        }

        public ConfCardInfo ConfCardInfo { get; private set; }
        public ConfAvatarInfo ConfAvatarInfo { get; private set; }
        public ConfCardProfessionInfo ConfCardProfessionInfo { get; private set; }
        public ConfPropertiesGrowsTemplate ConfPropertiesGrowsTemplate { get; private set; }
        public ConfActiveSkillInfo ConfActiveSkillInfo { get; private set; }

        /// <summary>
        /// Holds one entry per id in ConfCardInfo.PassiveSkillIds, with null where the id is the
        /// invalid marker.
        /// </summary>
        public List<ConfPassiveSkillInfo> ConfPassiveSkillInfoList = new List<ConfPassiveSkillInfo>();

        /// <summary>
        /// These are fixed-size slot arrays. Their sizes come from ConstDefine and match the
        /// lengths InitCardEquip and InitCardKongfu demand.
        /// </summary>
        public EquipInfo[] CardEquipList = new EquipInfo[ConstDefine.CardEquipMax];
        public KongfuInfo[] CardKongfuList = new KongfuInfo[ConstDefine.CardKongfuMax];
        
        private ushort m_level;
        private ushort m_evolutionLevel;
        private ushort m_overFlyLevel;

        //加上Buff之后的
        private int m_hpMax;
        private int m_attack;
        private int m_defend;

        //不加任何Buff的
        private int m_hpMaxUnbuffered;
        private int m_attackUnbuffered;
        private int m_defendUnbuffered;

        /// <summary>
        /// Only RecalcChachedProperties fills this list, and it clears the list first.
        /// </summary>
        private List<BufInfo> m_bufList = new List<BufInfo>();
        
        /// <summary>
        /// All flags start raised, so the first stat read computes the values.
        /// </summary>
        private bool m_levelDirtyFlag = true;
        private bool m_bufDirtyFlag = true;
        private bool m_equipDirtyFlag = true;
        private bool m_kongfuDirtyFlag = true;
        private bool m_evolutionDirtyFlag = true;
        private bool m_overFlyDirtyFlag = true;

        /// <summary>
        /// Indexed like ConfCardInfo.EquipLink and ConfCardInfo.KongfuLink: a slot holds the link
        /// while it is active and null otherwise.
        /// </summary>
        public CardInfoEquipLink[] m_EquiplinkList = new CardInfoEquipLink[ConstDefine.CardEquipLinkMax];
        public CardInfoKongfuLink[] m_KongfulinkList = new CardInfoKongfuLink[ConstDefine.CardKongfuLinkMax];

        


        public int HPMax
        {
            get
            {
                // Recomputes every stat, not just this one, when any source flag is raised.
                if (IsBufferedPropertiesNeedRecalc())
                {
                    RecalcChachedProperties();
                }
                return m_hpMax;
            }
            private set
            {
                m_hpMax = value;
            }
        }

        public int Attack
        {
            get
            {
                if (IsBufferedPropertiesNeedRecalc())
                {
                    RecalcChachedProperties();
                }
                return m_attack;
            }
            private set
            {
                m_attack = value;
            }
        }

        public int Defend
        {
            get
            {
                if (IsBufferedPropertiesNeedRecalc())
                {
                    RecalcChachedProperties();
                }
                return m_defend;
            }
            private set
            {
                m_defend = value;
            }
        }


        public int HPMaxUnbuffered
        {
            get
            {
                if (IsUnbufferedPropertiesNeedRecalc())
                {
                    RecalcChachedProperties();
                }
                return m_hpMaxUnbuffered;
            }
            private set
            {
                m_hpMaxUnbuffered = value;
            }
        }

        public int AttackUnbuffered
        {
            get
            {
                if (IsUnbufferedPropertiesNeedRecalc())
                {
                    RecalcChachedProperties();
                }
                return m_attackUnbuffered;
            }
            private set
            {
                m_attackUnbuffered = value;
            }
        }

        public int DefendUnbuffered
        {
            get
            {
                if (IsUnbufferedPropertiesNeedRecalc())
                {
                    RecalcChachedProperties();
                }
                return m_defendUnbuffered;
            }
            private set
            {
                m_defendUnbuffered = value;
            }
        }
        
    }
}
