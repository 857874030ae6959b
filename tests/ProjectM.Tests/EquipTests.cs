using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Equipment: the game's PlayerContext and client equipment rules against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class EquipTests
    {
        /// <summary>
        /// These are equipment table ids that the seeded account holds. Vest and Dagger are not
        /// worn, Sword is worn by the first team card, and Pendant also has a full set of
        /// fragments.
        /// </summary>
        const int Sword = 2001, Vest = 302, Pendant = 2003, Dagger = 301;

        static ClientEquipInfo Equip(Client c, int equipId)
        {
            // First throws if no piece has that id. If several do, the first in dictionary order
            // is used.
            return c.Pc.clientEquipDict.Values.First(e => e.EquipId == equipId);
        }

        static EquipEnhanceAck Enhance(Client c, ClientEquipInfo equip, bool auto)
        {
            // The enhance event also passes level, hp and attack. The lambda forwards only the
            // ack. Each call adds a new handler without removing old ones, but an old handler only
            // writes to a variable from a call that has already returned.
            return c.Ask<EquipEnhanceAck>(h => c.Pc.EventOnEquipEnhanceAck += (ack, level, hp, attack) => h(ack), () => c.Pc.OnEquipEnhance(equip.InstanceId, auto));
        }

        static EquipReformAck Reform(Client c, ClientEquipInfo equip, int count, bool advance)
        {
            // advance picks the advance reform kind and otherwise the normal kind. count is passed
            // on unchanged.
            return c.Ask<EquipReformAck>(h => c.Pc.EventOnEquipReformAck += h, () => c.Pc.OnEquipReform(equip.InstanceId, advance ? EquipLockType.ELT_Advance : EquipLockType.ELT_Normal, count));
        }

        [Fact]
        public void EnhancingSpendsTheTableCostAndStopsAtTwiceThePlayerLevelAndWhenTheMoneyRunsShort()
        {
            // Player level 2 caps enhancing at level 4. 700 money is enough for levels 0 and 1
            // only.
            using (var c = new Client(a => { a.Level = 2; a.GameMoney = 700; }))
            {
                ClientEquipInfo vest = Equip(c, Vest);
                // The level 0 cost row is indexed by star minus one.
                int cost = c.Server.Config.GetEquipEnhanceCost(0).GameMoney[vest.Star - 1];
                Assert.Equal(cost, vest.GetEnhanceCost());
                Assert.Equal(0, Enhance(c, vest, false).Result);
                Assert.Equal(1u, vest.EnhanceLevel);
                // EnhanceGameMoney adds up the money spent, which selling later refunds.
                Assert.Equal((uint)cost, vest.EnhanceGameMoney);
                Assert.Equal(700 - cost, c.Pc.gameMoney);
                Assert.Equal(700 - cost, c.Server.Account.GameMoney);
                var byStar = c.Pc.clientEquipDict.Values.ToList();
                // EquipSortBySubStar must put higher stars first. The check compares the sorted
                // list's stars with a descending copy of them.
                byStar.Sort(SortComparisons.EquipSortBySubStar);
                Assert.Equal(byStar.Select(x => x.Star).OrderByDescending(x => x), byStar.Select(x => x.Star));
                // Level 0 cost 200; auto enhance pays level 1 (400), then 600 is more than is left.
                Assert.Equal(0, Enhance(c, vest, true).Result);
                // 700 - 200 = 500, then level 1 costs 400, leaving 100.
                Assert.Equal(2u, vest.EnhanceLevel);
                Assert.Equal(100, c.Pc.gameMoney);
                // 2 is the code for too little money. The reason text for it is the string table's
                // NeedMoreGameMoney entry.
                Assert.Equal(2, vest.CheckEnhanceable());
                Assert.NotEmpty(vest.GetReasonFormCheckEnhanceable(2));
                Assert.Equal(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EquipInfoUI_NeedMoreGameMoney").Value, vest.GetReasonFormCheckEnhanceable(2));
                // With 100 left the server refuses with the same code 2, and the level stays 2.
                Assert.Equal(2, Enhance(c, vest, false).Result);
                Assert.Equal(2u, vest.EnhanceLevel);

                // Only the server's account gets money here; the result shows the server allows
                // the next enhances.
                c.Server.Account.GameMoney = 100000;
                Assert.Equal(0, Enhance(c, vest, true).Result);
                // Auto enhance stops at 4, twice the player level of 2, even with money to spare.
                Assert.Equal(4u, vest.EnhanceLevel);
                // At the cap the refusal code is 1.
                Assert.Equal(1, Enhance(c, vest, false).Result);
                Assert.Equal(4u, vest.EnhanceLevel);
            }
        }

        [Fact]
        public void SellingPaysPriceAndEnhanceMoneyAndKeepsWornEquipment()
        {
            using (var c = new Client())
            {
                ClientEquipInfo vest = Equip(c, Vest), dagger = Equip(c, Dagger), sword = Equip(c, Sword);
                Assert.True(sword.IsEquiped());
                Assert.Equal(0, Enhance(c, vest, false).Result);
                int money = c.Pc.gameMoney, price = vest.SellMoney + dagger.SellMoney;
                // The sell price is the table price plus all the money spent on enhancing.
                Assert.Equal(c.Server.Config.GetEquipInfo(Vest).Price + (int)vest.EnhanceGameMoney, vest.SellMoney);

                // The worn sword is in the list, yet the other two still sell. The ack pays only
                // for vest and dagger.
                EquipSellAck ack = c.Ask<EquipSellAck>(h => c.Pc.EventOnEquipSellAck += h,
                    () => c.Pc.OnEquipSell(new System.Collections.Generic.List<ulong> { vest.InstanceId, dagger.InstanceId, sword.InstanceId }));

                Assert.Equal((uint)price, ack.ItemGet.Single(d => d.Type == (int)ItemType.GameMoney).Num);
                Assert.Equal(money + price, c.Pc.gameMoney);
                Assert.False(c.Pc.clientEquipDict.ContainsKey(vest.InstanceId) || c.Pc.clientEquipDict.ContainsKey(dagger.InstanceId));
                // The worn sword is left in place, not sold.
                Assert.True(c.Pc.clientEquipDict.ContainsKey(sword.InstanceId));
            }
        }

        [Fact]
        public void AReformRollIsKeptOnlyWhenSavedAndCostsStonesOrGold()
        {
            // With no gold, the advance reform kind cannot be paid.
            using (var c = new Client(a => a.GoldMoney = 0))
            {
                ServerConfigDataLoader conf = c.Server.Config;
                int stone = conf.Const(ConfigableConstId.EquipReformNeedItemId);
                uint stones = c.Pc.GetItemCountById(stone);
                ClientEquipInfo vest = Equip(c, Vest);

                // The advance kind is refused with 1, and the normal kind then pays in stones.
                Assert.Equal(1, Reform(c, vest, 1, true).Result);
                EquipReformAck ack = Reform(c, vest, 1, false);
                Assert.Equal(0, ack.Result);
                // The normal kind costs NormalEquipReformNeedItemNum of the stone item.
                Assert.Equal(stones - (uint)conf.Const(ConfigableConstId.NormalEquipReformNeedItemNum), c.Pc.GetItemCountById(stone));
                Assert.InRange(ack.ReformProperty.HP, 0, vest.GetMaxPropertiesByIdForReform(PropertiesId.HPAdd));
                Assert.InRange(ack.ReformProperty.Attack, 0, vest.GetMaxPropertiesByIdForReform(PropertiesId.AttackAdd));
                // The normal kind rolls only the properties of its table.
                Assert.Equal(0, ack.ReformProperty.DamageRecvAdd + ack.ReformProperty.DamageAdd);
                // Before saving, the rolled values sit in the ack only; the piece's reform-only
                // properties are still zero.
                Assert.Equal(0, vest.GetPropertiesByIdForOnlyReform(PropertiesId.HPAdd) + vest.GetPropertiesByIdForOnlyReform(PropertiesId.AttackAdd));

                EquipReformSaveResultAck saved = c.Ask<EquipReformSaveResultAck>(h => c.Pc.EventOnEquipReformSaveResultAck += h, () => c.Pc.OnEquipReformSave());
                Assert.Equal(0, saved.Result);
                Assert.Equal(ack.ReformProperty.HP, vest.ReformInfo.HP);
                Assert.Equal(ack.ReformProperty.Attack, vest.ReformInfo.Attack);
                // Saving copies the roll into ReformInfo and counts one reform.
                Assert.Equal(1u, vest.ReformCount);
                // With no roll waiting, a second save is refused with -1.
                Assert.Equal(-1, c.Ask<EquipReformSaveResultAck>(h => c.Pc.EventOnEquipReformSaveResultAck += h, () => c.Pc.OnEquipReformSave()).Result);

                // With the stones removed from the server account, the normal kind is refused with
                // 2.
                c.Server.Account.Items.Remove(stone);
                Assert.Equal(2, Reform(c, vest, 1, false).Result);
            }
        }

        [Fact]
        public void SettingMovesEquipmentToTheCardsSlotOfItsKindAndUnsettingEmptiesIt()
        {
            using (var c = new Client())
            {
                ClientCardInfo first = c.Pc.GetCardInfoByBattleTeamIndex(0), second = c.Pc.GetCardInfoByBattleTeamIndex(1);
                ClientEquipInfo sword = Equip(c, Sword), vest = Equip(c, Vest);
                // Slot 0 of the first team card holds the sword.
                Assert.Same(sword, first.equipList[0]);

                // A vest does not fit slot 0, the sword's kind of slot, so the server refuses with
                // -1.
                Assert.Equal(-1, c.Ask<EquipSetAck>(h => c.Pc.EventOnEquipSetAck += h, () => c.Pc.OnBattleTeamChangeEquip(1, 0, vest.InstanceId)).Result);
                // A piece worn by one card can be set on another card directly. The piece moves
                // and the first card's slot empties.
                Assert.Equal(0, c.Ask<EquipSetAck>(h => c.Pc.EventOnEquipSetAck += h, () => c.Pc.OnBattleTeamChangeEquip(1, 0, sword.InstanceId)).Result);

                // Both cards are read again after the ack before their slots are checked.
                first = c.Pc.GetCardInfoByBattleTeamIndex(0);
                second = c.Pc.GetCardInfoByBattleTeamIndex(1);
                Assert.Null(first.equipList[0]);
                Assert.Same(sword, second.equipList[0]);
                Assert.Same(second, sword.GetOwner());

                Assert.Equal(0, c.Ask<EquipUnSetAck>(h => c.Pc.EventOnEquipUnSetAck += h, () => c.Pc.OnBattleTeamEquipUnSet(1, 0)).Result);
                Assert.Null(second.equipList[0]);
                Assert.False(sword.IsEquiped());
                // The server's team slot is back to 0, which means empty.
                Assert.Equal(0ul, c.Server.Account.Team[1].Equip[0]);
                // Unsetting a slot that is already empty is refused with -1.
                Assert.Equal(-1, c.Ask<EquipUnSetAck>(h => c.Pc.EventOnEquipUnSetAck += h, () => c.Pc.OnBattleTeamEquipUnSet(1, 0)).Result);
            }
        }

        [Fact]
        public void CombiningTakesTheCombineCountOfFragmentsForOnePiece()
        {
            using (var c = new Client())
            {
                int pendants = c.Pc.clientEquipDict.Values.Count(e => e.EquipId == Pendant);
                // Pendant fragments are exactly at CombineCount, and Sword fragments fall short of
                // it.
                Assert.Contains(c.Pc.clientEquipFragmentList, f => f.EquipId == Pendant && f.CurrCount == f.CombineCount);
                Assert.Contains(c.Pc.clientEquipFragmentList, f => f.EquipId == Sword && f.CurrCount < f.CombineCount);

                // Too few fragments means the combine is refused with -1.
                Assert.Equal(-1, c.Ask<EquipFragmentCombineAck>(h => c.Pc.EventOnEquipFragmentCombineAck += h, () => c.Pc.OnEquipFragmentCombine(Sword)).Result);
                Assert.Equal(0, c.Ask<EquipFragmentCombineAck>(h => c.Pc.EventOnEquipFragmentCombineAck += h, () => c.Pc.OnEquipFragmentCombine(Pendant)).Result);

                Assert.Equal(pendants + 1, c.Pc.clientEquipDict.Values.Count(e => e.EquipId == Pendant));
                // Combining uses up every pendant fragment and removes the entry from the list, so
                // a second combine is refused.
                Assert.DoesNotContain(c.Pc.clientEquipFragmentList, f => f.EquipId == Pendant);
                Assert.Equal(-1, c.Ask<EquipFragmentCombineAck>(h => c.Pc.EventOnEquipFragmentCombineAck += h, () => c.Pc.OnEquipFragmentCombine(Pendant)).Result);
            }
        }
    }
}
