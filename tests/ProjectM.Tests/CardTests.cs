/*
 * Drives card sell, lock, enhance, evolution, over-fly and fragment combine through c.Pc, the
 * game's PlayerContext, and checks both the client data and c.Server's account. Each helper gives
 * Ask the matching ack event and request call. AskRefused waits on
 * EventOnServerDataInconsistentNtf instead, because that is the only answer to some refused
 * requests. Free picks copies outside the battle team so that team cards are never touched by
 * accident. Tests that need a particular starting state pass a lambda to the Client constructor
 * that edits the account data.
 */
using System.Collections.Generic;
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
    /// Cards: sell, lock, enhance, evolution, over-fly and fragment combine through the game's
    /// PlayerContext against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class CardTests
    {
        /// <summary>
        /// Card config ids WuTie and LanXi, and Stone, the item id paid as evolution material.
        /// </summary>
        const int WuTie = 201, LanXi = 202, Stone = 4001;

        /// <summary>
        /// The cards of that id outside the battle team.
        /// </summary>
        static List<ClientCardInfo> Free(Client c, int cardId)
        {
            // Team membership is checked against battleTeamCardList by object. The result keeps
            // clientCardInfoList order, so [0] is the first free copy.
            return c.Pc.clientCardInfoList.Where(x => x.CardId == cardId && !c.Pc.battleTeamCardList.Contains(x)).ToList();
        }

        static CardSellAck Sell(Client c, params ClientCardInfo[] cards)
        {
            return c.Ask<CardSellAck>(h => c.Pc.EventOnCardSellAck += h, () => c.Pc.OnCardSell(cards.Select(x => x.CardInstanceId).ToList()));
        }

        /// <summary>
        /// Sends a request whose only answer on refusal is ServerDataInconsistentNtf, and waits for it.
        /// </summary>
        static void AskRefused(Client c, System.Action send)
        {
            // The inconsistency event takes no arguments, so the handler is wrapped to call
            // h(true). The returned object is only a signal and is ignored.
            c.Ask<object>(h => c.Pc.EventOnServerDataInconsistentNtf += () => h(true), send);
        }

        static CardSetLockAck Lock(Client c, ClientCardInfo card, bool isLock)
        {
            return c.Ask<CardSetLockAck>(h => c.Pc.EventOnCardSetLockAck += h, () => c.Pc.OnCardSetLock(card.CardInstanceId, isLock));
        }

        static CardEnhanceAck Enhance(Client c, ClientCardInfo card, bool continuous)
        {
            return c.Ask<CardEnhanceAck>(h => c.Pc.EventOnCardEnhanceAck += h, () => c.Pc.OnCardEnhanceReq(card.CardInstanceId, continuous));
        }

        [Fact]
        public void SellingTwoCardsRemovesThemAndPaysTheirPrice()
        {
            using (var c = new Client())
            {
                // Indexing with [0] throws unless the account has at least one free copy of each
                // card.
                ClientCardInfo wuTie = Free(c, WuTie)[0], lanXi = Free(c, LanXi)[0];
                ServerConfigDataLoader conf = c.Server.Config;
                int price = wuTie.SellMoney + lanXi.SellMoney, money = c.Pc.gameMoney;
                // LanXi's sale price is its own SellGameMoney plus BasicGameMoney of sell-basic
                // entry 2.
                Assert.Equal(conf.GetCardInfo(LanXi).SellGameMoney + conf.GetCardSellBasicInfo(2).BasicGameMoney, lanXi.SellMoney);

                CardSellAck ack = Sell(c, wuTie, lanXi);

                // The ack reports the summed price of both cards as one game-money item.
                Assert.Equal((uint)price, ack.ItemGet.Single(d => d.Type == (int)ItemType.GameMoney).Num);
                // Client and server money must both rise by the same amount.
                Assert.Equal(money + price, c.Pc.gameMoney);
                Assert.Equal(money + price, c.Server.Account.GameMoney);
                Assert.Null(c.Pc.GetClientCardInfoById(wuTie.CardInstanceId));
                Assert.Null(c.Pc.GetClientCardInfoById(lanXi.CardInstanceId));
                Assert.DoesNotContain(c.Server.Account.Cards, x => x.InstanceId == wuTie.CardInstanceId || x.InstanceId == lanXi.CardInstanceId);
            }
        }

        [Fact]
        public void ALockedATeamOrAThreeStarCardIsNotSoldAndUnlockingFreesIt()
        {
            using (var c = new Client())
            {
                ClientCardInfo wuTie = Free(c, WuTie)[0], lanXi = Free(c, LanXi)[0], teamCard = c.Pc.GetCardInfoByBattleTeamIndex(0);
                // The test needs a free three-star card in the starting account.
                ClientCardInfo threeStar = c.Pc.clientCardInfoList.First(x => x.Star == 3 && !c.Pc.battleTeamCardList.Contains(x));
                var byStar = new List<ClientCardInfo>(c.Pc.clientCardInfoList);
                c.Pc.SortCard(byStar, SortType.Star);
                // Sorting by Star must give descending stars.
                Assert.Equal(byStar.Select(x => x.Star).OrderByDescending(x => x), byStar.Select(x => x.Star));
                int money = c.Pc.gameMoney, cards = c.Server.Account.Cards.Count;
                CardSetLockAck locked = Lock(c, wuTie, true);
                Assert.True(locked.IsLock);
                Assert.True(wuTie.IsLock);

                // Each refused card is paired with the sellable lanXi. A refusal must reject the
                // whole request, so lanXi is not sold either.
                foreach (ClientCardInfo refused in new[] { wuTie, teamCard, threeStar })
                {
                    AskRefused(c, () => c.Pc.OnCardSell(new List<ulong> { lanXi.CardInstanceId, refused.CardInstanceId }));
                }
                // Listing the same instance twice is refused as well.
                AskRefused(c, () => c.Pc.OnCardSell(new List<ulong> { lanXi.CardInstanceId, lanXi.CardInstanceId }));
                // Card count and money are unchanged after the four refusals, which shows that no
                // request sold part of its list.
                Assert.Equal(cards, c.Server.Account.Cards.Count);
                Assert.Equal(money, c.Server.Account.GameMoney);

                Assert.False(Lock(c, wuTie, false).IsLock);
                Sell(c, wuTie);
                // wuTie.SellMoney is read from the client object after the sale; the object still
                // holds the price.
                Assert.Equal(money + wuTie.SellMoney, c.Pc.gameMoney);
            }
        }

        [Fact]
        public void EnhancePaysTheLevelTableInLegacyPointsAndStaysBelowThePlayerLevel()
        {
            // Player level 4 caps card level, and 1000 legacy points cover the three steps below.
            using (var c = new Client(a => { a.Level = 4; a.LegacyPoint = 1000; }))
            {
                ServerConfigDataLoader conf = c.Server.Config;
                ClientCardInfo wuTie = Free(c, WuTie)[0];
                ConfCardInfo info = conf.GetCardInfo(WuTie);
                ConfPropertiesGrowsTemplate grows = conf.GetPropertiesGrowsTemplate(info.PropertiesGrowsTemplateId);
                // GetCardLevelInfo(n).Exp is the cost of going from level n to n+1. Level 1 to 2
                // costs level1, and 2 to 4 costs level2 + level3.
                int level1 = conf.GetCardLevelInfo(1).Exp, level2 = conf.GetCardLevelInfo(2).Exp, level3 = conf.GetCardLevelInfo(3).Exp;

                CardEnhanceAck ack = Enhance(c, wuTie, false);
                Assert.Equal(0, ack.Result);
                Assert.Equal(2, wuTie.Level);
                Assert.Equal(1000 - level1, c.Pc.legacyPoint);
                // At level 2 the card has exactly one growth step on top of its initial values.
                Assert.Equal(info.InitPropertiesHP + grows.PropertiesHPGrows, wuTie.HPMax);
                Assert.Equal(info.InitPropertiesAttack + grows.PropertiesAttackGrows, wuTie.Attack);

                // Continuous goes on up to the player's level 4.
                Assert.Equal(0, Enhance(c, wuTie, true).Result);
                // Continuous enhance stopped at the player's level, which makes three growth
                // steps, as the HP check below shows.
                Assert.Equal(4, wuTie.Level);
                Assert.Equal(1000 - level1 - level2 - level3, c.Pc.legacyPoint);
                Assert.Equal(info.InitPropertiesHP + 3 * grows.PropertiesHPGrows, wuTie.HPMax);
                // One more step is refused because the card has reached the player level.
                Assert.Equal(-1, Enhance(c, wuTie, false).Result);
                Assert.Equal(4, c.Server.Account.Cards.Single(x => x.InstanceId == wuTie.CardInstanceId).Level);

                // Only the server account is edited: the level cap rises to 10, but the points
                // fall one short of the level 4 cost, so the refusal comes from points alone.
                c.Server.Account.Level = 10;
                c.Server.Account.LegacyPoint = conf.GetCardLevelInfo(4).Exp - 1;
                Assert.Equal(-1, Enhance(c, wuTie, true).Result);
                Assert.Equal(4, wuTie.Level);
            }
        }

        [Fact]
        public void EvolutionNeedsTheCardLevelAndPaysMoneyAndItems()
        {
            using (var c = new Client(a => a.Cards.First(x => x.CardId == WuTie).Level = 4))
            {
                ServerConfigDataLoader conf = c.Server.Config;
                ClientCardInfo wuTie = Free(c, WuTie).First(x => x.Level == 4);
                // The cost is the first entry of the card's evolution template cost list.
                ConfCardEvolutionCost cost = conf.GetCardEvolutionCost(conf.GetCardEvoutionTemplate(conf.GetCardInfo(WuTie).EvolutionTemplateId).EvolutionCostIdList[0]);
                Assert.Equal(5, conf.GetCardEvolutionLevelInfo(0).NeedCardLevel);
                int money = c.Pc.gameMoney;
                uint stones = c.Pc.GetItemCountById(Stone);
                int attack = wuTie.Attack;

                // Refused at card level 4, because evolution level 0 needs level 5.
                Assert.Equal(-1, c.Ask<CardEvolutionAck>(h => c.Pc.EventOnCardEvolutionAck += h, () => c.Pc.OnCardEvolutionReq(wuTie.CardInstanceId)).Result);
                // Only the server's copy is raised to 5. The next request passes because the
                // server checks its own account.
                c.Server.Account.Cards.First(x => x.InstanceId == wuTie.CardInstanceId).Level = 5;
                CardEvolutionAck ack = c.Ask<CardEvolutionAck>(h => c.Pc.EventOnCardEvolutionAck += h, () => c.Pc.OnCardEvolutionReq(wuTie.CardInstanceId));

                Assert.Equal(0, ack.Result);
                Assert.Equal(1, wuTie.EvolutionLevel);
                Assert.Equal(money - cost.GameMoney, c.Pc.gameMoney);
                // Stones fall by the cost entry for item Stone; the test needs exactly one such
                // entry.
                Assert.Equal(stones - cost.ItemList.Single(i => i.ItemId == Stone).Num, c.Pc.GetItemCountById(Stone));
                // The first passive skill (Attack +10%) opens with the first evolution.
                Assert.True(wuTie.Attack > attack);
            }
        }

        [Fact]
        public void OverflyUsesUpAFreeCopyButNeverALockedOne()
        {
            // Player level 3, and at least two free WuTie copies are needed, one to upgrade and
            // one spare.
            using (var c = new Client(a => a.Level = 3))
            {
                ServerConfigDataLoader conf = c.Server.Config;
                List<ClientCardInfo> copies = Free(c, WuTie);
                ClientCardInfo wuTie = copies[0], spare = copies[1];
                ConfCardEvolutionCost cost = conf.GetCardEvolutionCost(conf.GetCardEvoutionTemplate(conf.GetCardInfo(WuTie).OverFlyTemplateId).EvolutionCostIdList[0]);
                // Each over-fly step eats one other copy of the same card.
                Assert.Equal(1u, cost.SelfCardNum);
                int money = c.Pc.gameMoney, hp = wuTie.HPMax;
                // With the only spare locked, no copy can be used, so the request below must be
                // refused and no money taken.
                Lock(c, spare, true);

                Assert.Equal(-1, c.Ask<CardOverFlyAck>(h => c.Pc.EventOnCardOverFlyAck += h, () => c.Pc.OnCardOverFlyReq(wuTie.CardInstanceId)).Result);
                Assert.Equal(money, c.Server.Account.GameMoney);

                Lock(c, spare, false);
                CardOverFlyAck ack = c.Ask<CardOverFlyAck>(h => c.Pc.EventOnCardOverFlyAck += h, () => c.Pc.OnCardOverFlyReq(wuTie.CardInstanceId));
                Assert.Equal(0, ack.Result);
                Assert.Equal(1, wuTie.OverFlyLevel);
                Assert.Null(c.Pc.GetClientCardInfoById(spare.CardInstanceId));
                Assert.Equal(money - cost.GameMoney, c.Pc.gameMoney);
                // HPMaxRatio is in ten-thousandths and the result uses integer division. For
                // example, hp 1000 with ratio 500 gives 1000 * 10500 / 10000 = 1050.
                Assert.Equal(hp * (10000 + conf.GetCardOverFlyLevelInfo(1).HPMaxRatio) / 10000, wuTie.HPMax);
                // The next step needs another copy, and there is none left.
                Assert.Equal(-1, c.Ask<CardOverFlyAck>(h => c.Pc.EventOnCardOverFlyAck += h, () => c.Pc.OnCardOverFlyReq(wuTie.CardInstanceId)).Result);
            }
        }

        [Fact]
        public void CombiningTheConfiguredFragmentCountMakesACard()
        {
            using (var c = new Client())
            {
                // The starting account holds exactly FragmentCount WuTie fragments, as the next
                // check asserts.
                int need = c.Server.Config.GetCardInfo(WuTie).FragmentCount, copies = Free(c, WuTie).Count;
                Assert.Equal((uint)need, c.Pc.GetClientCardFragmentInfoById(WuTie).CurrCount);

                c.Ask<object>(h => c.Pc.EventOnCardFragmentCombineAck += () => h(true), () => c.Pc.OnCardFragmentCombine(WuTie));

                Assert.Equal(copies + 1, Free(c, WuTie).Count);
                // The fragment entry is gone once its count is used up, so a second combine is
                // refused.
                Assert.Null(c.Pc.GetClientCardFragmentInfoById(WuTie));
                AskRefused(c, () => c.Pc.OnCardFragmentCombine(WuTie));
                // This compares all server copies with the free count, so it only holds if no
                // WuTie is in the battle team.
                Assert.Equal(copies + 1, c.Server.Account.Cards.Count(x => x.CardId == WuTie));
            }
        }
    }
}
