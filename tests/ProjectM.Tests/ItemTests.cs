/*
 * Tests item use through GameSession, which is aliased Client. Each test opens a session,
 * optionally adjusting the server account through the constructor's lambda before login. It then
 * sends use requests through the session's PlayerContext and checks the ack together with the item
 * counts on both the client and the server account. Use wraps the session's Ask helper for
 * ItemUseAck. The last test drives the same flow through the item list UI by simulated clicks and
 * frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Tasks;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Item use: the game's PlayerContext against the server stand-in's item rules.
    /// </summary>
    [Collection("Engine")]
    public class ItemTests
    {
        /// <summary>
        /// Ask is given a way to subscribe to the ack event and the request to send, and returns
        /// the ItemUseAck that the event delivers.
        /// </summary>
        static ItemUseAck Use(Client c, int itemId, int num)
        {
            return c.Ask<ItemUseAck>(h => c.Pc.EventOnItemUseAck += h, () => c.Pc.OnItemUseReq(itemId, num));
        }

        [Fact]
        public void UsingTwoStaticBoxesGivesTheirContentsTwiceAndTakesThem()
        {
            using (var c = new Client())
            {
                // Item 4004 must be a static box. Its UseParam picks the box whose contents the
                // asserts compare against.
                ConfItem box = c.Server.Config.GetItemInfo(4004);
                Assert.Equal(ItemUseFunctionType.StaticBox, box.UseFunId);
                List<StaticBoxContent> content = c.Server.Config.GetStaticBoxInfo(box.UseParam).Content;
                // Counts are taken before the use so the changes can be checked afterwards.
                uint boxes = c.Pc.GetItemCountById(4004), stones = c.Pc.GetItemCountById(4001);
                int money = c.Pc.gameMoney;

                ItemUseAck ack = Use(c, 4004, 2);

                Assert.Equal(0, ack.Result);
                // The ack has one entry per content row, each multiplied by the number of boxes
                // used. For example, a row with 3 stones comes back with Num 6.
                Assert.Equal(content.Count, ack.ItemList.Count);
                foreach (StaticBoxContent s in content)
                {
                    Assert.Contains(ack.ItemList, d => d.Type == (int)s.Type && d.Id == s.Id && d.Num == 2 * s.Num);
                }
                Assert.Equal(boxes - 2, c.Pc.GetItemCountById(4004));
                // The stones gained come from the box rows of type Item with id 4001.
                Assert.Equal(stones + 2 * content.First(s => s.Type == ItemType.Item && s.Id == 4001).Num, c.Pc.GetItemCountById(4001));
                Assert.Equal(money + 2 * (int)content.First(s => s.Type == ItemType.GameMoney).Num, c.Pc.gameMoney);
            }
        }

        [Fact]
        public void AUseIsRefusedAboveTheCountHeldOrTheMaximumOrForAnItemWithoutUse()
        {
            // The account gets 15 of item 4003 so that it holds more than the per-use maximum.
            // That lets the maximum be tested on its own, apart from the count held.
            using (var c = new Client(a => a.Items[4003] = 15))
            {
                uint held = c.Pc.GetItemCountById(4004);
                // One more than held is refused, and so is a count of zero.
                Assert.NotEqual(0, Use(c, 4004, (int)held + 1).Result);
                Assert.NotEqual(0, Use(c, 4004, 0).Result);
                // No use function: an evolution stone only feeds evolutions.
                Assert.NotEqual(0, Use(c, 4001, 1).Result);
                // max + 1 is refused even though the account holds more than that.
                int max = c.Server.Config.Const(ConfigableConstId.ItemUseMaxCount);
                Assert.True(c.Pc.GetItemCountById(4003) > max);
                Assert.NotEqual(0, Use(c, 4003, max + 1).Result);
                // None of the refused uses took anything, on the client or on the server account.
                Assert.Equal(held, c.Pc.GetItemCountById(4004));
                Assert.Equal(held, (uint)c.Server.Account.Items[4004]);
            }
        }

        [Fact]
        public void KeysAndLockedBoxesGoTogetherAndEachOpeningIsOneDrawOfTheRandomBox()
        {
            // The account gets 3 of item 401 and 2 of key 402.
            using (var c = new Client(a => { a.Items[401] = 3; a.Items[402] = 2; }))
            {
                // The chest is the item the key names as NeedItemId.
                ConfItem key = c.Server.Config.GetItemInfo(402), chest = c.Server.Config.GetItemInfo(key.NeedItemId);
                Assert.Equal(ItemUseFunctionType.Key, key.UseFunId);
                Assert.Equal(ItemUseFunctionType.RandomBox, chest.UseFunId);
                List<RandomBoxContent> content = c.Server.Config.GetRandomBoxInfo(chest.UseParam).Content;

                // More chests than keys: the chest use is refused, as the client caps it at the keys held.
                Assert.NotEqual(0, Use(c, chest.ID, 3).Result);
                // Using both keys opens two chests, which is within both counts.
                ItemUseAck ack = Use(c, key.ID, 2);

                Assert.Equal(0, ack.Result);
                int draws = 0;
                // Each drop's Num must be a whole multiple of its box row's Num, and the quotient
                // is how many draws landed on that row. For example, a row of 5 returning 10
                // counts as 2 draws.
                foreach (ProDropItemInfo d in ack.ItemList)
                {
                    RandomBoxContent won = content.Single(x => (int)x.Type == d.Type && x.Id == d.Id);
                    Assert.Equal(0u, d.Num % won.Num);
                    draws += (int)(d.Num / won.Num);
                }
                Assert.Equal(2, draws);
                // The chests went from 3 to 1. The keys went to 0, and the server account no
                // longer lists them at all.
                Assert.Equal(1, c.Server.Account.Items[chest.ID]);
                Assert.False(c.Server.Account.Items.ContainsKey(key.ID));
                Assert.Equal(1u, c.Pc.GetItemCountById(chest.ID));
                Assert.Equal(0u, c.Pc.GetItemCountById(key.ID));
            }
        }

        [Fact]
        public void StrengthAndEnergyItemsAddTheirParameterPerUse()
        {
            using (var c = new Client())
            {
                // Each use adds the item's UseParam once. Two uses of 4003 add 2 × UseParam to
                // strength, and three uses of 403 add 3 × UseParam to energy.
                int strength = c.Pc.strength, energy = c.Pc.energy;
                Assert.Equal(0, Use(c, 4003, 2).Result);
                Assert.Equal(0, Use(c, 403, 3).Result);
                Assert.Equal(strength + 2 * c.Server.Config.GetItemInfo(4003).UseParam, c.Pc.strength);
                Assert.Equal(energy + 3 * c.Server.Config.GetItemInfo(403).UseParam, c.Pc.energy);
            }
        }

        [Fact]
        public void TheItemListCapsTheUseAtTheCountHeldAndShowsWhatTheBoxesGave()
        {
            using (var c = new Client())
            {
                // The empty callback ignores the task's result.
                Task task = UITaskManager.Instance.StartUITask("ItemListUITask", t => { });
                try
                {
                    // Frames let the list UI build its rows.
                    Client.RunFrames(60);
                    // Passing false to GetComponentsInChildren returns only active rows.
                    ItemListItemUIController[] rows = UnityEngine.Object.FindObjectOfType<ItemListUIController>().GetComponentsInChildren<ItemListItemUIController>(false);
                    ItemListItemUIController row = rows.Single(x => x.ItemId == 4004);
                    // A material has no use.
                    Assert.False(rows.Single(x => x.ItemId == 4001).ItemUseButton.gameObject.activeSelf);
                    Assert.True(UICamera.Click(row.ItemUseButton.gameObject));
                    SelectMultiItemUIController select = UnityEngine.Object.FindObjectOfType<SelectMultiItemFactoryController>().UseItemUI;
                    // Two +10 clicks ask for 20, but the selector stops at 5, the number of boxes
                    // held, as the 5/5 label shows.
                    Assert.True(UICamera.Click(select.Plus10Button.gameObject));
                    Assert.True(UICamera.Click(select.Plus10Button.gameObject));
                    Assert.Equal("5", select.NumberValueLabel.text);
                    Assert.Equal("5/5", select.ReleaseTimesValueLabel.text);
                    Assert.True(UICamera.Click(select.ConfirmButton.gameObject));
                    Client.RunFrames(60);

                    // All five boxes were used, so the server account no longer lists 4004.
                    Assert.False(c.Server.Account.Items.ContainsKey(4004));
                    GetItemUIController got = UnityEngine.Object.FindObjectOfType<GetItemUIController>();
                    Assert.True(got.G4ItemRoot.gameObject.activeSelf);
                    // Only active cells are shown. They list the combined gain of the five boxes:
                    // 5 stones and 2500 coins.
                    Assert.Equal(new[] { "Evolution Stone", "Coins" }, got.G4ItemRoot.ItemCtrlList.Where(x => x.gameObject.activeSelf).Select(x => x.NameLabel.text));
                    Assert.Equal(new[] { "5", "2500" }, got.G4ItemRoot.ItemCtrlList.Where(x => x.gameObject.activeSelf).Select(x => x.NumberValueLabel.text));
                }
                finally
                {
                    // The list task stops, and GetItemUITask is started and stopped at once so
                    // that it is not left running for later tests.
                    task.Stop();
                    UITaskManager.Instance.StartUITask("GetItemUITask", t => { }).Stop();
                }
            }
        }
    }
}
