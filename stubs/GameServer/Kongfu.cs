// Stands in for the game's server: kongfu on a card's slot, enhance by feeding others, reform, fragments.
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// Kongfu id to the count held of each fragment piece (index = piece).
        /// </summary>
        public readonly SortedDictionary<int, int[]> KongfuFragments = new SortedDictionary<int, int[]>();
    }

    public partial class GameServer
    {
        /// <summary>
        /// Puts the kongfu into the card's slot of its kind (taking it off any other card), then sends
        /// the team before the ack.
        /// </summary>
        void Handle(Session s, KongfuSetReq req)
        {
            TeamSlot slot = EquipKongfuUtil.TeamSlot(Account, req.BattleTeamSlotIndex);
            ProKongfuInfo kongfu = Account.Kongfus.FirstOrDefault(k => k.InstanceId == req.KongfuInsId);
            if (slot == null || kongfu == null || req.KongfuSlotIndex >= slot.Kongfu.Length
                || (int)Config.GetKongfuInfo(kongfu.KongfuId).SubType - 1 != req.KongfuSlotIndex)
            {
                s.Send(new KongfuSetAck { Result = -1 });
                return;
            }
            foreach (TeamSlot t in Account.Team)
            {
                for (int i = 0; i < t.Kongfu.Length; i++)
                    if (t.Kongfu[i] == kongfu.InstanceId) t.Kongfu[i] = 0;
            }
            slot.Kongfu[req.KongfuSlotIndex] = kongfu.InstanceId;
            s.Send(BattleTeamInfo());
            s.Send(new KongfuSetAck { Result = (int)KongfuSetRetCode.KONGFU_SET_SUCCEED });
        }

        void Handle(Session s, KongfuUnSetReq req)
        {
            TeamSlot slot = EquipKongfuUtil.TeamSlot(Account, req.BattleTeamSlotIndex);
            if (slot == null || req.KongfuSlotIndex >= slot.Kongfu.Length || slot.Kongfu[req.KongfuSlotIndex] == 0)
            {
                s.Send(new KongfuUnSetAck { Result = -1 });
                return;
            }
            slot.Kongfu[req.KongfuSlotIndex] = 0;
            s.Send(new KongfuUnSetAck { Result = 0 });
        }

        bool IsKongfuWorn(ulong instanceId)
        {
            return Account.Team.Any(t => t.Kongfu.Contains(instanceId));
        }

        /// <summary>
        /// Removes the kongfu from the account and tells the client.
        /// </summary>
        void RemoveKongfus(Session s, List<ProKongfuInfo> gone)
        {
            Account.Kongfus.RemoveAll(gone.Contains);
            var ntf = new KongfuRemoveNtf();
            ntf.KongfuInstanceId.AddRange(gone.Select(k => k.InstanceId));
            s.Send(ntf);
        }

        /// <summary>
        /// Feeds unworn kongfu to another: each gives its total exp plus the exp its kind provides, the
        /// fed kongfu are gone and the exp times KongfuEnhanceGameMoneyRatio / 10000 is paid. The exp
        /// raises the level while it covers the level's ConfKongfuLevelUpExp, up to EnhanceLevelMax.
        /// Result -1: unknown or unfit material, -2: too little money, -3: already at the top.
        /// </summary>
        void Handle(Session s, KongfuEnhanceReq req)
        {
            ProKongfuInfo target = Account.Kongfus.FirstOrDefault(k => k.InstanceId == req.KongfuInsId);
            List<ProKongfuInfo> food = Account.Kongfus.FindAll(k => req.MaterialInsId.Contains(k.InstanceId) && k != target && !IsKongfuWorn(k.InstanceId));
            ConfKongfu conf = target == null ? null : Config.GetKongfuInfo(target.KongfuId);
            int exp = food.Sum(k => k.TotalExp + Config.GetKongfuInfo(k.KongfuId).EnhanceProvideExp);
            int cost = (int)((long)exp * Config.Const(ConfigableConstId.KongfuEnhanceGameMoneyRatio) / 10000);
            int result = target == null || food.Count == 0 || food.Count != req.MaterialInsId.Distinct().Count() ? -1
                : cost > Account.GameMoney ? -2 : target.EnhanceLevel >= conf.EnhanceLevelMax ? -3 : 0;
            if (result != 0)
            {
                s.Send(new KongfuEnhanceAck { Result = result });
                return;
            }
            RemoveKongfus(s, food);
            Account.GameMoney -= cost;
            s.Send(Account.MoneyNtf());
            target.TotalExp += exp;
            target.CurrentExp += exp;
            while (target.EnhanceLevel < conf.EnhanceLevelMax)
            {
                int need = (int)Config.GetKongfuLevelUpExp((int)target.EnhanceLevel, (byte)conf.Star);
                if (need <= 0 || target.CurrentExp < need)
                {
                    break;
                }
                target.CurrentExp -= need;
                target.EnhanceLevel++;
            }
            s.Send(new KongfuEnhanceAck { Result = 0, Kongfu = target });
        }

        /// <summary>
        /// One reform step: the kongfu's reform template names the cost of each step (game money,
        /// items, unworn kongfu of given kinds); all are taken and the reform level rises by one.
        /// Result -1: unknown kongfu or no step left, -2: too little money, -3: missing items or kongfu.
        /// </summary>
        void Handle(Session s, KongfuReformReq req)
        {
            ProKongfuInfo target = Account.Kongfus.FirstOrDefault(k => k.InstanceId == req.KongfuInsId);
            ConfKongfu conf = target == null ? null : Config.GetKongfuInfo(target.KongfuId);
            ConfKongfuReformTemplate template = conf == null ? null : Config.GetKongfuReformTemplate(conf.ReformTemplateId);
            ConfKongfuReformCost cost = template == null || target.ReformLevel >= conf.ReformLevelMax || target.ReformLevel >= template.ReformCostIdList.Count
                ? null : Config.GetKongfuReformCost(template.ReformCostIdList[(int)target.ReformLevel]);
            var food = new List<ProKongfuInfo>();
            bool enough = cost != null;
            if (cost != null)
            {
                foreach (KongfuReformCostItem item in cost.ItemList)
                {
                    enough &= Held(item.ItemId) >= cost.ItemList.Where(i => i.ItemId == item.ItemId).Sum(i => (int)i.Num);
                }
                foreach (KongfuReformCostKongfu need in cost.KongfuList)
                {
                    List<ProKongfuInfo> free = Account.Kongfus.FindAll(k => k.KongfuId == need.KongfuId && k != target && !IsKongfuWorn(k.InstanceId) && !food.Contains(k));
                    enough &= free.Count >= need.Num;
                    food.AddRange(free.Take((int)need.Num));
                }
            }
            int result = cost == null ? -1 : cost.GameMoney > Account.GameMoney ? -2 : !enough ? -3 : 0;
            if (result != 0)
            {
                s.Send(new KongfuReformAck { Result = result, ReformLevel = target == null ? 0 : target.ReformLevel });
                return;
            }
            foreach (KongfuReformCostItem item in cost.ItemList)
            {
                TakeItem(s, item.ItemId, (int)item.Num);
            }
            if (food.Count > 0)
            {
                RemoveKongfus(s, food);
            }
            Account.GameMoney -= cost.GameMoney;
            s.Send(Account.MoneyNtf());
            target.ReformLevel++;
            s.Send(new KongfuReformAck { Result = 0, ReformLevel = target.ReformLevel });
        }

        ProKongfuFragmentInfo KongfuFragmentInfo(int kongfuId, int[] pieces)
        {
            var info = new ProKongfuFragmentInfo { KongfuId = kongfuId };
            for (int i = 0; i < pieces.Length; i++)
                info.Fragment.Add(new ProKongfuFragmentInfo.KongfuFragment { Index = i, Num = pieces[i] });
            return info;
        }

        KongfuFragmentListAck KongfuFragmentList()
        {
            var ack = new KongfuFragmentListAck { AvoidFightEndTime = Account.AvoidFightEndTime };
            ack.Fragment.AddRange(Account.KongfuFragments.Select(kv => KongfuFragmentInfo(kv.Key, kv.Value)));
            return ack;
        }

        void Handle(Session s, KongfuFragmentListReq req)
        {
            s.Send(KongfuFragmentList());
        }

        /// <summary>
        /// One of each of the kongfu's FragmentCount pieces makes a new kongfu; -1 while one is missing.
        /// </summary>
        void Handle(Session s, KongfuFragmentCombineReq req)
        {
            ConfKongfu conf = Config.GetKongfuInfo(req.KongfuId);
            int[] pieces;
            if (conf == null || !Account.KongfuFragments.TryGetValue(req.KongfuId, out pieces) || pieces.Length < conf.FragmentCount
                || conf.FragmentCount <= 0 || pieces.Take(conf.FragmentCount).Any(n => n <= 0))
            {
                s.Send(new KongfuFragmentCombineAck { Result = -1 });
                return;
            }
            for (int i = 0; i < conf.FragmentCount; i++)
                pieces[i]--;
            var kongfu = new ProKongfuInfo { InstanceId = Account.NewInstanceId(), KongfuId = req.KongfuId, EnhanceLevel = 1 };
            Account.Kongfus.Add(kongfu);
            var got = new KongfuGetNtf();
            got.Kongfus.Add(kongfu);
            s.Send(got);
            s.Send(new KongfuFragmentUpdateNtf { Fragment = KongfuFragmentInfo(req.KongfuId, pieces) });
            s.Send(new KongfuFragmentCombineAck { Result = 0 });
        }
    }
}
