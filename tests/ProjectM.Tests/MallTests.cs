using System;
using System.Collections;
using System.Linq;
using System.Threading;
using ProjectM.Server;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.SDK;
using UnityEngine;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// The server stand-in on a free port, and the program's PlayerContext logged in to it through
    /// the network client.
    /// </summary>
    sealed class LoggedInGame : IDisposable
    {
        public readonly GameServer Server = new GameServer();
        public readonly PlayerContext Pc;

        public LoggedInGame(Action<Account> setup)
        {
            setup(Server.Account);
            int port = Server.Start(0, 0);
            new GameObject("DataEyeManger", typeof(DataEyeManger)); // a scene object, as example/Player makes it
            IEnumerator preProcess = ResourceManager.instance.DealWithStreamingAssetPreProcess();
            while (preProcess.MoveNext())
            {
            }
            GameClient.instance.ClearForReturnToLogin();
            Assert.True(GameClient.instance.InitlizeForGameStart());
            Pc = GameClient.instance.playerContext;
            bool initEnd = false;
            Pc.EventOnLoginByAuthTokenAck += result => GameClient.instance.serverConnection.SendMessage(new PlayerInfoReq());
            Pc.EventOnPlayerInitEndNtf += () => initEnd = true;
            Pc.StartGameAuthLogin("127.0.0.1", port, "tester");
            Until(() => initEnd);
            Assert.True(initEnd);
        }

        /// <summary>
        /// Runs frames until done, or gives up after about ten seconds.
        /// </summary>
        public static void Until(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                EngineHost.RunFrame(0.02f);
                Thread.Sleep(5);
            }
        }

        public void Dispose()
        {
            GameClient.instance.ClearForReturnToLogin();
            Server.Stop();
        }
    }

    [Collection("Engine")]
    public class MallTests
    {
        static MallGachaReturnInfo Draw(PlayerContext pc, GachaType type, bool ten = false)
        {
            MallGachaReturnInfo got = null;
            Action<MallGachaReturnInfo> onAck = r => got = r;
            pc.EventOnMallGachaReturnInfo += onAck;
            pc.OnMallGachaReq(new MallGachaReq { GachaType = (int)type, IsContinuousGacha = ten });
            LoggedInGame.Until(() => got != null);
            pc.EventOnMallGachaReturnInfo -= onAck;
            Assert.NotNull(got);
            return got;
        }

        static MallItemPurchaseAck Buy(PlayerContext pc, int mallItemId, int count)
        {
            MallItemPurchaseAck got = null;
            Action<MallItemPurchaseAck> onAck = r => got = r;
            pc.EventOnMallItemBuyAck += onAck;
            pc.OnMallItemPurchaseReq(mallItemId, count);
            LoggedInGame.Until(() => got != null);
            pc.EventOnMallItemBuyAck -= onAck;
            Assert.NotNull(got);
            return got;
        }

        [Fact]
        public void GachaDrawSpendsWhatConfGachaInfoAsksAndAddsTheDrawnCard()
        {
            using (var game = new LoggedInGame(a => a.GoldMoney = 3000))
            {
                PlayerContext pc = game.Pc;
                ConfGachaInfo rare = LogicDataHelper.ConfigDataLoader.GetGachaInfo((int)GachaType.RareGacha);
                Assert.Equal(rare.FreeDrawMax, pc.MallInfo.RareGachaCountLeft);
                int cards = pc.clientCardInfoList.Count;

                MallGachaReturnInfo free = Draw(pc, GachaType.RareGacha);
                Assert.Equal(0, free.isSuccess);
                Assert.Equal(3000, pc.goldMoney);

                MallGachaReturnInfo paid = Draw(pc, GachaType.RareGacha);
                Assert.Equal(0, paid.isSuccess);
                Assert.Equal(3000 - rare.NeedGold, pc.goldMoney);
                Assert.Equal(pc.goldMoney, game.Server.Account.GoldMoney);
                Assert.Equal(cards + 2, pc.clientCardInfoList.Count);
                ulong drawn = ulong.Parse(Assert.Single(paid.CardList));
                Assert.NotNull(pc.GetClientCardInfoById(drawn));
                Assert.Contains(game.Server.Account.Cards, c => c.InstanceId == drawn);

                int gold = pc.goldMoney;
                MallGachaReturnInfo ten = Draw(pc, GachaType.SuperRareGacha, true);
                Assert.Equal(0, ten.isSuccess);
                Assert.Equal(10, ten.CardList.Count);
                Assert.Equal(gold - LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.SRGachaTenDrawGoldCost).Value, pc.goldMoney);
                Assert.All(ten.CardList, id => Assert.NotNull(pc.GetClientCardInfoById(ulong.Parse(id))));
            }
        }

        /// <summary>
        /// The common gacha has only free draws; a single super rare draw is paid with a free draw,
        /// then an item, then gold; without them the draw is refused and nothing changes.
        /// </summary>
        [Fact]
        public void GachaPaysFreeThenItemThenGoldAndRefusesWhatCannotBePaid()
        {
            using (var game = new LoggedInGame(a => a.GoldMoney = 400))
            {
                PlayerContext pc = game.Pc;
                for (int i = 0; i < LogicDataHelper.ConfigDataLoader.GetGachaInfo((int)GachaType.Gacha).FreeDrawMax; i++)
                {
                    Assert.Equal(0, Draw(pc, GachaType.Gacha).isSuccess);
                }
                int cards = pc.clientCardInfoList.Count;
                Assert.Equal(GameServer.GachaNoFreeDraw, Draw(pc, GachaType.Gacha).isSuccess);
                Assert.Equal(cards, pc.clientCardInfoList.Count);

                ConfGachaInfo super = LogicDataHelper.ConfigDataLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
                Assert.Equal(0, Draw(pc, GachaType.SuperRareGacha).isSuccess);
                uint tickets = pc.GetItemCountById(super.NeedItemId);
                Assert.True(tickets > 0);
                Assert.Equal(0, Draw(pc, GachaType.SuperRareGacha).isSuccess);
                Assert.Equal(tickets - 1, pc.GetItemCountById(super.NeedItemId));
                Assert.Equal(400, pc.goldMoney);

                game.Server.Account.Items.Remove(super.NeedItemId);
                Assert.Equal(0, Draw(pc, GachaType.SuperRareGacha).isSuccess);
                Assert.Equal(400 - super.NeedGold, pc.goldMoney);
                cards = pc.clientCardInfoList.Count;
                Assert.Equal(GameServer.GachaNoGold, Draw(pc, GachaType.SuperRareGacha).isSuccess);
                Assert.Equal(GameServer.GachaNoGold, Draw(pc, GachaType.SuperRareGacha, true).isSuccess);
                Assert.Equal(400 - super.NeedGold, game.Server.Account.GoldMoney);
                Assert.Equal(cards, pc.clientCardInfoList.Count);
            }
        }

        [Fact]
        public void FreeDrawsComeBackOnTheirTimerAndTheTenthSuperRareCardIsTopStar()
        {
            using (var game = new LoggedInGame(a => a.GoldMoney = 3000))
            {
                PlayerContext pc = game.Pc;
                Assert.Equal(0, Draw(pc, GachaType.RareGacha).isSuccess);
                Account a = game.Server.Account;
                Assert.Equal(0, a.GachaFreeLeft[(int)GachaType.RareGacha]);
                a.GachaFreeNext[(int)GachaType.RareGacha] = DateTime.Now.AddSeconds(-1);
                int gold = pc.goldMoney;
                Assert.Equal(0, Draw(pc, GachaType.RareGacha).isSuccess);
                Assert.Equal(gold, pc.goldMoney);

                MallGachaReturnInfo ten = Draw(pc, GachaType.SuperRareGacha, true);
                Assert.Equal(10, pc.SuperRareGachaOutBurstCount);
                int top = LogicDataHelper.ConfigDataLoader.GetCardInfoMap().Values.Max(c => c.Star);
                Assert.Equal(top, pc.GetClientCardInfoById(ulong.Parse(ten.CardList[9])).Star);
            }
        }

        /// <summary>
        /// A purchase pays its price times the count and gives the goods; over the daily limit, below
        /// the VIP level or without the gold it is refused.
        /// </summary>
        [Fact]
        public void MallPurchaseSpendsGoldWithinTheLimits()
        {
            using (var game = new LoggedInGame(a => a.GoldMoney = 500))
            {
                PlayerContext pc = game.Pc;
                MallItemListAck list = null;
                pc.EventOnMallItemListAck += r => list = r;
                pc.OnMallItemListReq(MallItemType.ITEM);
                LoggedInGame.Until(() => list != null);
                var stone = pc.MallItemList.First(m => m.ItemID == 4001);
                uint stones = pc.GetItemCountById(4001);

                MallItemPurchaseAck ack = Buy(pc, stone.MallItemID, 2);
                Assert.Equal(0, ack.Result);
                Assert.Equal(500 - 2 * stone.CurrentGoldPrice, pc.goldMoney);
                Assert.Equal(stones + 2, pc.GetItemCountById(4001));
                Assert.Equal(2, stone.TodayBuyCount);

                Assert.Equal(GameServer.MallLimitReached, Buy(pc, stone.MallItemID, stone.TodayBuyCountMax - 1).Result);
                Assert.Equal(GameServer.MallLowVIPLevel, Buy(pc, 21, 1).Result);
                var ticket = pc.MallItemList.First(m => m.ItemID == 4005);
                Assert.Equal(GameServer.MallNoGold, Buy(pc, ticket.MallItemID, 2).Result);
                Assert.Equal(500 - 2 * stone.CurrentGoldPrice, game.Server.Account.GoldMoney);
                Assert.Equal(stones + 2, pc.GetItemCountById(4001));
            }
        }

        /// <summary>
        /// The program's billing flow: an order serial from the server, then the platform SDK stand-in,
        /// which answers unpaid; the server then answers the recharge itself as not paid.
        /// </summary>
        [Fact]
        public void RechargeAnsweredUnpaidLeavesTheDiamondsAsTheyWere()
        {
            using (var game = new LoggedInGame(a => a.GoldMoney = 500))
            {
                PlayerContext pc = game.Pc;
                ConfMallRecharge recharge = pc.MallRechargeInfoList.First();
                SDKManager sdk = SDKManager.instance;
                if (!sdk.Inited)
                {
                    sdk.StartInit(sdk.FindSDKProvider());
                }
                string order = null;
                SDKManager.SDKRechargeRet? paid = null;
                Action<int, string> onOrder = (ret, id) =>
                {
                    order = id;
                    sdk.StartSDKRecharge(recharge.ID, recharge.RechargeGoldNum, recharge.RMBCostNum, id);
                };
                Action<SDKManager.SDKRechargeRet> onPaid = ret => paid = ret;
                sdk.EventOnQueryGameServerRechargeOrderIdEnd += onOrder;
                sdk.EventOnSDKRechargeEnd += onPaid;
                try
                {
                    sdk.StartQueryGameServerRechargeOrderId();
                    LoggedInGame.Until(() => paid != null);
                }
                finally
                {
                    sdk.EventOnQueryGameServerRechargeOrderIdEnd -= onOrder;
                    sdk.EventOnSDKRechargeEnd -= onPaid;
                }
                Assert.False(string.IsNullOrEmpty(order));
                Assert.NotEqual(SDKManager.SDKRechargeRet.Ok, paid);

                MallRechargeAck ack = null;
                pc.EventOnMallRechargeAck += r => ack = r;
                pc.OnMallRechargeReq(recharge.ID);
                LoggedInGame.Until(() => ack != null);
                Assert.Equal(GameServer.RechargeNotPaid, ack.Result);
                EngineHost.RunFrames(5, 0.02f);
                Assert.Equal(500, pc.goldMoney);
                Assert.Equal(500, game.Server.Account.GoldMoney);
                Assert.Equal(0, pc.MallRechargeNumTotal);
                Assert.Equal(0, pc.VIPLevel);
            }
        }

        [Fact]
        public void MonthVIPBonusIsGivenOncePerDayWhileTheCardRuns()
        {
            using (var game = new LoggedInGame(a => a.GoldMoney = 500))
            {
                PlayerContext pc = game.Pc;
                MonthVIPBounusAck ack = null;
                pc.EventOnMonthVIPBonusAck += r => ack = r;
                Func<int> claim = () =>
                {
                    ack = null;
                    pc.OnMonthVIPBonusReq();
                    LoggedInGame.Until(() => ack != null);
                    return ack.Result;
                };
                Assert.Equal(GameServer.MonthVIPNone, claim());

                game.Server.Account.MonthVIPExpire = DateTime.Now.AddDays(3);
                MonthVIPInfoAck info = null;
                pc.EventOnMonthVIPInfoAck += r => info = r;
                pc.OnMonthVIPInfoReq();
                LoggedInGame.Until(() => info != null);
                Assert.Equal(3, pc.MonthVIPExpireDayNum);
                Assert.False(pc.IsTodayMonthVIPBonusTaken);

                Assert.Equal(0, claim());
                Assert.Equal(500 + GameServer.MonthVIPDailyGold, pc.goldMoney);
                Assert.Equal(GameServer.MonthVIPTaken, claim());
                Assert.Equal(500 + GameServer.MonthVIPDailyGold, game.Server.Account.GoldMoney);
            }
        }
    }
}
