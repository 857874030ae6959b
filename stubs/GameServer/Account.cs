// Stands in for the game's server: the one account it keeps in memory, seeded from the config tables.
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    /// <summary>
    /// The player's state, held as the protocol messages carry it. Instance ids are unique across kinds.
    /// </summary>
    public partial class Account
    {
        public string Name;
        public int Level;
        public int Exp;
        public int GameMoney;
        public int GoldMoney;
        public int LegacyPoint;
        public int VIPLevel;
        public int UserGuideId;
        public int Strength;
        public int Energy;
        /// <summary>
        /// When the next point comes back (while below the maximum).
        /// </summary>
        public DateTime StrengthIncTime;
        public DateTime EnergyIncTime;
        public int StrengthSupplementCount;
        public int EnergySupplementCount;
        public string SessionToken;

        public readonly List<ProCardInfo> Cards = new List<ProCardInfo>();
        public readonly List<ProEquipInfo> Equips = new List<ProEquipInfo>();
        public readonly List<ProKongfuInfo> Kongfus = new List<ProKongfuInfo>();
        /// <summary>
        /// Item id to count; card and equipment fragments by card / equipment id to count.
        /// </summary>
        public readonly SortedDictionary<int, int> Items = new SortedDictionary<int, int>();
        public readonly SortedDictionary<int, uint> CardFragments = new SortedDictionary<int, uint>();
        public readonly SortedDictionary<int, uint> EquipFragments = new SortedDictionary<int, uint>();
        /// <summary>
        /// CurrencyType (card soul, arena credit) to amount.
        /// </summary>
        public readonly SortedDictionary<int, int> Currency = new SortedDictionary<int, int>();
        public readonly List<TeamSlot> Team = new List<TeamSlot>();
        /// <summary>
        /// Instance progress; empty for a new player.
        /// </summary>
        public readonly List<ProPveInstanceInfo> Chapters = new List<ProPveInstanceInfo>();

        ulong _lastInstanceId;

        public ulong NewInstanceId()
        {
            return ++_lastInstanceId;
        }

        /// <summary>
        /// A new level-1 player with full strength and energy, legacy points to enhance cards, one of
        /// every card below five stars
        /// (those come from rewards only), equipment and kongfu in the tables, a few items and
        /// fragments, and the opened team slots filled with the first cards, the first of them
        /// wearing the first equipment and kongfu.
        /// </summary>
        public static Account Create(ServerConfigDataLoader conf)
        {
            var a = new Account();
            string name = conf.GetRandomName();
            a.Name = string.IsNullOrEmpty(name) ? "Player" : name;
            a.Level = 1;
            a.GameMoney = 10000;
            a.GoldMoney = 500;
            a.LegacyPoint = 2000;
            a.Currency[(int)CurrencyType.CardSoul] = 1000;
            a.Currency[(int)CurrencyType.ArenaCredit] = 1000;
            a.Strength = conf.Const(ConfigableConstId.PlayerStrengthMax);
            a.Energy = conf.Const(ConfigableConstId.PlayerEnergyMax);
            a.StrengthIncTime = a.EnergyIncTime = DateTime.Now;
            a.SeedMails(conf, DateTime.Now);
            foreach (ConfCardInfo c in conf.All<ConfCardInfo>().FindAll(x => x.Star < 5))
            {
                a.Cards.Add(new ProCardInfo { InstanceId = a.NewInstanceId(), CardId = c.CardId, Level = 1 });
                a.CardFragments[c.CardId] = 5;
            }
            a.SeedSpareCards();
            foreach (ConfEquip e in conf.All<ConfEquip>())
            {
                a.Equips.Add(new ProEquipInfo { InstanceId = a.NewInstanceId(), EquipId = e.ID, ReformInfo = new ProEquipReformPropertyInfo() });
                a.EquipFragments[e.ID] = 3;
            }
            foreach (ConfKongfu k in conf.All<ConfKongfu>())
            {
                a.Kongfus.Add(new ProKongfuInfo { InstanceId = a.NewInstanceId(), KongfuId = k.ID, EnhanceLevel = 1 });
                Array.Fill(a.KongfuFragments[k.ID] = new int[k.FragmentCount], 1);
            }
            foreach (ConfItem i in conf.All<ConfItem>())
            {
                a.Items[i.ID] = 5;
            }
            for (int i = 0; i < a.Cards.Count && i < ConstDefine.BattleTeamSize; i++)
            {
                ConfBattleTeamSlotUnlock unlock = conf.GetBattleTeamSlotUnlock(i);
                if (unlock == null || unlock.UnlockPlayerLevel > a.Level)
                {
                    break;
                }
                a.Team.Add(new TeamSlot { Index = (uint)i, CardInstanceId = a.Cards[i].InstanceId, Grid = new ProVector2D { X = i / 3, Y = i % 3 } });
            }
            // The slot index is SubType - 1, as the client sets them.
            if (a.Team.Count > 0 && a.Equips.Count > 0)
                Wear(a.Team[0].Equip, (int)conf.GetEquipInfo(a.Equips[0].EquipId).SubType - 1, a.Equips[0].InstanceId);
            if (a.Team.Count > 0 && a.Kongfus.Count > 0)
                Wear(a.Team[0].Kongfu, (int)conf.GetKongfuInfo(a.Kongfus[0].KongfuId).SubType - 1, a.Kongfus[0].InstanceId);
            return a;
        }

        static void Wear(ulong[] slots, int slot, ulong instanceId)
        {
            if (slot >= 0 && slot < slots.Length)
            {
                slots[slot] = instanceId;
            }
        }

        /// <summary>
        /// Adds the strength and energy that have come back by now: one point per period up to the maximum,
        /// the way the client counts them.
        /// </summary>
        public void Recover(DateTime now, ServerConfigDataLoader conf)
        {
            Recover(ref Strength, ref StrengthIncTime, conf.Const(ConfigableConstId.PlayerStrengthMax), conf.Const(ConfigableConstId.StrengthRecoverthPeriod), now);
            Recover(ref Energy, ref EnergyIncTime, conf.Const(ConfigableConstId.PlayerEnergyMax), conf.Const(ConfigableConstId.EnergyRecoverthPeriod), now);
        }

        static void Recover(ref int value, ref DateTime incTime, int max, int period, DateTime now)
        {
            while (value < max && period > 0 && now >= incTime)
            {
                value++;
                incTime = incTime.AddSeconds(period);
            }
            if (value >= max)
            {
                incTime = now.AddSeconds(period);
            }
        }

        /// <summary>
        /// Whole seconds from now until incTime, at least 0.
        /// </summary>
        public static int Countdown(DateTime now, DateTime incTime)
        {
            return Math.Max(0, (int)Math.Ceiling((incTime - now).TotalSeconds));
        }
    }

    /// <summary>
    /// A battle-team slot: its card, formation cell and the instance ids worn in each equipment and
    /// kongfu slot (0 for an empty slot).
    /// </summary>
    public class TeamSlot
    {
        public uint Index;
        public ulong CardInstanceId;
        public ProVector2D Grid;
        public readonly ulong[] Equip = new ulong[ConstDefine.CardEquipMax];
        public readonly ulong[] Kongfu = new ulong[ConstDefine.CardKongfuMax];
    }

    /// <summary>
    /// The shared config loader, with every row of a table in file order.
    /// </summary>
    public class ServerConfigDataLoader : Quaterex.ProjectM.ConfigDataLoader.ConfigDataLoader
    {
        public List<T> All<T>()
        {
            return Rows<T>();
        }

        /// <summary>
        /// The value of a ConfConfigableConst row, 0 without the row.
        /// </summary>
        public int Const(ConfigableConstId id)
        {
            ConfConfigableConst row = GetConfigableConst(id);
            return row == null ? 0 : row.Value;
        }
    }
}
