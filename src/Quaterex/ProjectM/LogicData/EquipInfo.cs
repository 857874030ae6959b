/*
 * Computes an equipment instance's property bonuses from its config, its enhance level and
 * optional flat reform values. The constructor loads both the equip config and its growth
 * template, and throws if either is missing, so GetPropertiesById can use them freely. The bonus
 * properties recompute on every read, so changes to EnhanceLevel or ReformInfo show up at once.
 * EquipReformPropertyInfo carries the reform amounts added on top.
 */
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.LogicData
{
    /// <summary>
    /// 装备改造提供的改造值。
    /// </summary>
    public class EquipReformPropertyInfo
    {
        public EquipReformPropertyInfo()
        {
        }

        /// <summary>
        /// Each reform amount defaults to 0 and is added unchanged to the matching bonus.
        /// </summary>
        public int HP { get; set; }
        public int Attack { get; set; }
        public int DamageRecvAdd { get; set; }
        public int DamageAdd { get; set; }
    }

    /// <summary>
    /// 装备信息。
    /// </summary>
    public class EquipInfo
    {
        protected ConfPropertiesGrowsTemplate GrowsTemplateConf;

        /// <summary>
        /// 服务器端用于反射的包含了该装备的结构引用。
        /// </summary>
        public object ServerEquip = null;

        public EquipInfo(ulong insId, int equipId, uint enhanceLevel, object equipInfo = null)
        {
            // Both lookups run before any field is assigned, and a failed lookup throws.
            ConfEquipInfo = LogicDataHelper.ConfigDataLoader.GetEquipInfo(equipId);
            if (ConfEquipInfo == null)
            {
                throw new InvalidConfIdException("Invalid EquipId", equipId);
            }

            GrowsTemplateConf = LogicDataHelper.ConfigDataLoader.GetPropertiesGrowsTemplate(ConfEquipInfo.PropertiesGrowsTemplateId);
            if (GrowsTemplateConf == null)
            {
                throw new InvalidConfIdException("Invalid PropertiesGrowsTemplateId", ConfEquipInfo.PropertiesGrowsTemplateId);
            }

            EquipId = equipId;
            InstanceId = insId;
            EnhanceLevel = enhanceLevel;
            // The server-side reference is kept as an opaque object and is not read by this class.
            ServerEquip = equipInfo;
        }

        public int GetPropertiesById(PropertiesId propertiesId)
        {
            int value = 0;
            switch (propertiesId)
            {
                case PropertiesId.HPAdd:
                    // HP is the base plus growth per enhance level. With base 100, growth 10 and
                    // level 3, this gives 130, and ReformInfo.HP 5 makes it 135.
                    value = ConfEquipInfo.InitPropertiesHP + 
                        GrowsTemplateConf.PropertiesHPGrows * (int)EnhanceLevel;
                    if (ReformInfo != null)
                    {
                        value += ReformInfo.HP;
                    }
                    break;

                case PropertiesId.AttackAdd:
                    value = ConfEquipInfo.InitPropertiesAttack +
                        GrowsTemplateConf.PropertiesAttackGrows * (int)EnhanceLevel;
                    if (ReformInfo != null)
                    {
                        value += ReformInfo.Attack;
                    }
                    break;

                // Damage received and damage dealt come only from reform, so they stay 0 when
                // ReformInfo is null.
                case PropertiesId.DamageRecvAdd:
                    value = 0;
                    if (ReformInfo != null)
                    {
                        value += ReformInfo.DamageRecvAdd;
                    }
                    break;

                case PropertiesId.DamageAdd:
                    value = 0;
                    if (ReformInfo != null)
                    {
                        value += ReformInfo.DamageAdd;
                    }
                    break;

                // Any other property id yields 0.
                default:
                    break;
            }

            return value;
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int EquipId { get; private set; }

        /// <summary>
        /// 装备实例的唯一实例ID
        /// </summary>
        public ulong InstanceId { get; private set; }

        /// <summary>
        /// 强化等级。
        /// </summary>
        public uint EnhanceLevel { get; set; }

        /// <summary>
        /// 改造属性。
        /// </summary>
        public EquipReformPropertyInfo ReformInfo { get; set; }

        /// <summary>
        /// 装备的配置数据。
        /// </summary>
        public ConfEquip ConfEquipInfo { get; private set; }

        /// <summary>
        /// 攻击加成。
        /// </summary>
        public int AttackAdd
        {
            // Each of these getters recomputes through GetPropertiesById and caches nothing.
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
        /// 伤害减免。
        /// </summary>
        public int DamageRecvAdd
        {
            get
            {
                return GetPropertiesById(PropertiesId.DamageRecvAdd);
            }
        }

        /// <summary>
        /// 伤害加成。
        /// </summary>
        public int DamageAdd
        {
            get
            {
                return GetPropertiesById(PropertiesId.DamageAdd);
            }
        }
    }
}
