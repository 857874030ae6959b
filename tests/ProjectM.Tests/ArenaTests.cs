/*
 * Runs arena fights through the game's PlayerContext against the ladder held by c.Server and
 * checks ranks, rewards, challenge counts, refreshes and fight records. Helpers wrap each request
 * in Ask with its acknowledgement event. Replay rebuilds a fight from its team slots and seed and
 * runs it on PvpBattle, so the result the server reports can be compared with a fresh simulation.
 * A new account starts below every arena NPC, at rank NPC count + 1, which the tests use to
 * predict ranks.
 */
using System.Collections.Generic;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Arena: the game's PlayerContext against the server stand-in's ladder, fights run on the
    /// simulator, challenge refreshes and fight records.
    /// </summary>
    [Collection("Engine")]
    public class ArenaTests
    {
        static ArenaInfoAck Info(Client c)
        {
            return c.Ask<ArenaInfoAck>(h => c.Pc.EventOnArenaInfoAck += h, () => c.Pc.OnArenaInfoReq());
        }

        static ArenaPVPFightAck Fight(Client c, ProArenaPlayerRankInfo enemy)
        {
            // The enemy's rank is sent with its user id, so naming a rank the enemy does not hold
            // is refused.
            return c.Ask<ArenaPVPFightAck>(h => c.Pc.EventOnArenaPVPFightAck += h, () => c.Pc.OnArenaPVPFightReq(enemy.PlayerUserId, enemy.Rank));
        }

        static ArenaChallengeNumRefreshAck Refresh(Client c)
        {
            return c.Ask<ArenaChallengeNumRefreshAck>(h => c.Pc.EventOnArenaChallengeNumRefreshAck += h, () => c.Pc.OnArenaChallengeNumRefreshReq());
        }

        static List<ProPVPRecordListBriefInfo> Records(Client c)
        {
            // Only arena records are requested.
            return c.Ask<PVPRecordListAck>(h => c.Pc.EventOnPVPRecordListAck += h, () => c.Pc.OnPVPRecordListReq(PVPFightType.Arena)).RecordList;
        }

        /// <summary>
        /// The fight replayed on the simulator as PvpBattleTask replays it: the winning team.
        /// </summary>
        static int Replay(ProPVPFightInfo fight)
        {
            // Both teams are rebuilt from the fight's slot info; with the fight's RandomSeed the
            // simulation repeats the fight, and ticking until IsBattleEnd leaves the winner in
            // ctx.WinTeam, 0 when team0, the player's side in the win test, wins.
            var team0 = new PlayerBattleTeamInfo();
            var team1 = new PlayerBattleTeamInfo();
            PlayerContext.InitTeamInfoFromSlotInfo(team0, fight.Team0);
            PlayerContext.InitTeamInfoFromSlotInfo(team1, fight.Team1);
            var ctx = new PvpBattleSimCtx();
            var battle = new PvpBattle(1, ConstDefine.BattleTickFrameTime, fight.RandomSeed, ctx, null, team0, team1);
            while (!battle.IsBattleEnd)
            {
                battle.TickFrame();
            }
            return ctx.WinTeam;
        }

        [Fact]
        public void AWinOverTheRankAboveSwapsTheRanksAndIsRecorded()
        {
            using (var c = new Client())
            {
                ArenaInfoAck info = Info(c);
                // With npcs NPCs the player starts at npcs + 1 and sees the four ranks above; e.g.
                // 10 NPCs give rank 11 and nearby ranks 7 to 10.
                int npcs = c.Server.Config.All<ConfArenaNPCInfo>().Count;
                Assert.Equal(npcs + 1, c.Pc.currentArenaRank);
                Assert.Equal(c.Server.Config.Const(ConfigableConstId.ArenaChallengeNumMax), c.Pc.arenaRemainChallengeCount);
                Assert.Equal(Enumerable.Range(npcs - 3, 4), info.PlayerNearby.Select(p => p.Rank));
                ProArenaPlayerRankInfo above = info.PlayerNearby.Last();
                int gold = c.Pc.goldMoney;

                // A win over the rank just above swaps the two: old rank npcs + 1, new rank npcs;
                // the new best pays a HighestRankAward of 10 gold, uses one challenge, drops items
                // and flags a new record.
                ArenaPVPFightAck ack = Fight(c, above);

                Assert.Equal(0, ack.Result);
                Assert.Equal(0, ack.FightInfo.Result);
                Assert.Equal(ack.FightInfo.Result, Replay(ack.FightInfo));
                Assert.Equal(npcs + 1, c.Pc.oldRank);
                Assert.Equal(npcs, c.Pc.newRank);
                Assert.True(c.Pc.isExistHighestRankReward);
                Assert.Equal(10, ack.HighestRankAward);
                Assert.Equal(gold + 10, c.Pc.goldMoney);
                Assert.Equal(c.Server.Config.Const(ConfigableConstId.ArenaChallengeNumMax) - 1, c.Pc.arenaRemainChallengeCount);
                Assert.NotEmpty(ack.DropInfo.RandomDrop);
                Assert.True(c.Pc.IsExistNewArenaRecord);

                // The record keeps the enemy's name and leader card, its replay carries the same
                // seed, and the top list now has the player at npcs and the beaten opponent at
                // npcs + 1.
                info = Info(c);
                Assert.Equal(npcs, info.CurrentRank);
                ProPVPRecordListBriefInfo record = Records(c).Single();
                Assert.Equal(above.PlayerName, record.EnemyName);
                Assert.Equal(above.BattleTeam[0].Card.Card.CardId, record.EnemyTeamLeaderCardId);
                PVPRecordReplayAck replay = c.Ask<PVPRecordReplayAck>(h => c.Pc.EventOnPVPRecordReplayAck += h, () => c.Pc.OnPVPRecordReplayReq(record.InstanceId));
                Assert.Equal(ack.FightInfo.RandomSeed, replay.Record.RandomSeed);
                List<ProArenaPlayerRankInfo> top = c.Ask<ArenaTopRankAck>(h => c.Pc.EventOnArenaTopRankAck += h, () => c.Pc.OnArenaTopRankReq()).TopPlayers;
                Assert.Equal(Enumerable.Range(1, npcs + 1), top.Select(p => p.Rank));
                Assert.Equal(c.Pc.bjName, top[npcs - 1].PlayerName);
                Assert.Equal(above.PlayerName, top[npcs].PlayerName);
            }
        }

        [Fact]
        public void ALostFightOrAStaleOpponentKeepsTheRanks()
        {
            // The team is cut to its first card before the fight against rank 1, which the test
            // expects to lose with FightInfo.Result 1, no drop and no rank change.
            using (var c = new Client(a => a.Team.RemoveRange(1, a.Team.Count - 1)))
            {
                ArenaInfoAck info = Info(c);
                ProArenaPlayerRankInfo top = c.Ask<ArenaTopRankAck>(h => c.Pc.EventOnArenaTopRankAck += h, () => c.Pc.OnArenaTopRankReq()).TopPlayers[0];

                ArenaPVPFightAck lost = Fight(c, top);

                Assert.Equal(0, lost.Result);
                Assert.Equal(1, lost.FightInfo.Result);
                Assert.Empty(lost.DropInfo.RandomDrop);
                Assert.Equal(info.CurrentRank, lost.NewRank);
                Assert.False(c.Pc.isExistHighestRankReward);
                Assert.Equal(info.CurrentRank, Info(c).CurrentRank);

                // Raising a nearby opponent's rank makes the request name a rank it does not hold;
                // the server returns -2 and records nothing, so only the lost fight is listed.
                ProArenaPlayerRankInfo stale = info.PlayerNearby[0];
                stale.Rank++;
                Assert.Equal(-2, Fight(c, stale).Result);
                Assert.Single(Records(c));
            }
        }

        [Fact]
        public void WithoutChallengesTheFightIsRefusedUntilARefreshIsBought()
        {
            using (var c = new Client())
            {
                ProArenaPlayerRankInfo above = Info(c).PlayerNearby.Last();
                // With challenges set to zero on the server, a fight is refused with -1 and leaves
                // the rank and the records untouched.
                c.Server.Account.ArenaChallengeNumLeft = 0;
                int rank = c.Server.Account.ArenaRank, gold = c.Pc.goldMoney;
                ConfVIPPrivilege vip = c.Server.Config.GetVIPPrivilege(c.Pc.VIPLevel);

                ArenaPVPFightAck refused = Fight(c, above);
                Assert.Equal(-1, refused.Result);
                Assert.Equal(0, c.Pc.arenaRemainChallengeCount);
                Assert.Equal(rank, c.Server.Account.ArenaRank);
                Assert.Empty(Records(c));

                // One gold short of the first refresh cost returns -2; with the gold back, the
                // refresh supplies one, charges cost[0] and fills challenges to the maximum.
                c.Server.Account.GoldMoney = vip.ArenaChallengeRefreshCost[0] - 1;
                Assert.Equal(-2, Refresh(c).Result);
                c.Server.Account.GoldMoney = gold;
                ArenaChallengeNumRefreshAck bought = Refresh(c);
                Assert.Equal(0, bought.Result);
                Assert.Equal(1, bought.ChallengeNumSupply);
                Assert.Equal(gold - vip.ArenaChallengeRefreshCost[0], c.Pc.goldMoney);
                Assert.Equal(c.Pc.arenaMaxChallengeCount, c.Pc.arenaRemainChallengeCount);
                Assert.Equal(vip.ArenaChallengeRefreshCount - 1, c.Pc.GetReleaseArenaRefreshCount());
                // After a fight a second refresh is refused with -1, and the next price shown is
                // cost[1].
                Assert.Equal(0, Fight(c, above).Result);
                Assert.Equal(-1, Refresh(c).Result);
                Assert.Equal(vip.ArenaChallengeRefreshCost[1], c.Pc.GetArenaRefreshCost());
            }
        }
    }
}
