/*
 * Tests the kongfu rules through GameSession's PlayerContext and the server account: enhancing by
 * feeding, reforming, setting and unsetting slots, and combining fragments. Kongfu looks up the
 * client's first instance of a config id. Feed and Reform each send one request through Ask and
 * return the ack or its result. Each test checks the client objects the acks update, and often the
 * server account as well. Several tests change the account or the money between requests to reach
 * each refusal code.
 */
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Kongfu: the game's PlayerContext and client kongfu rules against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class KongfuTests
    {
        const int TigerFist = 3001, StillWater = 3002, SwallowStep = 3003, CranePalm = 301, IronShirt = 302, Manual = 302;

        static ClientKongfuInfo Kongfu(Client c, int kongfuId)
        {
            // Returns the first instance with that config id and throws if there is none.
            return c.Pc.clientKongfuDict.Values.First(k => k.KongfuId == kongfuId);
        }

        static KongfuEnhanceAck Feed(Client c, ClientKongfuInfo target, params ClientKongfuInfo[] food)
        {
            return c.Ask<KongfuEnhanceAck>(h => c.Pc.EventOnKongfuEnhanceAck += h, () => c.Pc.OnKongfuEnhance(target.InstanceId, food.Select(k => k.InstanceId).ToList()));
        }

        static int Reform(Client c, ClientKongfuInfo target)
        {
            return c.Ask<KongfuReformAck>(h => c.Pc.EventOnKongfuReformAck += h, () => c.Pc.OnKongfuReform(target.InstanceId)).Result;
        }

        [Fact]
        public void FeedingTwoKongfuAddsTheirExpAndRaisesTheLevelByTheLevelUpExp()
        {
            using (var c = new Client())
            {
                ClientKongfuInfo palm = Kongfu(c, CranePalm), water = Kongfu(c, StillWater), shirt = Kongfu(c, IronShirt);
                // The two fed kongfu together give exactly enough exp for level 2, but less than
                // the extra needed for level 3. So one feed must move CranePalm from level 1 to
                // exactly level 2.
                int exp = water.EnhanceProvideExp + shirt.EnhanceProvideExp;
                uint need = LogicDataHelper.ConfigDataLoader.GetKongfuLevelUpExp(1, (byte)palm.Star);
                Assert.InRange(exp, (int)need, (int)need + LogicDataHelper.ConfigDataLoader.GetKongfuLevelUpExp(2, (byte)palm.Star) - 1);
                int money = c.Pc.gameMoney;

                Assert.Equal(0, Feed(c, palm, water, shirt).Result);

                Assert.Equal(2u, palm.EnhanceLevel);
                // The exp left over after level 2 stays as current exp, while the total keeps all
                // of it.
                Assert.Equal(exp - (int)need, palm.CurrentExp);
                Assert.Equal(exp, palm.TotalExp);
                // The cost is exp × ratio / 10000 with integer division. For example, 300 exp at a
                // ratio of 5000 costs 150.
                Assert.Equal(money - exp * c.Server.Config.Const(ConfigableConstId.KongfuEnhanceGameMoneyRatio) / 10000, c.Pc.gameMoney);
                // The fed kongfu are gone from the client and from the server account.
                Assert.False(c.Pc.clientKongfuDict.ContainsKey(water.InstanceId) || c.Pc.clientKongfuDict.ContainsKey(shirt.InstanceId));
                Assert.DoesNotContain(c.Server.Account.Kongfus, k => k.InstanceId == water.InstanceId);
            }
        }

        [Fact]
        public void FeedingRefusesWornKongfuShortMoneyAndATopLevelAndStopsAtTheTop()
        {
            // StillWater gets 100000 exp so that feeding it alone reaches the maximum level.
            using (var c = new Client(a => a.Kongfus.First(k => k.KongfuId == StillWater).TotalExp = 100000))
            {
                ClientKongfuInfo palm = Kongfu(c, CranePalm), water = Kongfu(c, StillWater), fist = Kongfu(c, TigerFist), step = Kongfu(c, SwallowStep);
                Assert.True(fist.IsEquiped());
                // A worn kongfu is refused with -1, and so is feeding a kongfu to itself.
                Assert.Equal(-1, Feed(c, palm, fist).Result);
                Assert.Equal(-1, Feed(c, palm, palm).Result);

                c.Server.Account.GameMoney = 0;
                // Without money the feed returns -2 and changes nothing. The level stays 1 and the
                // food kongfu remains.
                Assert.Equal(-2, Feed(c, palm, water).Result);
                Assert.Equal(1u, palm.EnhanceLevel);
                Assert.True(c.Pc.clientKongfuDict.ContainsKey(water.InstanceId));

                c.Server.Account.GameMoney = 1000000;
                // Extra exp stops at EnhanceLevelMax. After that, any further feed returns -3.
                Assert.Equal(0, Feed(c, palm, water).Result);
                Assert.Equal((uint)palm.ConfKongfuInfo.EnhanceLevelMax, palm.EnhanceLevel);
                Assert.True(palm.IsEnhanceTop);
                Assert.Equal(-3, Feed(c, palm, step).Result);
            }
        }

        [Fact]
        public void EachReformStepTakesItsCostAndRaisesTheReformLevel()
        {
            // The account starts with 1200 money and no CranePalm, so the second reform step lacks
            // the kongfu it needs.
            using (var c = new Client(a => { a.GameMoney = 1200; a.Kongfus.RemoveAll(k => k.KongfuId == CranePalm); }))
            {
                ClientKongfuInfo step = Kongfu(c, SwallowStep);
                uint manuals = c.Pc.GetItemCountById(Manual);
                // Step 0 needs one item with id Manual, and step 1 needs one CranePalm.
                Assert.Equal(1u, step.reformNeedItems[0][Manual]);
                Assert.Equal(1u, step.reformNeedKongfus[1][CranePalm]);

                Assert.Equal(0, Reform(c, step));
                Assert.Equal(1u, step.ReformLevel);
                Assert.Equal(1200 - c.Server.Config.GetKongfuReformCost(1).GameMoney, c.Pc.gameMoney);
                Assert.Equal(manuals - 1, c.Pc.GetItemCountById(Manual));
                // The HP gained from the reform is HPAdd minus what enhancing adds, and equals the
                // config's growth per reform.
                Assert.Equal(step.ConfKongfuInfo.ReformPropertiesGrowHP, step.HPAdd - step.GetEnhancePropertiesById(PropertiesId.HPAdd));

                // The money left after step 1 is too little, so the reform returns -2. With money
                // added, it still lacks CranePalm and returns -3.
                Assert.Equal(-2, Reform(c, step));
                c.Server.Account.GameMoney = 5000;
                Assert.Equal(-3, Reform(c, step));
                // The CranePalm is added only on the server account, and the reform consumes it.
                var palm = new ProKongfuInfo { InstanceId = c.Server.Account.NewInstanceId(), KongfuId = CranePalm, EnhanceLevel = 1 };
                c.Server.Account.Kongfus.Add(palm);
                Assert.Equal(0, Reform(c, step));
                Assert.Equal(2u, step.ReformLevel);
                Assert.DoesNotContain(palm, c.Server.Account.Kongfus);
                // After two steps, the client reports the cost of step 3 as the next cost.
                Assert.Equal(step.GetCurrentReformNeedMoney(), (uint)c.Server.Config.GetKongfuReformCost(3).GameMoney);
            }
        }

        [Fact]
        public void SettingPutsKongfuInTheSlotOfItsKindAndUnsettingEmptiesIt()
        {
            using (var c = new Client())
            {
                ClientKongfuInfo fist = Kongfu(c, TigerFist), shirt = Kongfu(c, IronShirt);
                // Putting IronShirt into slot 0 of team member 1 is refused, while TigerFist fits
                // there.
                Assert.Equal(-1, c.Ask<KongfuSetAck>(h => c.Pc.EventOnKongfuSetAck += h, () => c.Pc.OnBattleTeamChangeKongfu(1, 0, shirt.InstanceId)).Result);
                Assert.Equal(0, c.Ask<KongfuSetAck>(h => c.Pc.EventOnKongfuSetAck += h, () => c.Pc.OnBattleTeamChangeKongfu(1, 0, fist.InstanceId)).Result);

                ClientCardInfo second = c.Pc.GetCardInfoByBattleTeamIndex(1);
                // The kongfu goes only to member 1. Member 0's slot stays empty, and member 1
                // holds the same client object.
                Assert.Null(c.Pc.GetCardInfoByBattleTeamIndex(0).kongfuList[0]);
                Assert.Same(fist, second.kongfuList[0]);

                Assert.Equal(0, c.Ask<KongfuUnSetAck>(h => c.Pc.EventOnKongfuUnSetAck += h, () => c.Pc.OnBattleTeamKongfuUnSet(1, 0)).Result);
                Assert.Null(second.kongfuList[0]);
                Assert.False(fist.IsEquiped());
                // Unsetting a slot that is already empty returns -1.
                Assert.Equal(-1, c.Ask<KongfuUnSetAck>(h => c.Pc.EventOnKongfuUnSetAck += h, () => c.Pc.OnBattleTeamKongfuUnSet(1, 0)).Result);
            }
        }

        [Fact]
        public void CombiningTakesOneOfEachPieceForANewKongfu()
        {
            // SwallowStep is missing piece 1, so it cannot be combined.
            using (var c = new Client(a => a.KongfuFragments[SwallowStep][1] = 0))
            {
                ClientKongfuFragmentInfo fragments = c.Pc.clientKongfuFragmentList.Single(f => f.KongfuId == CranePalm);
                // CranePalm holds as many pieces as combining needs.
                Assert.Equal(fragments.CombineCount, fragments.CurrCount);
                int palms = c.Pc.clientKongfuDict.Values.Count(k => k.KongfuId == CranePalm);

                Assert.Equal(-1, c.Ask<KongfuFragmentCombineAck>(h => c.Pc.EventOnKongfuFragmentCombineAck += h, () => c.Pc.OnKongfuFragmentCombineReq(SwallowStep)).Result);
                Assert.Equal(0, c.Ask<KongfuFragmentCombineAck>(h => c.Pc.EventOnKongfuFragmentCombineAck += h, () => c.Pc.OnKongfuFragmentCombineReq(CranePalm)).Result);

                Assert.Equal(palms + 1, c.Pc.clientKongfuDict.Values.Count(k => k.KongfuId == CranePalm));
                // After combining, CranePalm's fragment entry is removed, so a second combine is
                // refused. The server's fragment list shows each of its pieces at 0.
                Assert.DoesNotContain(c.Pc.clientKongfuFragmentList, f => f.KongfuId == CranePalm);
                Assert.Equal(-1, c.Ask<KongfuFragmentCombineAck>(h => c.Pc.EventOnKongfuFragmentCombineAck += h, () => c.Pc.OnKongfuFragmentCombineReq(CranePalm)).Result);
                KongfuFragmentListAck list = c.Ask<KongfuFragmentListAck>(h => c.Pc.EventOnKongfuFragmentListAck += h, () => c.Pc.OnKongfuFragmentListReq());
                Assert.All(list.Fragment.Single(f => f.KongfuId == CranePalm).Fragment, p => Assert.Equal(0, p.Num));
            }
        }
    }
}
