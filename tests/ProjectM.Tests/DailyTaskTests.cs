/*
 * Checks daily task counting and rewards, the daily bonus boxes, the seven-day sign-in, level
 * profits and the timed reward. Each request goes through PlayerContext and is checked against the
 * session server's account. Every helper pairs one ack event with its request. Account lambdas
 * preset counters, dates and levels so that each case starts from a known day state.
 */
using System;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Daily tasks and boxes, sign-in, level profit and time rewards: the game's PlayerContext
    /// against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class DailyTaskTests
    {
        static ProDailyTaskInfo Task(Client c, DailyTaskType type)
        {
            // First throws if the list has no task of that type.
            return c.Pc.DailyTaskInfoList.First(t => t.Type == (int)type);
        }

        static DailyTaskSingleRewardAck Reward(Client c, DailyTaskType type)
        {
            return c.Ask<DailyTaskSingleRewardAck>(h => c.Pc.EventOnDailyTaskSingleRewardAck += h, () => c.Pc.OnDailyTaskSingleRewardReq((int)type));
        }

        static DailyTaskBonusBoxAck Box(Client c, int index)
        {
            return c.Ask<DailyTaskBonusBoxAck>(h => c.Pc.EventOnDailyTaskBonusBoxAck += h, () => c.Pc.OnDailyTaskBonusBoxReq(index));
        }

        static PlayerSignInRewardAck SignIn(Client c)
        {
            return c.Ask<PlayerSignInRewardAck>(h => c.Pc.EventOnPlayerSignInRewardAck += h, () => c.Pc.OnSignInRewardReq());
        }

        static PlayerLevelProfitGetAck Profit(Client c, int index)
        {
            return c.Ask<PlayerLevelProfitGetAck>(h => c.Pc.EventOnPlayerLevelProfitGetAck += h, () => c.Pc.OnPlayerLevelProfitGetReq(index));
        }

        static TimeRewardAck TimeReward(Client c)
        {
            return c.Ask<TimeRewardAck>(h => c.Pc.EventOnTimeRewardAck += h, () => c.Pc.OnTimeRewardReq());
        }

        [Fact]
        public void ADrawCountsForTheGachaTaskWhoseRewardIsThenTakenOnce()
        {
            using (var c = new Client(a => a.Level = 10))
            {
                // There is one client task entry for each configured daily task.
                Assert.Equal(c.Server.Config.All<ConfDailyTaskInfo>().Count, c.Pc.DailyTaskInfoList.Count);
                Assert.Equal(0, Task(c, DailyTaskType.Gacha).CompletedNumToday);
                // Claiming before any progress is refused.
                Assert.NotEqual(0, Reward(c, DailyTaskType.Gacha).Result);
                // A continuous draw leaves the Gacha count at 0, so only single draws count toward
                // the task.
                c.Ask<MallGachaReturnInfo>(h => c.Pc.EventOnMallGachaReturnInfo += h, () => c.Pc.OnMallGachaReq(new MallGachaReq { GachaType = (int)GachaType.Gacha, IsContinuousGacha = true }));
                Assert.Equal(0, c.Server.Account.DailyCount(DailyTaskType.Gacha));

                // The test waits for the daily task update rather than the gacha result, so the
                // count below is already refreshed; h is given c as a non-null signal.
                c.Ask<object>(h => c.Pc.EventOnDailyTaskInfoAck += () => h(c), () => c.Pc.OnMallGachaReq(new MallGachaReq { GachaType = (int)GachaType.Gacha }));
                Assert.Equal(1, Task(c, DailyTaskType.Gacha).CompletedNumToday);
                Assert.True(c.Pc.HasNewTag_dailyTask());
                int money = c.Pc.gameMoney;

                DailyTaskSingleRewardAck ack = Reward(c, DailyTaskType.Gacha);

                Assert.Equal(0, ack.Result);
                uint reward = c.Server.Config.GetDailyTaskInfo(DailyTaskType.Gacha).Reward.Single(r => r.Type == ItemType.GameMoney).Num;
                Assert.Equal(money + (int)reward, c.Pc.gameMoney);
                Assert.True(Task(c, DailyTaskType.Gacha).HasRewarded);
                // A second claim is refused and money stays the same, so the reward is paid once.
                Assert.NotEqual(0, Reward(c, DailyTaskType.Gacha).Result);
                Assert.Equal(money + (int)reward, c.Pc.gameMoney);
                // PVEInstance has no progress here, so its claim is refused.
                Assert.NotEqual(0, Reward(c, DailyTaskType.PVEInstance).Result);
            }
        }

        [Fact]
        public void ABoxOpensOnceWhenTodaysFinishedTasksReachItsAchieveNum()
        {
            using (var c = new Client(a =>
            {
                // The account's daily state is reset to today first, so the counts below count as
                // today's.
                a.DailyReset(DateTime.Now);
                a.DailyCounts[DailyTaskType.Gacha] = 1;
                a.DailyCounts[DailyTaskType.EquipReform] = 1;
                a.DailyCounts[DailyTaskType.PVEInstance] = 4;
            }))
            {
                ConfDailyTaskBonusBox first = c.Server.Config.GetDailyTaskBonusBox(0);
                Assert.Equal(2, first.AchieveNum);
                int money = c.Pc.gameMoney;
                // Box 1 is refused while box 0 with AchieveNum 2 can open.
                Assert.NotEqual(0, Box(c, 1).Result);

                DailyTaskBonusBoxAck ack = Box(c, 0);

                Assert.Equal(0, ack.Result);
                Assert.Equal(1, c.Pc.BonusTakenCount);
                Assert.Equal(money + (int)first.Reward.Single(r => r.Type == ItemType.GameMoney).Num, c.Pc.gameMoney);
                Assert.Equal(first.Reward.Count, ack.DropItem.Count);
                // Reopening box 0 is refused, and so is box 3.
                Assert.NotEqual(0, Box(c, 0).Result);
                Assert.NotEqual(0, Box(c, 3).Result);
                Assert.Equal(1, c.Server.Account.DailyBonusTaken);
            }
        }

        [Fact]
        public void YesterdaysTasksAndBoxesStartOverToday()
        {
            using (var c = new Client(a =>
            {
                // Stale data from yesterday must all read as zero or unclaimed today.
                a.DailyDate = DateTime.Now.Date.AddDays(-1);
                a.DailyCounts[DailyTaskType.Gacha] = 1;
                a.DailyRewarded.Add(DailyTaskType.Gacha);
                a.DailyBonusTaken = 7;
            }))
            {
                Assert.Equal(0, Task(c, DailyTaskType.Gacha).CompletedNumToday);
                Assert.False(Task(c, DailyTaskType.Gacha).HasRewarded);
                Assert.Equal(0, c.Pc.BonusTakenCount);
            }
        }

        [Fact]
        public void SignInGivesTheNextDayOnceADayAndAFullRoundStartsOver()
        {
            // Two days signed with the last one yesterday, so today's sign-in pays day 3, index 2
            // in SigInInfoList.
            using (var c = new Client(a => { a.SignInDays = 2; a.LastSignIn = DateTime.Now.AddDays(-1); }))
            {
                Assert.False(c.Pc.HasSignInToday);
                Assert.Equal(new[] { true, true, false, false, false, false, false }, c.Pc.SigInInfoList.Select(d => d.HasSignIn));
                ConfSignInInfo day3 = c.Server.Config.GetSignInInfo(3);
                int gold = c.Pc.goldMoney;

                PlayerSignInRewardAck ack = SignIn(c);

                Assert.Equal(0, ack.Result);
                Assert.Equal(day3.Content.Count, ack.DropInfo.Count);
                Assert.Equal(gold + (int)day3.Content.Single(x => x.Type == ItemType.GoldMoney).Num, c.Pc.goldMoney);
                Assert.True(c.Pc.SigInInfoList[2].HasSignIn);
                // A second sign-in on the same day is refused and the day count stays at 3.
                Assert.NotEqual(0, SignIn(c).Result);
                Assert.Equal(3, c.Server.Account.SignInDays);
            }
            // After a full seven days the list shows no day signed, and the next sign-in starts
            // over at day 1.
            using (var c = new Client(a => { a.SignInDays = 7; a.LastSignIn = DateTime.Now.AddDays(-1); }))
            {
                Assert.True(c.Pc.SigInInfoList.All(d => !d.HasSignIn));
                Assert.Equal(0, SignIn(c).Result);
                Assert.Equal(1, c.Server.Account.SignInDays);
            }
        }

        [Fact]
        public void ALevelProfitIsTakenOnceFromItsLevelOn()
        {
            // Player level 10 reaches profit index 1 but not index 2.
            using (var c = new Client(a => a.Level = 10))
            {
                int gold = c.Pc.goldMoney;
                Assert.Equal(0, Profit(c, 1).Result);
                Assert.Equal(gold + (int)c.Server.Config.GetPlayerLevelProfitInfoByIndex(1).GoldMoneyNum, c.Pc.goldMoney);
                // The second claim of index 1 and the claim of index 2 return the server's named
                // result codes.
                Assert.Equal(GameServer.LevelProfitTaken, Profit(c, 1).Result);
                Assert.Equal(GameServer.LevelProfitLowLevel, Profit(c, 2).Result);
                PlayerLevelProfitGetAck ack = Profit(c, 0);
                // ProfitTaken is read from the ack for index 0, after indexes 1 and 0 have both
                // been taken.
                Assert.Equal(3, ack.ProfitTaken);
            }
        }

        [Fact]
        public void ATimeRewardWaitsPerPeriodUpToTheMaximum()
        {
            using (var c = new Client())
            {
                // One time reward is ready at the start.
                Assert.Equal(1, c.Pc.TimeRewardCount);
                int gold = c.Pc.goldMoney, money = c.Pc.gameMoney;
                TimeRewardAck ack = TimeReward(c);
                Assert.Equal(0, ack.Result);
                // The items paid must match exactly one configured static box: same count, and
                // each entry matches by type, id and number.
                Assert.Contains(c.Server.Config.All<ConfStaticBox>(), b => b.Content.Count == ack.ItemList.Count
                    && b.Content.All(x => ack.ItemList.Any(d => d.Type == (int)x.Type && d.Id == x.Id && d.Num == x.Num)));
                Assert.True(c.Pc.goldMoney > gold || c.Pc.gameMoney > money);
                Assert.NotEqual(0, TimeReward(c).Result);

                // Backdating ten periods should earn ten rewards, but the count is capped at
                // TimeRewardMax and one is taken. For example, with a maximum of 3 the count left
                // would be 2.
                c.Server.Account.TimeRewardTime = DateTime.Now.AddSeconds(-10 * GameServer.TimeRewardPeriod);
                Assert.Equal(0, TimeReward(c).Result);
                Assert.Equal(GameServer.TimeRewardMax - 1, c.Server.Account.TimeRewardCount);
            }
        }
    }
}
