// Stands in for the game's server: the arena (a ladder of the config's NPCs and the account, challenges
// run on the project's battle simulator), PVP fight records and replays, and a won PVP fight's reward cards.
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// Arena rank to the NPC template standing there, 0 for the account; empty until the account
        /// first opens the arena.
        /// </summary>
        public readonly SortedDictionary<int, int> ArenaLadder = new SortedDictionary<int, int>();
        public int ArenaRank;
        public int ArenaHighestRank;
        public int ArenaChallengeNumLeft;
        /// <summary>
        /// Challenge refreshes bought.
        /// </summary>
        public int ArenaChallengeNumSupply;
        public readonly List<PvpRecord> PvpRecords = new List<PvpRecord>();
        /// <summary>
        /// The reward cards of the last won PVP fight until one is picked; the picked card gets the first.
        /// </summary>
        public List<ProDropItemInfo> PvpDropToChoose;
    }

    /// <summary>
    /// A PVP fight as the account's record list and replay show it.
    /// </summary>
    public class PvpRecord
    {
        public PVPFightType Type;
        public ProPVPRecordListBriefInfo Brief;
        public ProPVPFightInfo Fight;
    }

    public partial class GameServer
    {
        const int ArenaNearbyCount = 4;
        const int ArenaTopCount = 10;
        const int PvpDropCardCount = 3;
        const string AccountUserId = "player";
        readonly Random _pvpRandom = new Random();

        /// <summary>
        /// On the first visit the ladder is filled from ConfArenaNPCInfo and the account enters below
        /// the last NPC with a full day's challenges.
        /// </summary>
        void JoinArena()
        {
            Account a = Account;
            if (a.ArenaRank != 0)
            {
                return;
            }
            foreach (ConfArenaNPCInfo npc in Config.All<ConfArenaNPCInfo>())
            {
                a.ArenaLadder[npc.Rank] = npc.NPCTemplateId;
            }
            a.ArenaRank = a.ArenaHighestRank = a.ArenaLadder.Count == 0 ? 1 : a.ArenaLadder.Keys.Max() + 1;
            a.ArenaLadder[a.ArenaRank] = 0;
            a.ArenaChallengeNumLeft = Config.Const(ConfigableConstId.ArenaChallengeNumMax);
        }

        ProArenaPlayerRankInfo ArenaPlayer(int rank)
        {
            int template = Account.ArenaLadder[rank];
            ConfNPCTemplate npc = Config.GetNpcTemplate(template);
            var info = new ProArenaPlayerRankInfo
            {
                Rank = rank,
                PlayerUserId = template == 0 ? AccountUserId : "npc" + template,
                PlayerName = template == 0 ? Account.Name : npc.Name,
                PlayerLevel = (uint)(template == 0 ? Account.Level : npc.Level),
            };
            info.BattleTeam.AddRange(template == 0 ? BattleTeamInfo().Cards : NpcTeam(npc));
            return info;
        }

        /// <summary>
        /// The NPC's cards at its level in slot order, on the formation cells the account's team uses,
        /// wearing nothing.
        /// </summary>
        List<ProBattleSlotInfo> NpcTeam(ConfNPCTemplate npc)
        {
            var team = new List<ProBattleSlotInfo>();
            for (int i = 0; i < npc.CardIdList.Count; i++)
            {
                var detail = new ProCardDetailInfo { Card = new ProCardInfo { InstanceId = (ulong)(npc.ID * 100 + i), CardId = npc.CardIdList[i], Level = npc.Level } };
                detail.Equip.AddRange(Enumerable.Range(0, ConstDefine.CardEquipMax).Select(n => new ProEquipInfo()));
                detail.Kongfu.AddRange(Enumerable.Range(0, ConstDefine.CardKongfuMax).Select(n => new ProKongfuInfo()));
                team.Add(new ProBattleSlotInfo { Index = (uint)i, Card = detail, Grid = new ProVector2D { X = i / 3, Y = i % 3 } });
            }
            return team;
        }

        /// <summary>
        /// Runs the fight on the simulator from a new seed, as the client replays it; Result is the
        /// winning team's index.
        /// </summary>
        ProPVPFightInfo RunPvpFight(List<ProBattleSlotInfo> team0, List<ProBattleSlotInfo> team1)
        {
            if (LogicDataHelper.ConfigDataLoader == null)
            {
                LogicDataHelper.ConfigDataLoader = Config;
            }
            var fight = new ProPVPFightInfo { RandomSeed = _pvpRandom.Next() };
            fight.Team0.AddRange(team0);
            fight.Team1.AddRange(team1);
            var info0 = new PlayerBattleTeamInfo();
            var info1 = new PlayerBattleTeamInfo();
            PlayerContext.InitTeamInfoFromSlotInfo(info0, fight.Team0);
            PlayerContext.InitTeamInfoFromSlotInfo(info1, fight.Team1);
            var ctx = new PvpBattleSimCtx();
            var battle = new PvpBattle(1, ConstDefine.BattleTickFrameTime, fight.RandomSeed, ctx, null, info0, info1);
            while (!battle.IsBattleEnd)
            {
                battle.TickFrame();
            }
            fight.Result = ctx.WinTeam;
            return fight;
        }

        /// <summary>
        /// After a win, up to three reward cards drawn by weight from the ConfPVPRandomDropLevelBase rows
        /// open at the account's level, kept until one is picked; nothing after a loss.
        /// </summary>
        ProPVPFightDropInfo PvpDrop(bool won)
        {
            Account a = Account;
            var drop = new ProPVPFightDropInfo { OrgPlayerLevel = a.Level, NewPlayerLevel = a.Level };
            List<ConfPVPRandomDropLevelBase> rows = won ? Config.All<ConfPVPRandomDropLevelBase>().FindAll(r => r.Level <= a.Level && r.Weight > 0) : new List<ConfPVPRandomDropLevelBase>();
            while (drop.RandomDrop.Count < PvpDropCardCount && rows.Count > 0)
            {
                int roll = _pvpRandom.Next(rows.Sum(r => r.Weight));
                ConfPVPRandomDropLevelBase row = rows.First(r => (roll -= r.Weight) < 0);
                rows.Remove(row);
                drop.RandomDrop.Add(new ProDropItemInfo { Type = (int)row.Type, Id = row.ItemId, Num = row.Num });
            }
            a.PvpDropToChoose = drop.RandomDrop.Count > 0 ? drop.RandomDrop : null;
            return drop;
        }

        /// <summary>
        /// Keeps the fight as the account's record (the account on team selfTeamIndex) and tells the
        /// client, if one is signed in (s).
        /// </summary>
        void AddPvpRecord(Session s, PVPFightType type, string enemyName, ProPVPFightInfo fight, int selfTeamIndex = 0)
        {
            List<ProBattleSlotInfo> enemy = selfTeamIndex == 0 ? fight.Team1 : fight.Team0;
            var brief = new ProPVPRecordListBriefInfo
            {
                InstanceId = Account.NewInstanceId(),
                FightTime = DateTime.Now.Ticks,
                EnemyName = enemyName,
                EnemyTeamLeaderCardId = enemy.Count > 0 ? enemy[0].Card.Card.CardId : 0,
                SelfTeamIndex = selfTeamIndex,
            };
            Account.PvpRecords.Add(new PvpRecord { Type = type, Brief = brief, Fight = fight });
            s?.Send(new PVPFightNewRecordNtf { PVPFightType = (uint)type });
        }

        /// <summary>
        /// The account's rank, challenges, and the players ranked just above it (below it at the top).
        /// </summary>
        void Handle(Session s, ArenaInfoReq req)
        {
            JoinArena();
            Account a = Account;
            var ack = new ArenaInfoAck { CurrentRank = a.ArenaRank, ChallengeNumLeft = (uint)a.ArenaChallengeNumLeft, ChallengeNumSupply = a.ArenaChallengeNumSupply };
            int first = Math.Max(1, Math.Min(a.ArenaRank - ArenaNearbyCount, a.ArenaLadder.Count - ArenaNearbyCount));
            ack.PlayerNearby.AddRange(a.ArenaLadder.Keys.Where(r => r >= first && r != a.ArenaRank).Take(ArenaNearbyCount).Select(ArenaPlayer));
            s.Send(ack);
        }

        /// <summary>
        /// Fights the player at the rank if it still stands there. A win over a higher rank swaps the two
        /// ranks; a new best rank pays the ConfArenaHighestRankReward gold of each rank newly reached.
        /// Result -1: no challenge left, -2: the opponent is not at that rank (or is the account).
        /// </summary>
        void Handle(Session s, ArenaPVPFightReq req)
        {
            JoinArena();
            Account a = Account;
            int template;
            if (a.ArenaChallengeNumLeft <= 0 || !a.ArenaLadder.TryGetValue(req.Rank, out template) || template == 0 || "npc" + template != req.PlayerUserId)
            {
                s.Send(new ArenaPVPFightAck { Result = a.ArenaChallengeNumLeft <= 0 ? -1 : -2, ChallengeNumLeft = (uint)a.ArenaChallengeNumLeft, OldRank = a.ArenaRank, NewRank = a.ArenaRank, OldHighestRank = a.ArenaHighestRank });
                return;
            }
            ConfNPCTemplate npc = Config.GetNpcTemplate(template);
            ProPVPFightInfo fight = RunPvpFight(BattleTeamInfo().Cards, NpcTeam(npc));
            bool won = fight.Result == 0;
            a.ArenaChallengeNumLeft--;
            var ack = new ArenaPVPFightAck { OldRank = a.ArenaRank, OldHighestRank = a.ArenaHighestRank, FightInfo = fight, DropInfo = PvpDrop(won) };
            if (won && req.Rank < a.ArenaRank)
            {
                a.ArenaLadder[a.ArenaRank] = template;
                a.ArenaLadder[req.Rank] = 0;
                a.ArenaRank = req.Rank;
            }
            if (a.ArenaRank < a.ArenaHighestRank)
            {
                List<ConfArenaHighestRankReward> bands = Config.All<ConfArenaHighestRankReward>().OrderBy(b => b.Rank).ToList();
                for (int r = a.ArenaRank; r < a.ArenaHighestRank; r++)
                {
                    ConfArenaHighestRankReward band = bands.FirstOrDefault(b => b.Rank >= r);
                    ack.HighestRankAward += band == null ? 0 : band.GoldMoney;
                }
                a.ArenaHighestRank = a.ArenaRank;
                a.GoldMoney += ack.HighestRankAward;
                s.Send(a.MoneyNtf());
            }
            ack.NewRank = a.ArenaRank;
            ack.ChallengeNumLeft = (uint)a.ArenaChallengeNumLeft;
            AddPvpRecord(s, PVPFightType.Arena, npc.Name, fight);
            s.Send(ack);
        }

        /// <summary>
        /// Buys back a full day's challenges for the VIP level's ArenaChallengeRefreshCost of this refresh.
        /// Result -1: the VIP level's refreshes are used up, -2: too little gold.
        /// </summary>
        void Handle(Session s, ArenaChallengeNumRefreshReq req)
        {
            JoinArena();
            Account a = Account;
            ConfVIPPrivilege vip = Config.GetVIPPrivilege(a.VIPLevel);
            int cost = a.ArenaChallengeNumSupply < vip.ArenaChallengeRefreshCost.Count ? vip.ArenaChallengeRefreshCost[a.ArenaChallengeNumSupply] : 0;
            int result = a.ArenaChallengeNumSupply >= vip.ArenaChallengeRefreshCount || a.ArenaChallengeNumSupply >= vip.ArenaChallengeRefreshCost.Count ? -1 : a.GoldMoney < cost ? -2 : 0;
            if (result == 0)
            {
                a.GoldMoney -= cost;
                a.ArenaChallengeNumSupply++;
                a.ArenaChallengeNumLeft = Config.Const(ConfigableConstId.ArenaChallengeNumMax);
                s.Send(a.MoneyNtf());
            }
            s.Send(new ArenaChallengeNumRefreshAck { Result = result, ChallengeNumSupply = a.ArenaChallengeNumSupply });
        }

        void Handle(Session s, ArenaTopRankReq req)
        {
            JoinArena();
            var ack = new ArenaTopRankAck();
            ack.TopPlayers.AddRange(Account.ArenaLadder.Keys.Take(ArenaTopCount).Select(ArenaPlayer));
            s.Send(ack);
        }

        void Handle(Session s, PVPRecordListReq req)
        {
            var ack = new PVPRecordListAck();
            ack.RecordList.AddRange(Account.PvpRecords.Where(r => (int)r.Type == req.PVPFightType).Select(r => r.Brief));
            s.Send(ack);
        }

        /// <summary>
        /// An unknown record gets no answer.
        /// </summary>
        void Handle(Session s, PVPRecordReplayReq req)
        {
            PvpRecord record = Account.PvpRecords.FirstOrDefault(r => r.Brief.InstanceId == req.InstanceId);
            if (record == null)
            {
                Log("PVPRecordReplayReq: no record " + req.InstanceId);
                return;
            }
            s.Send(new PVPRecordReplayAck { Record = record.Fight });
        }

        /// <summary>
        /// The card picked (whichever) gives the first reward drawn.
        /// </summary>
        void Handle(Session s, PVPFightChooseDropItemReq req)
        {
            List<ProDropItemInfo> drops = Account.PvpDropToChoose;
            if (drops == null)
            {
                Log("PVPFightChooseDropItemReq: nothing to choose");
                return;
            }
            Account.PvpDropToChoose = null;
            GiveDrops(s, drops.Take(1));
        }
    }
}
