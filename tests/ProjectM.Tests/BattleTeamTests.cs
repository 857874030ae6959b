/*
 * Puts cards into team slots, changes the formation and auto equips through the game's
 * PlayerContext, checking both the server's result codes and what the client holds after each
 * answer. One test also drives the formation panel prefab by clicking its cells and sends the
 * cells it reads back. Change and Formation pass the event's value through Ask as object and cast
 * it to int, where 0 means accepted and -1 refused.
 */
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Protocol;
using UnityEngine;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Battle team: a card into a slot, the formation and auto equip through the game's PlayerContext
    /// and formation panel against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class BattleTeamTests
    {
        /// <summary>
        /// Card ids: WuTie and LanXi go into slots, while LiFeng is already on the starting team,
        /// so another copy of it is refused.
        /// </summary>
        const int WuTie = 201, LanXi = 202, LiFeng = 1001;

        static ClientCardInfo Free(Client c, int cardId)
        {
            // The first card of that id that is not already in the battle team; First throws if
            // there is none.
            return c.Pc.clientCardInfoList.First(x => x.CardId == cardId && !c.Pc.battleTeamCardList.Contains(x));
        }

        static int Change(Client c, int index, ulong leave, ulong enter)
        {
            // leave 0 puts the card into an empty slot; otherwise leave must be the instance id of
            // the card now in that slot.
            return (int)c.Ask<object>(h => c.Pc.EventOnBattleTeamChangeCardAck += r => h(r), () => c.Pc.OnBattleTeamChangeCard((uint)index, leave, enter));
        }

        static int Formation(Client c, List<ulong> ids, List<uint> slots, List<Vector2D> grids)
        {
            return (int)c.Ask<object>(h => c.Pc.EventOnBattleTeamChangeFormationAck += r => h(r), () => c.Pc.OnBattleTeamChangeFormation(ids, slots, grids));
        }

        [Fact]
        public void ACardPutIntoAnEmptySlotShowsThereAfterTheAnswer()
        {
            using (var c = new Client(a => a.Level = 7))
            {
                // At level 7 slot 3 is open and empty, while slot 5 stays locked.
                ClientCardInfo wuTie = Free(c, WuTie);
                Assert.Null(c.Pc.GetCardInfoByBattleTeamIndex(3));

                Assert.Equal(0, Change(c, 3, 0, wuTie.CardInstanceId));

                Assert.Same(wuTie, c.Pc.GetCardInfoByBattleTeamIndex(3));
                Assert.Equal(3, wuTie.BattleTeamSlotIndex);
                // A fighting slot takes the first free formation cell.
                Assert.Equal(new Vector2D(1, 0), c.Pc.battleTeamGridList[3]);
            }
        }

        [Fact]
        public void ALockedSlotASecondCopyOfACharacterOrAWrongLeavingCardIsRefused()
        {
            using (var c = new Client(a => a.Level = 7))
            {
                ClientCardInfo wuTie = Free(c, WuTie), lanXi = Free(c, LanXi), second = c.Pc.GetCardInfoByBattleTeamIndex(1);
                Assert.False(c.Pc.IsBattleTeamSlotUnlocked(5));

                // In turn: a locked slot, a second Li Feng, a leaving id that is not the slot's
                // card, and the card already in slot 1 moved into slot 3; the server's team keeps
                // its three cards.
                Assert.Equal(-1, Change(c, 5, 0, wuTie.CardInstanceId));
                Assert.Equal(-1, Change(c, 3, 0, Free(c, LiFeng).CardInstanceId));
                Assert.Equal(-1, Change(c, 1, wuTie.CardInstanceId, lanXi.CardInstanceId));
                Assert.Equal(-1, Change(c, 3, 0, second.CardInstanceId));
                Assert.Equal(3, c.Server.Account.Team.Count);

                // Replacing takes the leaving card out of the team.
                Assert.Equal(0, Change(c, 1, second.CardInstanceId, lanXi.CardInstanceId));
                Assert.Same(lanXi, c.Pc.GetCardInfoByBattleTeamIndex(1));
                Assert.DoesNotContain(second, c.Pc.battleTeamCardList);
                Assert.Equal(int.MaxValue, second.BattleTeamSlotIndex);

                // The client check finds the copy in slot 4 when slot 3 is empty.
                Assert.Equal(0, Change(c, 4, 0, wuTie.CardInstanceId));
                Assert.Equal(1, c.Pc.CheckBattleTeamCardChange(3, 0, Free(c, WuTie).CardInstanceId));
            }
        }

        [Fact]
        public void TheFormationPanelSwapsCardsAndTheServerKeepsOnlyDistinctCells()
        {
            using (var c = new Client())
            {
                var go = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Assets/ArtistAssets/Prefabs/UI/BattleTeamFormationUI.prefab"));
                var panel = go.GetComponent<BattleTeamFormationUIController>();
                panel.SetFormation(c.Pc.battleTeamCardList, c.Pc.battleTeamGridList, null);
                // Li Feng from (0,0) to the empty (1,1), then Mei Lin at (0,2) onto Zhao Shan at (0,1).
                foreach (BattleTeamFormationCellUIController cell in new[] { panel.Cell00, panel.Cell11, panel.Cell02, panel.Cell01 })
                {
                    // Each pair of clicks picks a cell and then its target.
                    UIEventListener.Get(cell.gameObject).onClick(cell.gameObject);
                }
                Assert.Equal("Mei Lin", panel.Cell01.NameLabel.text);
                Assert.Equal(string.Empty, panel.Cell00.NameLabel.text);

                List<ulong> ids;
                List<uint> slots;
                panel.GetBattleTeamCardIdList(out ids, out slots);
                List<Vector2D> grids = panel.GetBattleGridList();
                // The panel lists one cell per team card, in the order of the ids and slots it
                // returns.
                Assert.Equal(new[] { new Vector2D(1, 1), new Vector2D(0, 2), new Vector2D(0, 1) }, grids);
                // The server refuses two cards on one cell, a list holding (3,0), and lists
                // shorter than the team; the panel's own list is accepted and the client takes it
                // over.
                Assert.Equal(-1, Formation(c, ids, slots, new List<Vector2D> { grids[0], grids[0], grids[2] }));
                Assert.Equal(-1, Formation(c, ids, slots, new List<Vector2D> { grids[0], grids[1], new Vector2D(3, 0) }));
                Assert.Equal(-1, Formation(c, ids.Take(2).ToList(), slots.Take(2).ToList(), grids.Take(2).ToList()));

                Assert.Equal(0, Formation(c, ids, slots, grids));
                Assert.Equal(grids, c.Pc.battleTeamGridList);
                Object.Destroy(go);
            }
        }

        static int AutoEquip(Client c, uint slot)
        {
            return c.Ask<AutoEquipAck>(h => c.Pc.EventOnAutoEquipAck += h, () => c.Pc.OnAutoEquipReq(slot)).Result;
        }

        static int[] Worn(ClientCardInfo card)
        {
            // An empty equipment slot reads as 0, so the array gives equipment ids in slot order.
            return card.equipList.Select(e => e == null ? 0 : e.EquipId).ToArray();
        }

        [Fact]
        public void AutoEquipFillsEmptySlotsWithTheFreeEquipmentOfMostStarsUntilNoneIsLeft()
        {
            using (var c = new Client())
            {
                // The leader starts with only 2001 in its first slot.
                Assert.Equal(new[] { 2001, 0, 0 }, Worn(c.Pc.GetCardInfoByBattleTeamIndex(0)));

                Assert.Equal(0, AutoEquip(c, 0));
                // The 3-star armour before the 2-star vest; the sword stays.
                Assert.Equal(new[] { 2001, 2002, 2003 }, Worn(c.Pc.GetCardInfoByBattleTeamIndex(0)));
                // The second card gets 301 and 302 and its third slot stays empty; the third card
                // then finds nothing free and gets NoneOfFreeEquip with nothing worn.
                Assert.Equal(0, AutoEquip(c, 1));
                Assert.Equal(new[] { 301, 302, 0 }, Worn(c.Pc.GetCardInfoByBattleTeamIndex(1)));

                Assert.Equal(ProjectM.Server.GameServer.NoneOfFreeEquip, AutoEquip(c, 2));
                Assert.Equal(new[] { 0, 0, 0 }, Worn(c.Pc.GetCardInfoByBattleTeamIndex(2)));
            }
        }
    }
}
