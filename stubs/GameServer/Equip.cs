// Stands in for the game's server: equipment on a card's slot, sell, enhance, reform and fragment combine.
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// The last reform roll, kept until it is saved or replaced; null when none is waiting.
        /// </summary>
        public ProEquipInfo PendingReformEquip;
        public ProEquipReformPropertyInfo PendingReform;
        public uint PendingReformCount;

        /// <summary>
        /// The notice of the money held, sent after the money changes.
        /// </summary>
        public PlayerMoneyInfoNtf MoneyNtf()
        {
            return new PlayerMoneyInfoNtf { CurrentGameMoney = GameMoney, CurrentGoldMoney = GoldMoney };
        }
    }

    /// <summary>
    /// Account rules shared by the equipment and kongfu handlers.
    /// </summary>
    static class EquipKongfuUtil
    {
        public static TeamSlot TeamSlot(Account a, uint index)
        {
            return a.Team.FirstOrDefault(t => t.Index == index);
        }
    }

    public partial class GameServer
    {
        readonly Random _reformRandom = new Random();

        /// <summary>
        /// Puts the equipment into the card's slot of its kind (taking it off any other card), then
        /// sends the team before the ack, as the client reads the slots from the team.
        /// </summary>
        void Handle(Session s, EquipSetReq req)
        {
            TeamSlot slot = EquipKongfuUtil.TeamSlot(Account, req.BattleTeamSlotIndex);
            ProEquipInfo equip = Account.Equips.FirstOrDefault(e => e.InstanceId == req.EquipInsId);
            if (slot == null || equip == null || (int)Config.GetEquipInfo(equip.EquipId).SubType - 1 != req.EquipSlotIndex)
            {
                s.Send(new EquipSetAck { Result = -1 });
                return;
            }
            foreach (TeamSlot t in Account.Team)
            {
                for (int i = 0; i < t.Equip.Length; i++)
                    if (t.Equip[i] == equip.InstanceId) t.Equip[i] = 0;
            }
            slot.Equip[req.EquipSlotIndex] = equip.InstanceId;
            s.Send(BattleTeamInfo());
            s.Send(new EquipSetAck { Result = 0 });
        }

        void Handle(Session s, EquipUnSetReq req)
        {
            TeamSlot slot = EquipKongfuUtil.TeamSlot(Account, req.BattleTeamSlotIndex);
            if (slot == null || req.EquipSlotIndex >= slot.Equip.Length || slot.Equip[req.EquipSlotIndex] == 0)
            {
                s.Send(new EquipUnSetAck { Result = -1 });
                return;
            }
            slot.Equip[req.EquipSlotIndex] = 0;
            s.Send(new EquipUnSetAck { Result = 0 });
        }

        /// <summary>
        /// Sells the listed equipment that nobody wears, each for its price plus the money spent
        /// enhancing it; the rest of the list is ignored.
        /// </summary>
        void Handle(Session s, EquipSellReq req)
        {
            var worn = new HashSet<ulong>(Account.Team.SelectMany(t => t.Equip));
            List<ProEquipInfo> sold = Account.Equips.FindAll(e => req.EquipInsIdList.Contains(e.InstanceId) && !worn.Contains(e.InstanceId));
            int money = sold.Sum(e => Config.GetEquipInfo(e.EquipId).Price + (int)e.EnhanceGameMoney);
            Account.Equips.RemoveAll(sold.Contains);
            Account.GameMoney += money;
            var removed = new EquipRemoveNtf();
            removed.EquipInstanceId.AddRange(sold.Select(e => e.InstanceId));
            s.Send(removed);
            s.Send(Account.MoneyNtf());
            var ack = new EquipSellAck();
            ack.ItemGet.Add(new ProDropItemInfo { Type = (int)ItemType.GameMoney, Num = (uint)money });
            s.Send(ack);
        }

        /// <summary>
        /// The cost of enhancing from this level: ConfEquipEnhanceCost by level, one value per star;
        /// 0 when the table has none.
        /// </summary>
        int EquipEnhanceCost(ProEquipInfo equip)
        {
            ConfEquipEnhanceCost row = Config.GetEquipEnhanceCost((int)equip.EnhanceLevel);
            int star = Config.GetEquipInfo(equip.EquipId).Star;
            return row != null && star >= 1 && star <= row.GameMoney.Count ? row.GameMoney[star - 1] : 0;
        }

        /// <summary>
        /// One level per step, paid from the game money, up to twice the player level; auto goes on
        /// while the next step can be paid. Result 1: level cap, 2: too little money, -1: unknown.
        /// </summary>
        void Handle(Session s, EquipEnhanceReq req)
        {
            ProEquipInfo equip = Account.Equips.FirstOrDefault(e => e.InstanceId == req.EquipInsId);
            int result = equip == null ? -1 : 0;
            int steps = 0;
            while (result == 0)
            {
                int cost = EquipEnhanceCost(equip);
                result = equip.EnhanceLevel >= Account.Level * 2 || cost == 0 ? 1 : cost > Account.GameMoney ? 2 : 0;
                if (result != 0)
                {
                    break;
                }
                Account.GameMoney -= cost;
                equip.EnhanceLevel++;
                equip.EnhanceGameMoney += (uint)cost;
                steps++;
                if (!req.IsAuto)
                {
                    break;
                }
            }
            if (steps > 0)
            {
                result = 0;
                s.Send(Account.MoneyNtf());
            }
            s.Send(new EquipEnhanceAck { Result = result, EquipInstanceId = req.EquipInsId, EnhanceLevel = equip == null ? 0 : equip.EnhanceLevel, EnhanceGameMoney = equip == null ? 0 : equip.EnhanceGameMoney });
        }

        /// <summary>
        /// A reform value's cap: the template's start plus its growth for each GrowupInterval levels.
        /// </summary>
        static int ReformCap(ConfEquipReformTemplate t, uint level, EquipReformPropertyId id)
        {
            int n = (int)level / t.GrowupInterval;
            switch (id)
            {
                case EquipReformPropertyId.HP: return t.HPMaxInit + t.HPMaxGrows * n;
                case EquipReformPropertyId.Attack: return t.AttackMaxInit + t.AttackMaxGrows * n;
                case EquipReformPropertyId.DamageRecvAdd: return t.DamageRecvAddMaxInit + t.DamageRecvAddMaxGrows * n;
                case EquipReformPropertyId.DamageAdd: return t.DamageAddMaxInit + t.DamageAddMaxGrows * n;
            }
            return 0;
        }

        /// <summary>
        /// Pays reform stones (and gold for the advanced kind) per reform, then rolls each property of
        /// the kind's property table between 0 and its cap, ReformCount times, and keeps the roll with
        /// the highest sum until saved. The other properties keep their values. Result 1: gold,
        /// 2: stones, 3: every value at its cap, -1: unknown equipment.
        /// </summary>
        void Handle(Session s, EquipReformReq req)
        {
            ProEquipInfo equip = Account.Equips.FirstOrDefault(e => e.InstanceId == req.EquipInsId);
            ConfEquipReformTemplate template = equip == null ? null : Config.GetEquipReformTemplate(Config.GetEquipInfo(equip.EquipId).ReformTemplateId);
            int count = (int)req.ReformCount;
            bool advance = req.ReformType == EquipLockType.ELT_Advance;
            int itemId = Config.Const(ConfigableConstId.EquipReformNeedItemId);
            int items = count * Config.Const(advance ? ConfigableConstId.AdvancedEquipReformNeedItemNum : ConfigableConstId.NormalEquipReformNeedItemNum);
            int gold = advance ? count * Config.Const(ConfigableConstId.AdvancedEquipReformGoldMoney) : 0;
            int have = Held(itemId);
            var ids = new[] { EquipReformPropertyId.HP, EquipReformPropertyId.Attack, EquipReformPropertyId.DamageRecvAdd, EquipReformPropertyId.DamageAdd };
            ProEquipReformPropertyInfo now = equip == null ? null : equip.ReformInfo ?? new ProEquipReformPropertyInfo();
            int result = equip == null ? -1 : gold > Account.GoldMoney ? 1 : items > have ? 2
                : template == null || ids.All(id => ReformValue(now, id) == ReformCap(template, equip.EnhanceLevel, id)) ? 3 : 0;
            if (result != 0)
            {
                s.Send(new EquipReformAck { Result = result });
                return;
            }
            TakeItem(s, itemId, items);
            Account.GoldMoney -= gold;
            ProEquipReformPropertyInfo best = null;
            for (int i = 0; i < count; i++)
            {
                var roll = new ProEquipReformPropertyInfo { HP = now.HP, Attack = now.Attack, DamageRecvAdd = now.DamageRecvAdd, DamageAdd = now.DamageAdd };
                foreach (EquipReformPropertyId id in ids)
                {
                    bool inTable = advance ? Config.GetAdvancedEquipReformPropertyInfo(id) != null : Config.GetNormalEquipReformPropertyInfo(id) != null;
                    if (inTable)
                        SetReformValue(roll, id, _reformRandom.Next(ReformCap(template, equip.EnhanceLevel, id) + 1));
                }
                if (best == null || ids.Sum(id => ReformValue(roll, id)) > ids.Sum(id => ReformValue(best, id)))
                    best = roll;
            }
            Account.PendingReformEquip = equip;
            Account.PendingReform = best;
            Account.PendingReformCount = (uint)count;
            s.Send(Account.MoneyNtf());
            s.Send(new EquipReformAck { Result = 0, ReformProperty = best });
        }

        static int ReformValue(ProEquipReformPropertyInfo p, EquipReformPropertyId id)
        {
            switch (id)
            {
                case EquipReformPropertyId.HP: return p.HP;
                case EquipReformPropertyId.Attack: return p.Attack;
                case EquipReformPropertyId.DamageRecvAdd: return p.DamageRecvAdd;
                default: return p.DamageAdd;
            }
        }

        static void SetReformValue(ProEquipReformPropertyInfo p, EquipReformPropertyId id, int value)
        {
            switch (id)
            {
                case EquipReformPropertyId.HP: p.HP = value; break;
                case EquipReformPropertyId.Attack: p.Attack = value; break;
                case EquipReformPropertyId.DamageRecvAdd: p.DamageRecvAdd = value; break;
                default: p.DamageAdd = value; break;
            }
        }

        /// <summary>
        /// Keeps the waiting reform roll on its equipment and counts its reforms; -1 without one.
        /// </summary>
        void Handle(Session s, EquipReformSaveResultReq req)
        {
            ProEquipInfo equip = Account.PendingReformEquip;
            if (equip == null || !Account.Equips.Contains(equip))
            {
                s.Send(new EquipReformSaveResultAck { Result = -1 });
                return;
            }
            equip.ReformInfo = Account.PendingReform;
            equip.ReformCount += Account.PendingReformCount;
            Account.PendingReformEquip = null;
            Account.PendingReform = null;
            s.Send(new EquipReformSaveResultAck { Result = 0, EquipInstanceId = equip.InstanceId, ReformCount = equip.ReformCount, ReformProperty = equip.ReformInfo });
        }

        /// <summary>
        /// CombineCount fragments make one new piece of that equipment; -1 with fewer.
        /// </summary>
        void Handle(Session s, EquipFragmentCombineReq req)
        {
            ConfEquip conf = Config.GetEquipInfo(req.EquipId);
            uint have;
            Account.EquipFragments.TryGetValue(req.EquipId, out have);
            if (conf == null || conf.CombineCount <= 0 || have < conf.CombineCount)
            {
                s.Send(new EquipFragmentCombineAck { Result = -1 });
                return;
            }
            have -= (uint)conf.CombineCount;
            if (have == 0) Account.EquipFragments.Remove(req.EquipId); else Account.EquipFragments[req.EquipId] = have;
            var equip = new ProEquipInfo { InstanceId = Account.NewInstanceId(), EquipId = req.EquipId, ReformInfo = new ProEquipReformPropertyInfo() };
            Account.Equips.Add(equip);
            var got = new EquipGetNtf();
            got.Equips.Add(equip);
            s.Send(got);
            s.Send(new EquipFragmentUpdateNtf { Fragment = new ProEquipFragmentInfo { EquipId = req.EquipId, CollectCount = have } });
            s.Send(new EquipFragmentCombineAck { Result = 0 });
        }
    }
}
