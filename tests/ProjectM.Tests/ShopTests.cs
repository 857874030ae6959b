using System;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Xunit;

namespace ProjectM.Tests
{
    [Collection("Engine")]
    public class ShopTests
    {
        /// <summary>
        /// Used for both listing and refreshing, since each answers with ShopListAck; the caller
        /// passes the request to send.
        /// </summary>
        static ShopListAck List(GameSession game, Action send)
        {
            return game.Ask<ShopListAck>(h => game.Pc.EventOnShopListAck += h, send);
        }

        /// <summary>
        /// Only the ack's result code is returned; 0 means the exchange went through.
        /// </summary>
        static int Exchange(GameSession game, ShopType shop, ClientShopItemInfo item, int count)
        {
            return game.Ask<ShopExchangeAck>(h => game.Pc.EventOnShopExchangeAck += h, () => game.Pc.OnShopExchangeReq((int)shop, item.ShopItemId, item.Index, count)).Result;
        }

        [Fact]
        public void ExchangeSpendsTheShopCurrencyAndMarksTheCount()
        {
            using (var game = new GameSession(a => a.Level = 10))
            {
                PlayerContext pc = game.Pc;
                // The list must be fetched before PvpCreditShopItemList is read.
                List(game, pc.OnPvpCreditShopListReq);
                // The later arithmetic rests on this starting credit of 1000.
                Assert.Equal(1000, pc.pvpCredit);
                ClientShopItemInfo stone = pc.PvpCreditShopItemList.First(i => i.ItemType == ItemType.Item && i.ItemId == 4001);
                uint stones = pc.GetItemCountById(4001);

                Assert.Equal(0, Exchange(game, ShopType.PvpCreditShop, stone, 2));
                Assert.Equal(1000 - 2 * stone.CurrencyPrice, pc.pvpCredit);
                Assert.Equal(2, stone.TodayExchangeCount);
                Assert.Equal(stones + 2, pc.GetItemCountById(4001));

                // An item with a lifetime limit of one sells out after a single exchange.
                ClientShopItemInfo once = pc.PvpCreditShopItemList.First(i => i.TotalExchangeMax == 1);
                int credit = pc.pvpCredit;
                Assert.Equal(0, Exchange(game, ShopType.PvpCreditShop, once, 1));
                Assert.True(once.IsSellout);
                Assert.Equal(GameServer.ShopNoMoreCount, Exchange(game, ShopType.PvpCreditShop, once, 1));
                // The server's ArenaCredit shows one purchase paid and the refused one left
                // unpaid.
                Assert.Equal(credit - once.CurrencyPrice, game.Server.Account.Currency[(int)CurrencyType.ArenaCredit]);
            }
        }

        /// <summary>
        /// The level, the daily limit and the currency are each checked before anything is paid.
        /// </summary>
        [Fact]
        public void ExchangeIsRefusedBelowTheLevelOverTheLimitOrWithoutCurrency()
        {
            using (var game = new GameSession(a => { a.Level = 10; a.Currency[(int)CurrencyType.ArenaCredit] = 150; }))
            {
                PlayerContext pc = game.Pc;
                List(game, pc.OnPvpCreditShopListReq);
                // The account is level 10, so this item is above its level.
                ClientShopItemInfo high = pc.PvpCreditShopItemList.First(i => i.NeedLevel > 10);
                ClientShopItemInfo stone = pc.PvpCreditShopItemList.First(i => i.ItemId == 4001);
                ClientShopItemInfo fragment = pc.PvpCreditShopItemList.First(i => i.ItemType == ItemType.CardFragment);

                Assert.Equal(GameServer.ShopLowLevel, Exchange(game, ShopType.PvpCreditShop, high, 1));
                // Asking for one more than the daily maximum in a single request breaks the limit.
                Assert.Equal(GameServer.ShopNoMoreCount, Exchange(game, ShopType.PvpCreditShop, stone, stone.TodayExchangeMax + 1));
                // Two fragments cost more than the 150 credit seeded here.
                Assert.Equal(GameServer.ShopNoCurrency, Exchange(game, ShopType.PvpCreditShop, fragment, 2));
                Assert.Equal(150, game.Server.Account.Currency[(int)CurrencyType.ArenaCredit]);
                // The refused exchanges left the daily count at zero.
                Assert.Equal(0, stone.TodayExchangeCount);
            }
        }

        /// <summary>
        /// A mystery shop slot sells once; the shop is refreshed for free, then with the refresh
        /// item, then for gold up to the day's number; a refused refresh keeps the slots.
        /// </summary>
        [Fact]
        public void MysteryShopSlotSellsOnceAndRefreshesFreeThenByItemThenForGold()
        {
            // 100 gold is enough for the gold refresh step.
            using (var game = new GameSession(a => { a.Level = 10; a.GoldMoney = 100; }))
            {
                PlayerContext pc = game.Pc;
                List(game, pc.OnCardSoulShopListReq);
                Assert.Equal(GameServer.MysteryShopSlots, pc.CardSoulShopItemList.Count);
                ClientShopItemInfo slot = pc.CardSoulShopItemList[0];
                Assert.Equal(0, Exchange(game, ShopType.CardSoulShop, slot, 1));
                // Card soul also starts at 1000.
                Assert.Equal(1000 - slot.CurrencyPrice, pc.CardSoul);
                Assert.True(slot.IsSellout);
                Assert.Equal(GameServer.ShopNoMoreCount, Exchange(game, ShopType.CardSoulShop, slot, 1));
                Assert.Equal(1000 - slot.CurrencyPrice, pc.CardSoul);

                int free = pc.CardSoulShopFreeRefreshCount;
                Assert.True(free > 0);
                // The two flags choose the item or gold payment; both false uses a free refresh.
                List(game, () => pc.OnCardSoulShopListRefreshReq(false, false));
                Assert.Equal(free - 1, pc.CardSoulShopFreeRefreshCount);
                // A refresh replaces the sold-out slot.
                Assert.DoesNotContain(pc.CardSoulShopItemList, i => i.IsSellout);

                int token = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MysteryShopRefreshItemId).Value;
                uint tokens = pc.GetItemCountById(token);
                List(game, () => pc.OnCardSoulShopListRefreshReq(true, false));
                Assert.Equal(tokens - 1, pc.GetItemCountById(token));

                // The expected gold is taken from the refresh cost the client reports before
                // refreshing.
                int gold = pc.goldMoney - pc.CardSoulShopGoldRefreshCost;
                List(game, () => pc.OnCardSoulShopListRefreshReq(false, true));
                Assert.Equal(1, pc.CardSoulShopGoldRefreshCount);
                Assert.Equal(gold, pc.goldMoney);

                // Setting the server's count to the client's maximum makes the next gold refresh
                // one too many.
                game.Server.Account.MysteryGoldRefresh.Today = pc.CardSoulShopGoldRefreshCountMax;
                var before = game.Server.Account.MysteryShop.Select(s => s.ShopItemId).ToList();
                List(game, () => pc.OnCardSoulShopListRefreshReq(false, true));
                Assert.Equal(gold, game.Server.Account.GoldMoney);
                // The refused refresh left the same slots in the same order.
                Assert.Equal(before, pc.CardSoulShopItemList.Select(i => i.ShopItemId).ToList());
            }
        }
    }
}
