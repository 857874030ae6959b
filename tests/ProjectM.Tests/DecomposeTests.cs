using System.Collections.Generic;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Tasks;
using UnityEngine;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Decompose and reborn: the game's PlayerContext against the server stand-in's rules.
    /// </summary>
    [Collection("Engine")]
    public class DecomposeTests
    {
        static int Soul(int star)
        {
            // Soul grows linearly from three stars: one per-star unit for a 3-star item and two
            // units for a 4-star item. Offered only passes stars of 3 or more, so the result is
            // positive for every card it returns.
            return GameServer.DecomposeSoulPerStar * (star - 2);
        }

        /// <summary>
        /// The cards the decompose screen offers: out of the team, unlocked, three stars or more.
        /// </summary>
        static List<ClientCardInfo> Offered(Client c)
        {
            // Team membership comes from the server's Account.Team, matched by CardInstanceId.
            // Cards keep their clientCardInfoList order, so Take(2) and First() in the tests
            // depend on that order.
            return c.Pc.clientCardInfoList.Where(x => !c.Server.Account.Team.Any(t => t.CardInstanceId == x.CardInstanceId) && !x.IsLock && x.Star >= 3).ToList();
        }

        [Fact]
        public void DecomposingTwoCardsRemovesThemAndGivesSoulAndTheEvolutionCostBack()
        {
            using (var c = new Client())
            {
                // The seeded account must offer at least two free cards, and exactly one of the
                // first two must be at evolution level 1. Assert.Single both checks that count and
                // returns the card.
                List<ClientCardInfo> two = Offered(c).Take(2).ToList();
                Assert.Equal(2, two.Count);
                ClientCardInfo evolved = Assert.Single(two, x => x.EvolutionLevel == 1);
                // The evolved card has paid one evolution step, the first cost id of its template.
                // Decomposing it must return that step's money, item and copies of the card.
                ConfCardEvolutionCost cost = c.Server.Config.GetCardEvolutionCost(c.Server.Config.GetCardEvoutionTemplate(evolved.ConfCardInfo.EvolutionTemplateId).EvolutionCostIdList[0]);
                // These values are taken before the request so the deltas can be checked
                // afterwards.
                int soul = c.Pc.CardSoul, money = c.Pc.gameMoney, cards = c.Pc.clientCardInfoList.Count;
                uint stones = c.Pc.GetItemCountById(cost.ItemList[0].ItemId);

                CardSacrificeAck ack = c.Ask<CardSacrificeAck>(h => c.Pc.EventOnCardDecomposeAck += h,
                    () => c.Pc.OnCardDecomposeReq(two.Select(x => x.CardInstanceId).ToList()));

                Assert.Equal(0, ack.Result);
                int gotSoul = two.Sum(x => Soul(x.Star));
                Assert.Contains(ack.ItemGet, d => d.Type == (int)ItemType.CardSoul && d.Num == gotSoul);
                Assert.Contains(ack.ItemGet, d => d.Type == (int)ItemType.GameMoney && d.Num == cost.GameMoney);
                Assert.Equal(soul + gotSoul, c.Pc.CardSoul);
                Assert.Equal(money + cost.GameMoney, c.Pc.gameMoney);
                Assert.Equal(stones + cost.ItemList[0].Num, c.Pc.GetItemCountById(cost.ItemList[0].ItemId));
                // The two decomposed cards leave the list, and cost.SelfCardNum cards consumed by
                // the evolution step come back.
                Assert.Equal(cards - 2 + (int)cost.SelfCardNum, c.Pc.clientCardInfoList.Count);
                Assert.DoesNotContain(c.Pc.clientCardInfoList, x => two.Any(t => t.CardInstanceId == x.CardInstanceId));
                // Removal is checked on the server's account as well as in the client's list.
                Assert.DoesNotContain(c.Server.Account.Cards, x => two.Any(t => t.CardInstanceId == x.InstanceId));
            }
        }

        [Fact]
        public void CardsInTheTeamLockedUnknownOrRepeatedAreNotDecomposed()
        {
            // Locking the last account card gives the test one locked id to reject.
            using (var c = new Client(a => a.Cards[a.Cards.Count - 1].IsLock = true))
            {
                // spare is a card that can be decomposed. Each bad list pairs it with one invalid
                // id: a team member, the locked card, an unknown id, spare repeated, or no ids at
                // all. A refusal therefore shows that the whole request is rejected, not just the
                // bad id.
                ulong spare = Offered(c).First().CardInstanceId, locked = c.Server.Account.Cards.Last().InstanceId;
                int cards = c.Server.Account.Cards.Count, soul = c.Pc.CardSoul;
                foreach (var ids in new[] { new List<ulong> { spare, c.Server.Account.Team[0].CardInstanceId }, new List<ulong> { spare, locked },
                    new List<ulong> { spare, 999999 }, new List<ulong> { spare, spare }, new List<ulong>() })
                {
                    Assert.NotEqual(0, c.Ask<CardSacrificeAck>(h => c.Pc.EventOnCardDecomposeAck += h, () => c.Pc.OnCardDecomposeReq(ids)).Result);
                }
                // Even though spare was valid in every list, no card left the server and no soul
                // was paid.
                Assert.Equal(cards, c.Server.Account.Cards.Count);
                Assert.Equal(soul, c.Pc.CardSoul);
            }
        }

        [Fact]
        public void OnlyEquipmentAndKongfuThatNoCardWearsAreDecomposed()
        {
            // Seeding 300 enhance money on the free piece lets the test see that decomposing
            // refunds the money spent on enhancing.
            using (var c = new Client(a => a.Equips[1].EnhanceGameMoney = 300))
            {
                Account a = c.Server.Account;
                // An id of 0 marks an empty slot, so First skips empty slots to find worn pieces.
                ulong worn = a.Team[0].Equip.First(id => id != 0), wornKongfu = a.Team[0].Kongfu.First(id => id != 0);
                ProEquipInfo free = a.Equips[1];
                ProKongfuInfo freeKongfu = a.Kongfus.First(k => !a.Team.Any(t => t.Kongfu.Contains(k.InstanceId)));
                int soul = c.Pc.CardSoul, money = c.Pc.gameMoney;

                // Putting a worn piece in the same list as a free one makes the server refuse the
                // whole request, and no soul is paid.
                Assert.NotEqual(0, c.Ask<EquipDecomposeAck>(h => c.Pc.EventOnEquipDecomposeAck += h, () => c.Pc.OnEquipDecompose(new List<ulong> { free.InstanceId, worn })).Result);
                Assert.NotEqual(0, c.Ask<KongfuDecomposeAck>(h => c.Pc.EventOnKongfuDecomposeAck += h, () => c.Pc.OnKongfuDecompose(new List<ulong> { wornKongfu })).Result);
                Assert.Equal(soul, c.Pc.CardSoul);

                Assert.Equal(0, c.Ask<EquipDecomposeAck>(h => c.Pc.EventOnEquipDecomposeAck += h, () => c.Pc.OnEquipDecompose(new List<ulong> { free.InstanceId })).Result);
                Assert.Equal(0, c.Ask<KongfuDecomposeAck>(h => c.Pc.EventOnKongfuDecomposeAck += h, () => c.Pc.OnKongfuDecompose(new List<ulong> { freeKongfu.InstanceId })).Result);

                Assert.False(c.Pc.clientEquipDict.ContainsKey(free.InstanceId));
                Assert.False(c.Pc.clientKongfuDict.ContainsKey(freeKongfu.InstanceId));
                // The worn piece survived the refused request.
                Assert.True(c.Pc.clientEquipDict.ContainsKey(worn));
                // Both the equipment and the kongfu pay soul by star with the same formula as
                // cards.
                Assert.Equal(soul + Soul(c.Server.Config.GetEquipInfo(free.EquipId).Star) + Soul(c.Server.Config.GetKongfuInfo(freeKongfu.KongfuId).Star), c.Pc.CardSoul);
                Assert.Equal(money + 300, c.Pc.gameMoney);
            }
        }

        [Fact]
        public void RebornResetsAnEvolvedCardAndGivesTheCostBackButRefusesACardWithNothingToUndo()
        {
            using (var c = new Client())
            {
                // The seeded account must offer exactly one evolved card and at least one
                // unevolved one.
                ClientCardInfo evolved = Offered(c).Single(x => x.EvolutionLevel == 1);
                ClientCardInfo plain = Offered(c).First(x => x.EvolutionLevel == 0);
                ConfCardEvolutionCost cost = c.Server.Config.GetCardEvolutionCost(c.Server.Config.GetCardEvoutionTemplate(evolved.ConfCardInfo.EvolutionTemplateId).EvolutionCostIdList[0]);
                int money = c.Pc.gameMoney;

                // A card with no evolution has nothing to undo, so reborn is refused.
                Assert.NotEqual(0, c.Ask<CardRebornAck>(h => c.Pc.EventOnCardRebornAck += h, () => c.Pc.OnCardRebornReq(plain.CardInstanceId)).Result);
                CardRebornAck ack = c.Ask<CardRebornAck>(h => c.Pc.EventOnCardRebornAck += h, () => c.Pc.OnCardRebornReq(evolved.CardInstanceId));

                Assert.Equal(0, ack.Result);
                // The same ClientCardInfo object is read after the ack, so the client updates it
                // in place. It ends at level 1 and evolution level 0.
                Assert.Equal(1, evolved.Level);
                Assert.Equal(0, evolved.EvolutionLevel);
                Assert.Contains(ack.ItemGet, d => d.Type == (int)ItemType.GameMoney && d.Num == cost.GameMoney);
                Assert.Equal(money + cost.GameMoney, c.Pc.gameMoney);
                // Once reborn, the card is at evolution level 0 and a second reborn is refused.
                Assert.NotEqual(0, c.Ask<CardRebornAck>(h => c.Pc.EventOnCardRebornAck += h, () => c.Pc.OnCardRebornReq(evolved.CardInstanceId)).Result);
            }
        }

        [Fact]
        public void TheScreenOffersOnlyFreeUnlockedCardsOfThreeStarsAndSendsNothingWithNothingPicked()
        {
            // Locking the last card with table id 1002 removes one card from the screen's list.
            using (var c = new Client(a => a.Cards.Last(x => x.CardId == 1002).IsLock = true))
            {
                DecomposeUITask task = UITaskManager.Instance.StartUITask<DecomposeUITask>(typeof(DecomposeUITask).Name, t => t.SetupForStart(true, "Decompose"));
                DecomposeUIController ui = null;
                // Waits up to 100 frames for the screen's controller to appear in the scene.
                Client.RunUntil(() => (ui = Object.FindObjectOfType<DecomposeUIController>()) != null, 100);
                try
                {
                    int cards = c.Server.Account.Cards.Count;
                    Assert.True(UICamera.Click(ui.DecomposeConfirmButton.gameObject));
                    Assert.True(UICamera.Click(ui.AddCardButton.gameObject));
                    Client.RunFrames(30);
                    Assert.Equal(cards, c.Server.Account.Cards.Count);
                    // Entries with no cardInfo are empty slots and are left out.
                    List<ulong> shown = ui.DecomposeItemList.Where(x => x.cardInfo != null).Select(x => x.cardInfo.CardInstanceId).ToList();
                    Assert.Equal(Offered(c).Select(x => x.CardInstanceId).OrderBy(x => x), shown.OrderBy(x => x));
                    Assert.Equal(2, shown.Count);
                    // This checks the first entry in display order, not the first in the sorted
                    // list.
                    Assert.Equal(4, c.Pc.GetClientCardInfoById(shown[0]).Star);
                }
                finally
                {
                    // The task manager is process-wide, so the screen is stopped even if an
                    // assertion fails, and later tests in the collection start without it.
                    task.Stop();
                }
            }
        }
    }
}
