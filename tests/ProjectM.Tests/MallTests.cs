/*
 * Tests the mall through PlayerContext and two UI screens against a GameServer started by
 * GameSession: gacha draws, item purchases, the VIP gift list, recharge and the monthly VIP bonus.
 * Draw and Buy wrap requests in Ask, which subscribes to the ack event, sends the request and
 * returns the ack. The tests check client fields against the server Account so both sides are
 * shown to agree. The UI tests pump engine frames, click through UICamera.Click and stop their UI
 * task in finally so it does not carry into later tests.
 */
using System;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.SDK;
using Quaterex.ProjectM.Tasks;
using UnityEngine;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// Shares the Engine collection with the other engine tests, so xUnit never runs them in
    /// parallel on the shared client.
    /// </summary>
    [Collection("Engine")]
    public class MallTests
    {
        static MallGachaReturnInfo Draw(GameSession game, GachaType type, bool ten = false)
        {
            // ten sets IsContinuousGacha for the ten-card draw; the gacha type is sent as its int
            // value.
            return game.Ask<MallGachaReturnInfo>(h => game.Pc.EventOnMallGachaReturnInfo += h, () => game.Pc.OnMallGachaReq(new MallGachaReq { GachaType = (int)type, IsContinuousGacha = ten }));
        }

        static MallItemPurchaseAck Buy(GameSession game, int mallItemId, int count)
        {
            return game.Ask<MallItemPurchaseAck>(h => game.Pc.EventOnMallItemBuyAck += h, () => game.Pc.OnMallItemPurchaseReq(mallItemId, count));
        }

        /// <summary>
        /// The common gacha has only free draws; a single super rare draw is paid with a free draw,
        /// then an item, then gold; without them the draw is refused and nothing changes.
        /// </summary>
        [Fact]
        public void GachaPaysFreeThenItemThenGoldAndRefusesWhatCannotBePaid()
        {
            using (var game = new GameSession(a => a.GoldMoney = 400))
            {
                PlayerContext pc = game.Pc;
                // Uses up every free draw of the common gacha, FreeDrawMax of them per the config.
                for (int i = 0; i < LogicDataHelper.ConfigDataLoader.GetGachaInfo((int)GachaType.Gacha).FreeDrawMax; i++)
                {
                    Assert.Equal(0, Draw(game, GachaType.Gacha).isSuccess);
                }
                int cards = pc.clientCardInfoList.Count;
                // With no free draw left the server returns GachaNoFreeDraw and no card is added.
                Assert.Equal(GameServer.GachaNoFreeDraw, Draw(game, GachaType.Gacha).isSuccess);
                Assert.Equal(cards, pc.clientCardInfoList.Count);

                ConfGachaInfo super = LogicDataHelper.ConfigDataLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
                // The first super rare draw uses the free draw; the second, with that gone, spends
                // one NeedItemId ticket and no gold.
                Assert.Equal(0, Draw(game, GachaType.SuperRareGacha).isSuccess);
                uint tickets = pc.GetItemCountById(super.NeedItemId);
                Assert.True(tickets > 0);
                Assert.Equal(0, Draw(game, GachaType.SuperRareGacha).isSuccess);
                Assert.Equal(tickets - 1, pc.GetItemCountById(super.NeedItemId));
                Assert.Equal(400, pc.goldMoney);

                // Removing the tickets on the server leaves gold as the only way to pay, so
                // NeedGold is deducted.
                game.Server.Account.Items.Remove(super.NeedItemId);
                cards = pc.clientCardInfoList.Count;
                MallGachaReturnInfo paid = Draw(game, GachaType.SuperRareGacha);
                Assert.Equal(0, paid.isSuccess);
                Assert.Equal(400 - super.NeedGold, pc.goldMoney);
                // CardList holds card instance ids as strings; the one drawn id must exist both in
                // the client and in the server account.
                ulong drawn = ulong.Parse(Assert.Single(paid.CardList));
                Assert.NotNull(pc.GetClientCardInfoById(drawn));
                Assert.Contains(game.Server.Account.Cards, c => c.InstanceId == drawn);
                Assert.Equal(++cards, pc.clientCardInfoList.Count);
                // The gold left after one paid draw covers neither another single draw nor a ten
                // draw; both return GachaNoGold and gold and card counts stay put.
                Assert.Equal(GameServer.GachaNoGold, Draw(game, GachaType.SuperRareGacha).isSuccess);
                Assert.Equal(GameServer.GachaNoGold, Draw(game, GachaType.SuperRareGacha, true).isSuccess);
                Assert.Equal(400 - super.NeedGold, game.Server.Account.GoldMoney);
                Assert.Equal(cards, pc.clientCardInfoList.Count);
            }
        }

        [Fact]
        public void FreeDrawsComeBackOnTheirTimerAndTheTenthSuperRareCardIsTopStar()
        {
            using (var game = new GameSession(a => a.GoldMoney = 3000))
            {
                PlayerContext pc = game.Pc;
                ConfGachaInfo rare = LogicDataHelper.ConfigDataLoader.GetGachaInfo((int)GachaType.RareGacha);
                // The rare gacha starts with all its free draws, and one draw empties the server's
                // free count.
                Assert.Equal(rare.FreeDrawMax, pc.MallInfo.RareGachaCountLeft);
                Assert.Equal(0, Draw(game, GachaType.RareGacha).isSuccess);
                Account a = game.Server.Account;
                Assert.Equal(0, a.GachaFreeLeft[(int)GachaType.RareGacha]);
                // Moving the next-free time one second into the past makes the timer due, so the
                // next draw is free again and gold is unchanged.
                a.GachaFreeNext[(int)GachaType.RareGacha] = DateTime.Now.AddSeconds(-1);
                int gold = pc.goldMoney;
                Assert.Equal(0, Draw(game, GachaType.RareGacha).isSuccess);
                Assert.Equal(gold, pc.goldMoney);

                MallGachaReturnInfo ten = Draw(game, GachaType.SuperRareGacha, true);
                // The ten draw costs the configured SRGachaTenDrawGoldCost constant, and client
                // and server gold must match afterwards.
                Assert.Equal(gold - LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.SRGachaTenDrawGoldCost).Value, pc.goldMoney);
                Assert.Equal(pc.goldMoney, a.GoldMoney);
                Assert.Equal(10, ten.CardList.Count);
                Assert.All(ten.CardList, id => Assert.NotNull(pc.GetClientCardInfoById(ulong.Parse(id))));
                // After this ten draw the burst counter reads 10, and the tenth card must carry
                // the highest Star of any card in the config.
                Assert.Equal(10, pc.SuperRareGachaOutBurstCount);
                int top = LogicDataHelper.ConfigDataLoader.GetCardInfoMap().Values.Max(c => c.Star);
                Assert.Equal(top, pc.GetClientCardInfoById(ulong.Parse(ten.CardList[9])).Star);
            }
        }

        /// <summary>
        /// The mall screen's ten draw is paid in gold, so the free super rare draw stays.
        /// </summary>
        [Fact]
        public void TheMallScreensTenDrawLeavesTheFreeSuperRareDraw()
        {
            using (var game = new GameSession(a => a.GoldMoney = 3000))
            {
                TipsBoxTask.InitTipBoxTaskInstance();
                int free = game.Pc.MallInfo.SuperRareGachaCountLeft;
                Assert.True(free > 0);
                Task task = UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name, t => t.SetupForStart("Gacha"));
                try
                {
                    MallUIController ui = null;
                    // The predicate both finds the controller and clicks the super rare tab,
                    // retrying until the click succeeds; ui keeps the controller for the later
                    // click.
                    GameSession.RunUntil(() => (ui = UnityEngine.Object.FindObjectOfType<MallUIController>()) != null && UICamera.Click(ui.SuperRareGachaRootCtrl.GachaButton.gameObject), 200);
                    GameSession.RunFrames(10);
                    Assert.True(UICamera.Click(ui.btnSuperRareGachaTenGet.gameObject));
                    // Waiting for the server's gold to drop shows the ten draw was paid in gold;
                    // the extra frames let the client apply the answer before the free count is
                    // compared.
                    GameSession.RunUntil(() => game.Server.Account.GoldMoney < 3000);
                    GameSession.RunFrames(60);
                    Assert.Equal(free, game.Pc.MallInfo.SuperRareGachaCountLeft);
                }
                finally
                {
                    task.Stop();
                }
            }
        }

        /// <summary>
        /// A purchase pays its price times the count and gives the goods; over the daily limit, below
        /// the VIP level or without the gold it is refused.
        /// </summary>
        [Fact]
        public void MallPurchaseSpendsGoldWithinTheLimits()
        {
            using (var game = new GameSession(a => a.GoldMoney = 500))
            {
                PlayerContext pc = game.Pc;
                // MallItemList is filled from this ack, so the list must be fetched before any row
                // is looked up.
                game.Ask<MallItemListAck>(h => pc.EventOnMallItemListAck += h, () => pc.OnMallItemListReq(MallItemType.ITEM));
                var stone = pc.MallItemList.First(m => m.ItemID == 4001);
                uint stones = pc.GetItemCountById(4001);

                MallItemPurchaseAck ack = Buy(game, stone.MallItemID, 2);
                Assert.Equal(0, ack.Result);
                // Two items at price p leave 500 - 2p gold; stone is the client's row, so its
                // TodayBuyCount shows 2 afterwards.
                Assert.Equal(500 - 2 * stone.CurrentGoldPrice, pc.goldMoney);
                Assert.Equal(stones + 2, pc.GetItemCountById(4001));
                Assert.Equal(2, stone.TodayBuyCount);

                // Buying TodayBuyCountMax - 1 more would bring the day's total to TodayBuyCountMax
                // + 1, one over the limit, so MallLimitReached is returned.
                Assert.Equal(GameServer.MallLimitReached, Buy(game, stone.MallItemID, stone.TodayBuyCountMax - 1).Result);
                // The server refuses mall item 21 for this VIP 0 account with MallLowVIPLevel.
                Assert.Equal(GameServer.MallLowVIPLevel, Buy(game, 21, 1).Result);
                var ticket = pc.MallItemList.First(m => m.ItemID == 4005);
                Assert.Equal(GameServer.MallNoGold, Buy(game, ticket.MallItemID, 2).Result);
                // None of the refused purchases changed gold or the item count.
                Assert.Equal(500 - 2 * stone.CurrentGoldPrice, game.Server.Account.GoldMoney);
                Assert.Equal(stones + 2, pc.GetItemCountById(4001));
            }
        }

        /// <summary>
        /// The VIP list, opened without the mall's gift tab, asks for the gift list itself: the rows
        /// get their prices and Buy, and the VIP 0 gift is bought there.
        /// </summary>
        [Fact]
        public void TheVIPListShowsTheGiftPricesAndBuysTheGift()
        {
            using (var game = new GameSession(a => a.GoldMoney = 500))
            {
                TipsBoxTask.InitTipBoxTaskInstance();
                // Opens the recharge screen directly on its VIP page, without the mall's gift tab
                // having loaded the gift list.
                Task task = UITaskManager.Instance.StartUITask<RechargeUITask>(typeof(RechargeUITask).Name, t => t.SetupForStart("VIPPrivilege"));
                try
                {
                    // Sixty frames let the screen load and its own gift list request come back.
                    GameSession.RunFrames(60);
                    // false leaves out inactive rows; rows[0] is compared with the VIP 0 gift.
                    var rows = UnityEngine.Object.FindObjectOfType<RechargeUIController>().GetComponentsInChildren<RechargeUIController.VIPPrivilegeItemController>(false);
                    ClientMallItemInfo gift = game.Pc.GetVIPGiftBoxMallItem(0);
                    Assert.Equal(gift.CurrentGoldPrice.ToString(), rows[0].PriceLabel.text);
                    Assert.True(UICamera.Click(rows[0].BuyButton.gameObject));
                    GameSession.RunFrames(60);
                    Assert.Equal(500 - gift.CurrentGoldPrice, game.Server.Account.GoldMoney);
                    // After the purchase the row's Buy button is hidden.
                    Assert.False(rows[0].BuyButton.gameObject.activeSelf);
                }
                finally
                {
                    task.Stop();
                }
            }
        }

        /// <summary>
        /// The program's billing flow: an order serial from the server, then the platform SDK stand-in,
        /// which answers unpaid; the server then answers the recharge itself as not paid.
        /// </summary>
        [Fact]
        public void RechargeAnsweredUnpaidLeavesTheDiamondsAsTheyWere()
        {
            using (var game = new GameSession(a => a.GoldMoney = 500))
            {
                PlayerContext pc = game.Pc;
                ConfMallRecharge recharge = pc.MallRechargeInfoList.First();
                SDKManager sdk = SDKManager.instance;
                // The SDK manager is process-wide, so it is initialised only if no earlier test
                // did so.
                if (!sdk.Inited)
                {
                    sdk.StartInit(sdk.FindSDKProvider());
                }
                string order = null;
                SDKManager.SDKRechargeRet? paid = null;
                // When the server returns an order serial, the handler stores it and starts the
                // SDK recharge with the row's id, gold amount, cost and that serial, chaining the
                // two steps.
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
                    GameSession.RunUntil(() => paid != null);
                }
                finally
                {
                    // The handlers are removed in finally so later tests on the shared SDK manager
                    // do not trigger them.
                    sdk.EventOnQueryGameServerRechargeOrderIdEnd -= onOrder;
                    sdk.EventOnSDKRechargeEnd -= onPaid;
                }
                Assert.False(string.IsNullOrEmpty(order));
                // paid is nullable; this fails only if the SDK reported Ok.
                Assert.NotEqual(SDKManager.SDKRechargeRet.Ok, paid);

                // Asking the server for the recharge with no payment made gets RechargeNotPaid.
                MallRechargeAck ack = game.Ask<MallRechargeAck>(h => pc.EventOnMallRechargeAck += h, () => pc.OnMallRechargeReq(recharge.ID));
                Assert.Equal(GameServer.RechargeNotPaid, ack.Result);
                // A few frames let any follow-up messages arrive before gold, recharge total and
                // VIP level are checked unchanged.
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
            using (var game = new GameSession(a => a.GoldMoney = 500))
            {
                PlayerContext pc = game.Pc;
                // claim sends the bonus request and returns the ack's Result.
                Func<int> claim = () => game.Ask<MonthVIPBounusAck>(h => pc.EventOnMonthVIPBonusAck += h, pc.OnMonthVIPBonusReq).Result;
                // Without a month card the claim is refused with MonthVIPNone.
                Assert.Equal(GameServer.MonthVIPNone, claim());

                // A card ending in three days, followed by an info refresh, must show 3 days left
                // and no bonus taken today.
                game.Server.Account.MonthVIPExpire = DateTime.Now.AddDays(3);
                game.Ask<MonthVIPInfoAck>(h => pc.EventOnMonthVIPInfoAck += h, pc.OnMonthVIPInfoReq);
                Assert.Equal(3, pc.MonthVIPExpireDayNum);
                Assert.False(pc.IsTodayMonthVIPBonusTaken);

                Assert.Equal(0, claim());
                Assert.Equal(500 + GameServer.MonthVIPDailyGold, pc.goldMoney);
                // A second claim the same day returns MonthVIPTaken, and gold stays at 500 +
                // MonthVIPDailyGold.
                Assert.Equal(GameServer.MonthVIPTaken, claim());
                Assert.Equal(500 + GameServer.MonthVIPDailyGold, game.Server.Account.GoldMoney);
            }
        }
    }
}
