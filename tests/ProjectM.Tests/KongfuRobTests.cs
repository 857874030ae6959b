/*
 * Tests kongfu rob against the server's NPC opponents through GameSession's PlayerContext. Start
 * gives the account no pieces of kongfu 3001 and sets every NPC row's rob chance in the server
 * config, which is changed in place. Each helper sends one request and returns its ack through
 * Ask. The tests then compare the ack with the client's fragment list and the server account. A
 * list request fixes the opponents that a fight request later picks by Index.
 */
using System;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Kongfu rob: the game's PlayerContext against the server stand-in's NPC opponents, fights,
    /// avoid-fight time and winning-streak boxes.
    /// </summary>
    [Collection("Engine")]
    public class KongfuRobTests
    {
        const int Kongfu = 3001;

        /// <summary>
        /// The account lacks every piece of the kongfu, and every NPC takes the piece with the chance given.
        /// </summary>
        static Client Start(int robProbability)
        {
            // Array.Clear zeroes the count of every piece of this kongfu on the account.
            var c = new Client(a => Array.Clear(a.KongfuFragments[Kongfu]));
            foreach (ConfKongfuRobNPCInfo row in c.Server.Config.GetKongfuRobNpcInfoMap().Values)
            {
                // With 100, a win always yields the piece in these tests, and with 0 it never
                // does.
                row.RobProbability = robProbability;
            }
            return c;
        }

        static KongfuRobPlayerListAck List(Client c, int piece)
        {
            return c.Ask<KongfuRobPlayerListAck>(h => c.Pc.EventOnKongfuRobPlayerListAck += h, () => c.Pc.OnKongfuRobPlayerListReq(Kongfu, piece));
        }

        static KognfuRobPVPFightAck Fight(Client c, uint index)
        {
            return c.Ask<KognfuRobPVPFightAck>(h => c.Pc.EventOnKongfuRobPVPFightAck += h, () => c.Pc.OnKognfuRobPVPFightReq(index));
        }

        static KongfuRobAvoidingFightAck Avoid(Client c)
        {
            return c.Ask<KongfuRobAvoidingFightAck>(h => c.Pc.EventOnKongfuRobAvoidingFightAck += h, () => c.Pc.OnKongfuRobAvoidingFightReq());
        }

        static KongfuRobWinningStreakBonusAck Box(Client c, uint index)
        {
            return c.Ask<KongfuRobWinningStreakBonusAck>(h => c.Pc.EventOnKongfuRobWinningStreakBonusAck += h, () => c.Pc.OnKongfuRobWinningStreakBonusReq(index));
        }

        /// <summary>
        /// The opponent built from the weakest NPC template (one of the two weakest is always offered).
        /// </summary>
        static ProKongfuRobPlayerInfo Weakest(KongfuRobPlayerListAck list)
        {
            // Orders by player level first and team size second, and takes the first.
            return list.PlayerList.OrderBy(p => p.PlayerLevel).ThenBy(p => p.BattleTeam.Count).First();
        }

        static int Piece(Client c, int index)
        {
            // First throws if the kongfu has no fragment entry. A piece missing from the entry
            // counts as 0.
            ClientKongfuFragmentInfo info = c.Pc.clientKongfuFragmentList.First(f => f.KongfuId == Kongfu);
            KongfuFragment piece = info.Fragment.FirstOrDefault(f => f.Index == index);
            return piece == null ? 0 : piece.Num;
        }

        [Fact]
        public void AWonFightTakesThePieceTheServerDrawsAndCostsEnergy()
        {
            using (Client c = Start(100))
            {
                KongfuRobPlayerListAck list = List(c, 2);
                // Four NPC opponents, each with a team and a distinct name.
                Assert.Equal(4, list.PlayerList.Count);
                Assert.All(list.PlayerList, p => Assert.True(p.IsRobotNpc && p.BattleTeam.Count > 0));
                Assert.Equal(list.PlayerList.Count, list.PlayerList.Select(p => p.PlayerName).Distinct().Count());
                int energy = c.Pc.energy;

                KognfuRobPVPFightAck ack = Fight(c, Weakest(list).Index);

                Assert.Equal(0, ack.Result);
                // ack.Result 0 means the request was accepted. FightInfo.Result 0 means a win, and
                // 1 means a loss.
                Assert.Equal(0, ack.FightInfo.Result);
                Assert.Equal(energy - c.Server.Config.Const(ConfigableConstId.KongfuRobEnergyCost), c.Pc.energy);
                Assert.Equal((int)ItemType.KongfuFragment, ack.KongfuFragment.Type);
                Assert.Equal(Kongfu, ack.KongfuFragment.Id);
                // The piece taken is the index the list was asked for, here piece 2, one unit.
                Assert.Equal(2, ack.KongfuFragment.KongfuIndex);
                Assert.Equal(1u, ack.KongfuFragment.Num);
                Assert.Equal(1, Piece(c, 2));
                Assert.Equal(1, c.Server.Account.KongfuFragments[Kongfu][2]);
                Assert.NotEmpty(ack.DropInfo.RandomDrop);
                // One win sets the streak to 1.
                Assert.Equal(1, List(c, 2).WinningStreakCount);
                var records = c.Ask<PVPRecordListAck>(h => c.Pc.EventOnPVPRecordListAck += h, () => c.Pc.OnPVPRecordListReq(PVPFightType.KongfuRob)).RecordList;
                Assert.True(records.Count(r => r.SelfTeamIndex == 1) >= 2);
            }
        }

        [Fact]
        public void AWinWithoutLuckOrALossTakesNoPiece()
        {
            using (Client c = Start(0))
            {
                // With a rob chance of 0, a win gives no piece.
                KognfuRobPVPFightAck won = Fight(c, Weakest(List(c, 0)).Index);
                Assert.Equal(0, won.FightInfo.Result);
                Assert.Equal(0u, won.KongfuFragment.Num);
                Assert.Equal(0, Piece(c, 0));

                // Only the first team member is kept, so the fight against the strongest opponent
                // is lost.
                c.Server.Account.Team.RemoveRange(1, c.Server.Account.Team.Count - 1);
                // The chance goes up to 100 so that only the loss can explain why no piece is
                // taken.
                foreach (ConfKongfuRobNPCInfo row in c.Server.Config.GetKongfuRobNpcInfoMap().Values)
                {
                    row.RobProbability = 100;
                }
                KongfuRobPlayerListAck list = List(c, 0);
                KognfuRobPVPFightAck lost = Fight(c, list.PlayerList.OrderByDescending(p => p.PlayerLevel).First().Index);
                Assert.Equal(1, lost.FightInfo.Result);
                Assert.Equal(0u, lost.KongfuFragment.Num);
                Assert.Empty(lost.DropInfo.RandomDrop);
                Assert.Equal(0, Piece(c, 0));
                // The loss leaves the streak at 1, the count from the earlier win.
                Assert.Equal(1, List(c, 0).WinningStreakCount);
            }
        }

        [Fact]
        public void FightsAreRefusedDuringAvoidTimeAndWithoutEnergy()
        {
            using (Client c = Start(100))
            {
                KongfuRobPlayerListAck list = List(c, 1);
                // The constant is the id of the item that pays for avoid time.
                int item = c.Server.Config.Const(ConfigableConstId.KongfuRobAvoidFightItemCost);
                uint tokens = c.Pc.GetItemCountById(item);
                int gold = c.Pc.goldMoney, energy = c.Pc.energy;
                Assert.True(tokens > 0);

                // The first avoid spends one token. The end time is stored on the client as
                // DateTime ticks, about two hours from now.
                KongfuRobAvoidingFightAck first = Avoid(c);
                Assert.Equal(0, first.Result);
                Assert.Equal(tokens - 1, c.Pc.GetItemCountById(item));
                Assert.Equal(first.AvoidFightEndTime, c.Pc.avoidBattleEndTime);
                Assert.InRange(new DateTime(first.AvoidFightEndTime) - DateTime.Now, TimeSpan.FromMinutes(119), TimeSpan.FromMinutes(120));

                KognfuRobPVPFightAck refused = Fight(c, list.PlayerList[0].Index);
                // -3 means a fight during avoid time. No energy is spent and no record is written.
                Assert.Equal(-3, refused.Result);
                Assert.Equal(energy, c.Pc.energy);
                Assert.DoesNotContain(c.Server.Account.PvpRecords, r => r.Brief.SelfTeamIndex == 0);

                // With no tokens left, the next avoid is paid in gold.
                c.Server.Account.Items[item] = 0;
                KongfuRobAvoidingFightAck paid = Avoid(c);
                Assert.Equal(0, paid.Result);
                Assert.Equal(gold - c.Server.Config.Const(ConfigableConstId.KongfuRobAvoidFightGoldCost), c.Pc.goldMoney);
                // The second avoid adds two hours to the previous end time, not to the current
                // time.
                Assert.Equal(first.AvoidFightEndTime + TimeSpan.FromHours(2).Ticks, paid.AvoidFightEndTime);
                c.Server.Account.GoldMoney = 0;
                // With neither tokens nor gold, avoid returns -1.
                Assert.Equal(-1, Avoid(c).Result);

                // Avoid time is cleared and energy is set to 1, so the fight fails for lack of
                // energy with -2. An index that is not on the list gives -1.
                c.Server.Account.AvoidFightEndTime = 0;
                c.Server.Account.Energy = 1;
                Assert.Equal(-2, Fight(c, list.PlayerList[0].Index).Result);
                Assert.Equal(-1, Fight(c, 9).Result);
            }
        }

        [Fact]
        public void AStreakBoxNeedsItsWinsAndIsTakenOnce()
        {
            using (Client c = Start(100))
            {
                // Box 0 with no wins returns -3.
                Assert.Equal(-3, Box(c, 0).Result);
                c.Server.Account.RobWinCount = 2;
                int money = c.Pc.gameMoney;
                // Static box 802 is the reward checked for streak box 1.
                ConfStaticBox box = c.Server.Config.GetStaticBoxInfo(802);

                KongfuRobWinningStreakBonusAck ack = Box(c, 1);

                Assert.Equal(0, ack.Result);
                Assert.Equal(box.Content.Count, ack.ItemList.Count);
                Assert.Equal(money + (int)box.Content.First(i => i.Type == ItemType.GameMoney).Num, c.Pc.gameMoney);
                // Box 1 taken twice returns -2. Box 2 needs more than the 2 wins held and returns
                // -3. Index 3 returns -1.
                Assert.Equal(-2, Box(c, 1).Result);
                Assert.Equal(-3, Box(c, 2).Result);
                Assert.Equal(-1, Box(c, 3).Result);
                // BonusTaken reads 2 after box 1 is taken, which matches bit 1 being set.
                Assert.Equal(2u, List(c, 0).BonusTaken);
            }
        }
    }
}
