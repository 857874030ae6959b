// Stands in for the game's server: kongfu rob (NPC opponents from the config for a kongfu fragment piece,
// fights run on the project's battle simulator, avoid-fight time, winning-streak boxes, the NPCs' robs
// of the account as its defence records).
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
        /// The piece being robbed (kongfu id, 0-based piece) and the opponents offered for it, each with its
        /// ConfKongfuRobNPCInfo row.
        /// </summary>
        public int RobKongfuId;
        public int RobFragmentIndex;
        public readonly List<KeyValuePair<ProKongfuRobPlayerInfo, ConfKongfuRobNPCInfo>> RobOpponents = new List<KeyValuePair<ProKongfuRobPlayerInfo, ConfKongfuRobNPCInfo>>();
        public int RobWinCount;
        /// <summary>
        /// Bit i set: winning-streak box i taken.
        /// </summary>
        public uint RobBonusTaken;
        /// <summary>
        /// DateTime ticks until which the account avoids fights.
        /// </summary>
        public long AvoidFightEndTime;
    }

    public partial class GameServer
    {
        const int RobOpponentCount = 4;
        static readonly TimeSpan AvoidFightTime = TimeSpan.FromHours(2);
        /// <summary>
        /// The winning-streak boxes: ConfStaticBox id and the wins each needs, as the client's
        /// KongfuRobOpponentSelectTask lists them.
        /// </summary>
        static readonly int[,] RobBonusBoxes = { { 801, 1 }, { 802, 2 }, { 803, 3 } };

        /// <summary>
        /// Up to four ConfKongfuRobNPCInfo rows drawn at random, as the opponents for the current piece.
        /// </summary>
        KongfuRobPlayerListAck RobPlayerList()
        {
            Account a = Account;
            a.RobOpponents.Clear();
            foreach (ConfKongfuRobNPCInfo row in Config.GetKongfuRobNpcInfoMap().Values.OrderBy(r => _pvpRandom.Next()).Take(RobOpponentCount))
            {
                ConfNPCTemplate npc = Config.GetNpcTemplate(row.NPCTemplateId);
                var info = new ProKongfuRobPlayerInfo { Index = (uint)a.RobOpponents.Count, IsRobotNpc = true, PlayerName = npc.Name, PlayerLevel = (uint)npc.Level };
                info.BattleTeam.AddRange(NpcTeam(npc));
                a.RobOpponents.Add(new KeyValuePair<ProKongfuRobPlayerInfo, ConfKongfuRobNPCInfo>(info, row));
            }
            var ack = new KongfuRobPlayerListAck { BonusTaken = a.RobBonusTaken, WinningStreakCount = a.RobWinCount };
            ack.PlayerList.AddRange(a.RobOpponents.Select(o => o.Key));
            return ack;
        }

        /// <summary>
        /// Each ConfKongfuRobNPCInfo NPC has once tried to rob the new account: the fight run on the
        /// simulator with the NPC on team 0, kept as the account's defence record.
        /// </summary>
        void SeedRobDefenceRecords()
        {
            foreach (ConfKongfuRobNPCInfo row in Config.GetKongfuRobNpcInfoMap().Values)
            {
                ConfNPCTemplate npc = Config.GetNpcTemplate(row.NPCTemplateId);
                AddPvpRecord(null, PVPFightType.KongfuRob, npc.Name, RunPvpFight(NpcTeam(npc), BattleTeamInfo().Cards), 1);
            }
        }

        void Handle(Session s, KongfuRobPlayerListReq req)
        {
            Account.RobKongfuId = req.KongfuId;
            Account.RobFragmentIndex = req.KongfuFragmentIndex;
            s.Send(RobPlayerList());
        }

        void Handle(Session s, KongfuRobRefreshReq req)
        {
            s.Send(RobPlayerList());
        }

        /// <summary>
        /// Fights the offered opponent for KongfuRobEnergyCost energy. A win takes the piece with the
        /// opponent's RobProbability. Result -1: no such opponent, -2: too little energy, -3: the account
        /// is avoiding fights.
        /// </summary>
        void Handle(Session s, KognfuRobPVPFightReq req)
        {
            Account a = Account;
            DateTime now = DateTime.Now;
            a.Recover(now, Config);
            int cost = Config.Const(ConfigableConstId.KongfuRobEnergyCost);
            KeyValuePair<ProKongfuRobPlayerInfo, ConfKongfuRobNPCInfo> opponent = a.RobOpponents.FirstOrDefault(o => o.Key.Index == req.Index);
            ConfKongfu kongfu = Config.GetKongfuInfo(a.RobKongfuId);
            int result = opponent.Key == null || kongfu == null ? -1 : now.Ticks < a.AvoidFightEndTime ? -3 : a.Energy < cost ? -2 : 0;
            if (result != 0)
            {
                s.Send(new KognfuRobPVPFightAck { Result = result, AvoidFightEndTime = a.AvoidFightEndTime });
                return;
            }
            a.Energy -= cost;
            s.Send(StrengthEnergyNtf(now));
            ProPVPFightInfo fight = RunPvpFight(BattleTeamInfo().Cards, opponent.Key.BattleTeam);
            bool won = fight.Result == 0;
            var piece = new ProDropItemInfo { Type = (int)ItemType.KongfuFragment, Id = a.RobKongfuId, KongfuIndex = a.RobFragmentIndex };
            if (won)
            {
                a.RobWinCount++;
                if (_pvpRandom.Next(100) < opponent.Value.RobProbability && a.RobFragmentIndex >= 0 && a.RobFragmentIndex < kongfu.FragmentCount)
                {
                    int[] pieces;
                    if (!a.KongfuFragments.TryGetValue(a.RobKongfuId, out pieces))
                    {
                        a.KongfuFragments[a.RobKongfuId] = pieces = new int[kongfu.FragmentCount];
                    }
                    pieces[a.RobFragmentIndex]++;
                    piece.Num = 1;
                    s.Send(new KongfuFragmentUpdateNtf { Fragment = KongfuFragmentInfo(a.RobKongfuId, pieces) });
                }
            }
            var ack = new KognfuRobPVPFightAck { AvoidFightEndTime = a.AvoidFightEndTime, FightInfo = fight, DropInfo = PvpDrop(won), KongfuFragment = piece };
            AddPvpRecord(s, PVPFightType.KongfuRob, opponent.Key.PlayerName, fight);
            s.Send(ack);
        }

        /// <summary>
        /// Avoids fights for two more hours, paid with one KongfuRobAvoidFightItemCost item while the
        /// account holds one, otherwise with KongfuRobAvoidFightGoldCost gold. Result -1: too little gold.
        /// </summary>
        void Handle(Session s, KongfuRobAvoidingFightReq req)
        {
            Account a = Account;
            int gold = Config.Const(ConfigableConstId.KongfuRobAvoidFightGoldCost);
            if (!TakeItem(s, Config.Const(ConfigableConstId.KongfuRobAvoidFightItemCost), 1))
            {
                if (a.GoldMoney < gold)
                {
                    s.Send(new KongfuRobAvoidingFightAck { Result = -1, AvoidFightEndTime = a.AvoidFightEndTime });
                    return;
                }
                a.GoldMoney -= gold;
                s.Send(a.MoneyNtf());
            }
            a.AvoidFightEndTime = Math.Max(a.AvoidFightEndTime, DateTime.Now.Ticks) + AvoidFightTime.Ticks;
            s.Send(new KongfuRobAvoidingFightAck { Result = 0, AvoidFightEndTime = a.AvoidFightEndTime });
        }

        /// <summary>
        /// Gives the box's ConfStaticBox content. Result -1: no such box, -2: already taken, -3: too few wins.
        /// </summary>
        void Handle(Session s, KongfuRobWinningStreakBonusReq req)
        {
            Account a = Account;
            uint i = req.BonusIndex;
            int result = i >= RobBonusBoxes.GetLength(0) ? -1 : (a.RobBonusTaken & (1u << (int)i)) != 0 ? -2 : a.RobWinCount < RobBonusBoxes[i, 1] ? -3 : 0;
            var ack = new KongfuRobWinningStreakBonusAck { Result = result };
            if (result == 0)
            {
                a.RobBonusTaken |= 1u << (int)i;
                ack.ItemList.AddRange(BoxContent(RobBonusBoxes[i, 0]));
                GiveDrops(s, ack.ItemList);
            }
            s.Send(ack);
        }
    }
}
