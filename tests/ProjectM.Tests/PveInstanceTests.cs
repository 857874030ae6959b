using System;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// PVE instances: the game's PlayerContext against the server stand-in's instance rules.
    /// </summary>
    [Collection("Engine")]
    public class PveInstanceTests
    {
        /// <summary>
        /// Loaded once from a fresh GameServer so that Won and setup code can read level lists and
        /// constants before any session exists.
        /// </summary>
        internal static readonly ServerConfigDataLoader Conf = new GameServer().Config;

        /// <summary>
        /// The level's progress in the account, as a won fight leaves it.
        /// </summary>
        internal static ProPveLevelInfo Won(Account a, int instanceId, uint difficulty, int levelId, uint stars)
        {
            // Difficulty is 1-based, so difficulty 1 reads InstanceDifficultList[0] to find the
            // level list that the account's difficulty entry is built from.
            var list = Conf.GetPveLevelListInfo(Conf.GetPveInstanceInfo(instanceId).InstanceDifficultList[(int)difficulty - 1]);
            // Zero stars records the level as not completed, which lets a test seed a level that
            // has been fought but not won.
            var level = new ProPveLevelInfo { LevelId = levelId, IsCompleted = stars > 0, StarNum = stars };
            // The level is returned after being added so callers can go on to set counts such as
            // CompletedCountToday.
            a.InstanceDifficulty(instanceId, difficulty, list).LevelList.Add(level);
            return level;
        }

        /// <summary>
        /// Sweeps always target instance 1; Ask hooks the sweep ack event, sends the request and
        /// returns the ack.
        /// </summary>
        static InstanceSeepAck Sweep(Client c, int levelId, int count, uint difficulty = 1)
        {
            return c.Ask<InstanceSeepAck>(h => c.Pc.EventOnInstanceSweepAck += h, () => c.Pc.OnInstanceSweepReq(1, difficulty, levelId, (uint)count));
        }

        [Fact]
        public void ASweepSpendsStrengthPaysTheLevelAndCountsAChallenge()
        {
            // InstanceDay is today, so the seeded count of 4 is kept, and one sweep should bring
            // it to 5.
            using (var c = new Client(a => { a.Level = 5; a.InstanceDay = DateTime.Now.Date; Won(a, 1, 1, 101, 2).CompletedCountToday = 4; }))
            {
                ConfPveLevelInfo conf = c.Server.Config.GetPveLevelInfo(101);
                // Values are taken before the sweep so each gain or cost can be checked as a
                // difference.
                int strength = c.Pc.strength, money = c.Pc.gameMoney, exp = c.Pc.bjExp;
                uint stones = c.Pc.GetItemCountById(4001);

                InstanceSeepAck ack = Sweep(c, 101, 1);

                Assert.Equal(0, ack.Result);
                ProFightDropInfo drop = Assert.Single(ack.DropInfo);
                Assert.Equal(conf.StrengthCost, drop.PlayerExp);
                // Money scales with the level's monster level, e.g. monster level 10 pays ten
                // times GameMoneyPerMonsterLevel.
                Assert.Equal(GameServer.GameMoneyPerMonsterLevel * conf.MonsterLevel, drop.GameMoney);
                Assert.Contains(drop.ItemDrop, d => d.Type == (int)ItemType.Item && d.Id == 4001 && d.Num == 1);
                Assert.Equal(5, ack.CompletedCountToday);
                // The client's cached level must show the same count as the ack.
                Assert.Equal(5, c.Pc.GetInstanceInfoById(1).DifficultEasyInfo.GetLevelById(101).CompletedCountToday);
                Assert.Equal(strength - conf.StrengthCost, c.Pc.strength);
                Assert.Equal(money + drop.GameMoney, c.Pc.gameMoney);
                Assert.Equal(exp + conf.StrengthCost, c.Pc.bjExp);
                Assert.Equal(stones + 1, c.Pc.GetItemCountById(4001));
            }
        }

        /// <summary>
        /// A sweep needs stars on the level, the sweep player level, the VIP level for more than one,
        /// the challenges and the strength; a refused sweep spends nothing.
        /// </summary>
        [Fact]
        public void SweepsBreakingARuleAreRefusedAndSpendNothing()
        {
            // The account sits exactly at the sweep level, so lowering it by one later is enough
            // to be refused.
            int sweepLevel = Conf.Const(ConfigableConstId.InstanceSweepOnePlayerLevel);
            // Level 101 has 3 stars and 8 challenges used today; level 102 is recorded with no
            // stars.
            using (var c = new Client(a => { a.Level = sweepLevel; a.InstanceDay = DateTime.Now.Date; Won(a, 1, 1, 101, 3).CompletedCountToday = 8; Won(a, 1, 1, 102, 0); }))
            {
                int strength = c.Pc.strength;
                Assert.Equal(GameServer.InstanceRefused, Sweep(c, 102, 1).Result);
                // Two sweeps at once are refused while the VIP level is still zero.
                Assert.Equal(GameServer.InstanceRefused, Sweep(c, 101, 2).Result);
                c.Server.Account.VIPLevel = c.Server.Config.Const(ConfigableConstId.InstanceSweepTenVIPLevel);
                // With the VIP level met, three more on top of eight used is still refused, while
                // two passes this rule and fails on strength next.
                Assert.Equal(GameServer.InstanceRefused, Sweep(c, 101, 3).Result);
                // Strength is one short of two sweeps: a cost of 6 leaves 11 against 12 needed,
                // giving InstanceNotEnough rather than InstanceRefused.
                c.Server.Account.Strength = 2 * c.Server.Config.GetPveLevelInfo(101).StrengthCost - 1;
                Assert.Equal(GameServer.InstanceNotEnough, Sweep(c, 101, 2).Result);
                c.Server.Account.Level = sweepLevel - 1;
                Assert.Equal(GameServer.InstanceRefused, Sweep(c, 101, 1).Result);
                // No refusal spent strength or challenges.
                Assert.Equal(strength, c.Pc.strength);
                Assert.Equal(8, c.Server.Account.InstanceLevel(1, 1, 101).CompletedCountToday);
            }
        }

        [Fact]
        public void AStarChestPaysItsBoxOnceAndOnlyWhenItsStarsAreReached()
        {
            ConfPveLevelListInfo list = Conf.GetPveLevelListInfo(1);
            using (var c = new Client(a =>
            {
                Won(a, 1, 1, 101, 3);
                // The first chest is set Ready directly so the test does not have to reach its
                // stars.
                a.InstanceDifficulty(1, 1, list).BoxState[0] = (int)BoxState.BoxState_Ready;
            }))
            {
                // The first reward's ItemId names the static box whose Content sets what opening
                // it pays.
                ConfStaticBox box = c.Server.Config.GetStaticBoxInfo(list.Reward[0].ItemId);
                int money = c.Pc.gameMoney;
                Func<uint, InstanceChestRewardAck> open = i => c.Ask<InstanceChestRewardAck>(h => c.Pc.EventOnInstanceChestRewardAck += h, () => c.Pc.OnInstanceChestRewardReq(1, 1, (int)i));

                InstanceChestRewardAck ack = open(0);

                Assert.Equal(0, ack.Result);
                Assert.Equal(box.Content.Count, ack.ItemList.Count);
                // The box config must hold a GameMoney entry, or First throws.
                Assert.Equal(money + (int)box.Content.First(x => x.Type == ItemType.GameMoney).Num, c.Pc.gameMoney);
                Assert.Equal((int)BoxState.BoxState_Got, c.Server.Account.InstanceDifficulty(1, 1, list).BoxState[0]);
                // Reopening a chest already Got is refused, as is the second chest, which was
                // never made Ready.
                Assert.Equal(GameServer.InstanceRefused, open(0).Result);
                Assert.Equal(GameServer.InstanceRefused, open(1).Result);
                // An index equal to Reward.Count is past the end and gets InstanceUnknown, a code
                // separate from a refusal.
                Assert.Equal(GameServer.InstanceUnknown, open((uint)list.Reward.Count).Result);
                Assert.Equal(money + (int)box.Content.First(x => x.Type == ItemType.GameMoney).Num, c.Pc.gameMoney);
            }
        }

        /// <summary>
        /// A level out of challenges gets them back for the VIP level's price of the day's next refresh,
        /// as many times a day as the VIP level allows; a new day clears the counts.
        /// </summary>
        [Fact]
        public void AChallengeRefreshCostsTheVipPriceAndRestoresTheChallenges()
        {
            using (var c = new Client(a =>
            {
                a.VIPLevel = 1;
                // InstanceDay is yesterday, so the seeded count of 4 is cleared and the client
                // reads 0.
                a.InstanceDay = DateTime.Now.Date.AddDays(-1);
                Won(a, 1, 1, 101, 3).CompletedCountToday = 4;
            }))
            {
                ConfVIPPrivilege vip = c.Server.Config.GetVIPPrivilege(1);
                int max = c.Server.Config.GetPveLevelInfo(101).MaxChallengeCount;
                ClientPveLevelInfo level = c.Pc.GetInstanceInfoById(1).DifficultEasyInfo.GetLevelById(101);
                Assert.Equal(0, level.CompletedCountToday);
                Func<InstanceChallengeRefreshAck> refresh = () => c.Ask<InstanceChallengeRefreshAck>(h => c.Pc.EventOnInstanceChallengeRefreshAck += h, () => c.Pc.OnInstanceChallengeRefreshReq(1, 1, 101));
                // A level with challenges left cannot be refreshed.
                Assert.Equal(GameServer.InstanceRefused, refresh().Result);

                int gold = c.Pc.goldMoney;
                // Each pass sets the server count to the maximum so the level is out of challenges
                // again before refreshing.
                for (int i = 0; i < vip.InstanceChallengeRefreshCount; i++)
                {
                    c.Server.Account.InstanceLevel(1, 1, 101).CompletedCountToday = max;
                    InstanceChallengeRefreshAck ack = refresh();
                    Assert.Equal(0, ack.Result);
                    // The i-th refresh of the day costs InstanceChallengeRefreshCost[i], so that
                    // list needs at least InstanceChallengeRefreshCount entries.
                    gold -= vip.InstanceChallengeRefreshCost[i];
                    Assert.Equal(gold, c.Pc.goldMoney);
                    // level was fetched once, so these checks show the client updating that same
                    // object in place.
                    Assert.Equal(i + 1, level.RefreshCountToday);
                    Assert.Equal(0, level.CompletedCountToday);
                }
                c.Server.Account.InstanceLevel(1, 1, 101).CompletedCountToday = max;
                // One refresh beyond the VIP allowance is refused and costs no gold.
                Assert.Equal(GameServer.InstanceRefused, refresh().Result);
                Assert.Equal(gold, c.Pc.goldMoney);
            }
        }
    }
}
