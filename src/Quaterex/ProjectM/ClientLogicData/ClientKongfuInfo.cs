using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端功法信息
    public class ClientKongfuInfo : KongfuInfo
    {
        public bool IsEquip;
        public ClientCardInfo OwnerCard;

        /// <summary>
        /// Keyed by reform step (0 = the step from reform level 0 to 1), then item id to count.
        /// </summary>
        public Dictionary<int, Dictionary<int, uint>> reformNeedItems = new Dictionary<int, Dictionary<int, uint>>();
        /// <summary>
        /// Keyed by reform step, then kongfu id to count.
        /// </summary>
        public Dictionary<int, Dictionary<int, uint>> reformNeedKongfus = new Dictionary<int, Dictionary<int, uint>>();
        //每级改造需要的游戏币
        Dictionary<int, uint> reformNeedMoney = new Dictionary<int, uint>();

        /// <summary>
        /// Kongfu of the same kongfu id share one link list, built on first request.
        /// </summary>
        static Dictionary<int, List<ClientKongfuLinkInfo>> KongfuLinkMap = new Dictionary<int, List<ClientKongfuLinkInfo>>();

        public ClientKongfuInfo(ProKongfuInfo proInfo)
            : base(proInfo.InstanceId, proInfo.KongfuId, proInfo.EnhanceLevel, proInfo.ReformLevel, null)
        {
            CurrentExp = proInfo.CurrentExp;
            TotalExp = proInfo.TotalExp;
            ServerKongfu = this;
            CalcReformNeedThings();
        }

        //当前强化等级内的经验
        public int CurrentExp { get; set; }
        //累计获得的经验
        public int TotalExp { get; set; }

        public int Star { get { return ConfKongfuInfo.Star; } }
        //作为强化材料时提供的经验
        public int EnhanceProvideExp { get { return ConfKongfuInfo.EnhanceProvideExp; } }
        public bool IsEnhanceTop { get { return EnhanceLevel >= ConfKongfuInfo.EnhanceLevelMax; } }
        public bool IsReformTop { get { return ReformLevel >= ConfKongfuInfo.ReformLevelMax; } }

        public bool IsEquiped()
        {
            return IsEquip;
        }

        public ClientCardInfo GetOwner()
        {
            return OwnerCard;
        }

        /// <summary>
        /// Exp still missing to the next enhance level; null at the top level.
        /// </summary>
        public uint? GetCurrentEnhanceNeedExp()
        {
            if (IsEnhanceTop)
            {
                return null;
            }
            uint levelUpExp = LogicDataHelper.ConfigDataLoader.GetKongfuLevelUpExp((int)EnhanceLevel, (byte)Star);
            return levelUpExp > CurrentExp ? levelUpExp - (uint)CurrentExp : 0;
        }

        /// <summary>
        /// Game money of the next reform step; 0 at the top level or when the step costs nothing.
        /// </summary>
        public uint GetCurrentReformNeedMoney()
        {
            uint money;
            return reformNeedMoney.TryGetValue((int)ReformLevel, out money) ? money : 0;
        }

        /// <summary>
        /// Name and value of each property the enhance template raises, at the current level.
        /// </summary>
        public List<KeyValuePair<ConfPropertiesNameInfo, int>> GetEnhancePropertiesList()
        {
            var list = new List<KeyValuePair<ConfPropertiesNameInfo, int>>();
            var template = LogicDataHelper.ConfigDataLoader.GetKongfuEnhanceTemplate(ConfKongfuInfo.EnhanceTemplateId);
            if (template == null)
            {
                return list;
            }
            foreach (var id in new PropertiesId[] { template.PropertiesId1, template.PropertiesId2, template.PropertiesId3 })
            {
                if (id != PropertiesId.Invalid)
                {
                    list.Add(new KeyValuePair<ConfPropertiesNameInfo, int>(LogicDataHelper.ConfigDataLoader.GetPropertiesNameInfo(id), GetEnhancePropertiesById(id)));
                }
            }
            return list;
        }

        public List<KeyValuePair<ConfPropertiesNameInfo, int>> GetNextEnhancePropertiesList()
        {
            // The level is raised only while the values are read, as ClientCardInfo does.
            EnhanceLevel++;
            var list = GetEnhancePropertiesList();
            EnhanceLevel--;
            return list;
        }

        /// <summary>
        /// Name and value of each property that reform raises (hp, attack, defence with a
        /// nonzero growth), in that order.
        /// </summary>
        public List<KeyValuePair<ConfPropertiesNameInfo, int>> GetReformPropertiesList()
        {
            var list = new List<KeyValuePair<ConfPropertiesNameInfo, int>>();
            int[] grows = { ConfKongfuInfo.ReformPropertiesGrowHP, ConfKongfuInfo.ReformPropertiesGrowAttack, ConfKongfuInfo.ReformPropertiesGrowDefence };
            PropertiesId[] ids = { PropertiesId.HPAdd, PropertiesId.AttackAdd, PropertiesId.DefendAdd };
            for (int i = 0; i < ids.Length; ++i)
            {
                if (grows[i] != 0)
                {
                    list.Add(new KeyValuePair<ConfPropertiesNameInfo, int>(LogicDataHelper.ConfigDataLoader.GetPropertiesNameInfo(ids[i]), GetReformPropertiesById(ids[i])));
                }
            }
            return list;
        }

        public List<KeyValuePair<ConfPropertiesNameInfo, int>> GetNextReformPropertiesList()
        {
            ReformLevel++;
            var list = GetReformPropertiesList();
            ReformLevel--;
            return list;
        }

        /// <summary>
        /// Cards whose config links to this kongfu id, each listed once.
        /// </summary>
        public static List<ClientKongfuLinkInfo> GetLinkList(int kongfuId)
        {
            List<ClientKongfuLinkInfo> linkList;
            if (!KongfuLinkMap.TryGetValue(kongfuId, out linkList))
            {
                linkList = new List<ClientKongfuLinkInfo>();
                foreach (var item in LogicDataHelper.ConfigDataLoader.GetCardInfoMap())
                {
                    foreach (var link in item.Value.KongfuLink)
                    {
                        if (link.KongfuId == kongfuId)
                        {
                            linkList.Add(new ClientKongfuLinkInfo(item.Value, link));
                            break;
                        }
                    }
                }
                KongfuLinkMap.Add(kongfuId, linkList);
            }
            return linkList;
        }

        /// <summary>
        /// Step i of the reform template costs ReformCostIdList[i]; repeated ids in one cost row are
        /// summed.
        /// </summary>
        private void CalcReformNeedThings()
        {
            var template = LogicDataHelper.ConfigDataLoader.GetKongfuReformTemplate(ConfKongfuInfo.ReformTemplateId);
            if (template == null)
            {
                return;
            }
            for (int i = 0; i < template.ReformCostIdList.Count; ++i)
            {
                var cost = LogicDataHelper.ConfigDataLoader.GetKongfuReformCost(template.ReformCostIdList[i]);
                if (cost == null)
                {
                    continue;
                }
                reformNeedMoney[i] = (uint)cost.GameMoney;
                reformNeedItems[i] = new Dictionary<int, uint>();
                reformNeedKongfus[i] = new Dictionary<int, uint>();
                foreach (var item in cost.ItemList)
                {
                    uint num;
                    reformNeedItems[i].TryGetValue(item.ItemId, out num);
                    reformNeedItems[i][item.ItemId] = num + item.Num;
                }
                foreach (var kongfu in cost.KongfuList)
                {
                    uint num;
                    reformNeedKongfus[i].TryGetValue(kongfu.KongfuId, out num);
                    reformNeedKongfus[i][kongfu.KongfuId] = num + kongfu.Num;
                }
            }
        }
    }
}
