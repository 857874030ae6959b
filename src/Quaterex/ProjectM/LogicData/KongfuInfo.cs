/*
 * Computes a skill instance's property bonuses as the sum of an enhancement part and a reform
 * part. The enhancement part comes from an enhance template scaled by EnhanceLevel. The reform
 * part comes from the skill config scaled by ReformLevel. The constructor throws only when the
 * skill config is missing. A missing template is tolerated and makes the enhancement part 0. Each
 * bonus property recomputes on read, so level changes take effect at once.
 */
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.LogicData
{
    /// <summary>
    /// 技能信息。
    /// </summary>
    public class KongfuInfo
    {
        /// <summary>
        /// May be null when the template id has no config, and every use checks for that.
        /// </summary>
        private ConfKongfuEnhanceTemplate GrowsTemplateConf;

        /// <summary>
        /// 服务器端用于反射的包含了该武功的结构引用。
        /// </summary>
        public object ServerKongfu = null;

        public KongfuInfo(ulong insId, int kongfuId, uint enhanceLevel, uint reformLevel, object kongfuInfo = null)
        {
            ConfKongfuInfo = LogicDataHelper.ConfigDataLoader.GetKongfuInfo(kongfuId);
            if (ConfKongfuInfo == null)
            {
                throw new InvalidConfIdException("Invalid Kongfu", kongfuId);
            }

            // Unlike EquipInfo, no null check follows this lookup.
            GrowsTemplateConf = LogicDataHelper.ConfigDataLoader.GetKongfuEnhanceTemplate(ConfKongfuInfo.EnhanceTemplateId);

            InstanceId = insId;
            KongfuId = kongfuId;
            EnhanceLevel = enhanceLevel;
            ReformLevel = reformLevel;
            ServerKongfu = kongfuInfo;
        }

        public int GetEnhancePropertiesById(PropertiesId propertiesId)
        {
            int value = 0;
            if (GrowsTemplateConf != null)
            {
                // Every slot that matches adds its share, unlike BufInfo where the first match
                // wins. With init 50, growth 5 and level 4, a slot contributes 70.
                if (GrowsTemplateConf.PropertiesId1 == propertiesId)
                    value += (int)(GrowsTemplateConf.PropertiesValueInit1
                        + GrowsTemplateConf.PropertiesValueGrow1 * EnhanceLevel);

                if (GrowsTemplateConf.PropertiesId2 == propertiesId)
                    value += (int)(GrowsTemplateConf.PropertiesValueInit2
                        + GrowsTemplateConf.PropertiesValueGrow2 * EnhanceLevel);

                if (GrowsTemplateConf.PropertiesId3 == propertiesId)
                    value += (int)(GrowsTemplateConf.PropertiesValueInit3
                        + GrowsTemplateConf.PropertiesValueGrow3 * EnhanceLevel);
            }

            return value;
        }

        public int GetReformPropertiesById(PropertiesId propertiesId)
        {
            int value = 0;
            // Reform covers only HP, attack and defence, and gives 0 at level 0. Attack growth 8
            // at reform level 3 adds 24.
            if (propertiesId == PropertiesId.HPAdd && ReformLevel > 0)
                value += ConfKongfuInfo.ReformPropertiesGrowHP * (int)ReformLevel;
            if (propertiesId == PropertiesId.AttackAdd && ReformLevel > 0)
                value += ConfKongfuInfo.ReformPropertiesGrowAttack * (int)ReformLevel;
            if (propertiesId == PropertiesId.DefendAdd && ReformLevel > 0)
                value += ConfKongfuInfo.ReformPropertiesGrowDefence * (int)ReformLevel;
            return value;
        }

        /// <summary>
        /// For example, an enhancement part of 70 plus a reform part of 24 gives 94.
        /// </summary>
        public int GetPropertiesById(PropertiesId propertiesId)
        {
            int value = 0;
            value += GetEnhancePropertiesById(propertiesId);
            value += GetReformPropertiesById(propertiesId);
            return value;
        }

        /// <summary>
        /// 攻击加成。
        /// </summary>
        public int AttackAdd
        {
            get
            {
                return GetPropertiesById(PropertiesId.AttackAdd);
            }
        }

        /// <summary>
        /// 血量加成。
        /// </summary>
        public int HPAdd
        {
            get
            {
                return GetPropertiesById(PropertiesId.HPAdd);
            }
        }

        /// <summary>
        /// 重要防御属性加成。
        /// </summary>
        public int DefendAdd
        {
            get
            {
                return GetPropertiesById(PropertiesId.DefendAdd);
            }
        }

        /// <summary>
        /// 伤害加成。
        /// </summary>
        public int DamageAdd
        {
            // The reform part never includes DamageAdd, so this bonus comes only from the enhance
            // template slots.
            get
            {
                return GetPropertiesById(PropertiesId.DamageAdd);
            }
        }

        /// <summary>
        /// 武功类型编号
        /// </summary>
        public int KongfuId { get; private set; }

        /// <summary>
        /// 对应武功唯一一个实例ID
        /// </summary>
        public ulong InstanceId { get; private set; }

        /// <summary>
        /// 强化等级。
        /// </summary>
        public uint EnhanceLevel { get; set; }

        /// <summary>
        /// 改造等级。
        /// </summary>
        public uint ReformLevel { get; set; }

        /// <summary>
        /// 可配置数据信息。
        /// </summary>
        public ConfKongfu ConfKongfuInfo { get; private set; }
    }
}
