// Stands in for the game's server: decomposing cards (sacrifice), equipment and kongfu, and card reborn.
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// Adds a spare copy of each card held, for decompose and reborn; the first spare has
        /// evolved once, at level 5 as that evolution needs.
        /// </summary>
        public void SeedSpareCards()
        {
            int n = Cards.Count;
            for (int i = 0; i < n; i++)
            {
                Cards.Add(new ProCardInfo { InstanceId = NewInstanceId(), CardId = Cards[i].CardId, Level = i == 0 ? 5 : 1, EvolutionLevel = i == 0 ? 1 : 0 });
            }
        }
    }

    public partial class GameServer
    {
        /// <summary>
        /// The result of a refused decompose or reborn.
        /// </summary>
        public const int DecomposeRefused = -1;

        /// <summary>
        /// Card soul that a decomposed card, equipment or kongfu gives for each star above two.
        /// </summary>
        public const int DecomposeSoulPerStar = 10;

        /// <summary>
        /// Decomposes the cards: each gives card soul by its star and what its evolution and over-fly
        /// steps cost. Refused unless every id names a different card of at least CardSacrificeStarMin
        /// stars that is neither locked nor in the battle team.
        /// </summary>
        void Handle(Session s, CardSacrificeReq req)
        {
            Account a = Account;
            List<ProCardInfo> cards = req.CardInstanceId.Distinct().Select(id => a.Cards.FirstOrDefault(c => c.InstanceId == id)).ToList();
            if (cards.Count == 0 || cards.Count != req.CardInstanceId.Count || cards.Any(c => c == null || c.IsLock
                || a.Team.Any(t => t.CardInstanceId == c.InstanceId) || Config.GetCardInfo(c.CardId).Star < ConstDefine.CardSacrificeStarMin))
            {
                s.Send(new CardSacrificeAck { Result = DecomposeRefused });
                return;
            }
            var drops = new List<ProDropItemInfo>();
            var removed = new CardRemoveNtf();
            foreach (ProCardInfo c in cards)
            {
                AddDrop(drops, ItemType.CardSoul, 0, (uint)(DecomposeSoulPerStar * (Config.GetCardInfo(c.CardId).Star - 2)));
                AddCardRefund(c, drops);
                a.Cards.Remove(c);
                removed.CardInstanceId.Add(c.InstanceId);
            }
            s.Send(removed);
            GiveDrops(s, drops);
            var ack = new CardSacrificeAck { Result = 0 };
            ack.ItemGet.AddRange(drops);
            s.Send(ack);
        }

        /// <summary>
        /// Puts the card back to level 1 without evolution or over-fly and gives back what those steps
        /// cost. Refused unless the card has at least CardRebornStarMin stars, a step to undo, no lock
        /// and no place in the battle team.
        /// </summary>
        void Handle(Session s, CardRebornReq req)
        {
            Account a = Account;
            ProCardInfo c = a.Cards.FirstOrDefault(x => x.InstanceId == req.CardInstanceId);
            if (c == null || c.IsLock || a.Team.Any(t => t.CardInstanceId == c.InstanceId)
                || Config.GetCardInfo(c.CardId).Star < ConstDefine.CardRebornStarMin || (c.EvolutionLevel < 1 && c.OverFlyLevel < 1))
            {
                s.Send(new CardRebornAck { Result = DecomposeRefused });
                return;
            }
            var drops = new List<ProDropItemInfo>();
            AddCardRefund(c, drops);
            c.Level = 1;
            c.Exp = c.EvolutionLevel = c.OverFlyLevel = 0;
            GiveDrops(s, drops);
            var ack = new CardRebornAck { Result = 0, CardInstanceId = c.InstanceId, Level = c.Level, Exp = c.Exp, EvolutionLevel = 0, OverFlyLevel = 0 };
            ack.ItemGet.AddRange(drops);
            s.Send(ack);
        }

        /// <summary>
        /// Decomposes the equipment: each gives card soul by its star and the game money spent on
        /// enhancing it. Refused unless every id names different equipment of at least
        /// EquipDecomposeStarMin stars that no card wears.
        /// </summary>
        void Handle(Session s, EquipDecomposeReq req)
        {
            Account a = Account;
            List<ProEquipInfo> equips = req.EquipInsIdList.Distinct().Select(id => a.Equips.FirstOrDefault(e => e.InstanceId == id)).ToList();
            if (equips.Count == 0 || equips.Count != req.EquipInsIdList.Count || equips.Any(e => e == null
                || a.Team.Any(t => t.Equip.Contains(e.InstanceId)) || Config.GetEquipInfo(e.EquipId).Star < ConstDefine.EquipDecomposeStarMin))
            {
                s.Send(new EquipDecomposeAck { Result = DecomposeRefused });
                return;
            }
            var drops = new List<ProDropItemInfo>();
            var removed = new EquipRemoveNtf();
            foreach (ProEquipInfo e in equips)
            {
                AddDrop(drops, ItemType.CardSoul, 0, (uint)(DecomposeSoulPerStar * (Config.GetEquipInfo(e.EquipId).Star - 2)));
                if (e.EnhanceGameMoney > 0)
                {
                    AddDrop(drops, ItemType.GameMoney, 0, e.EnhanceGameMoney);
                }
                a.Equips.Remove(e);
                removed.EquipInstanceId.Add(e.InstanceId);
            }
            s.Send(removed);
            GiveDrops(s, drops);
            var ack = new EquipDecomposeAck { Result = 0 };
            ack.ItemGet.AddRange(drops);
            s.Send(ack);
        }

        /// <summary>
        /// Decomposes the kongfu: each gives card soul by its star. Refused unless every id names a
        /// different kongfu of at least KongfuDecomposeStarMin stars that no card wears.
        /// </summary>
        void Handle(Session s, KongfuDecomposeReq req)
        {
            Account a = Account;
            List<ProKongfuInfo> kongfus = req.KongfuInsIdList.Distinct().Select(id => a.Kongfus.FirstOrDefault(k => k.InstanceId == id)).ToList();
            if (kongfus.Count == 0 || kongfus.Count != req.KongfuInsIdList.Count || kongfus.Any(k => k == null
                || a.Team.Any(t => t.Kongfu.Contains(k.InstanceId)) || Config.GetKongfuInfo(k.KongfuId).Star < ConstDefine.KongfuDecomposeStarMin))
            {
                s.Send(new KongfuDecomposeAck { Result = DecomposeRefused });
                return;
            }
            var drops = new List<ProDropItemInfo>();
            var removed = new KongfuRemoveNtf();
            foreach (ProKongfuInfo k in kongfus)
            {
                AddDrop(drops, ItemType.CardSoul, 0, (uint)(DecomposeSoulPerStar * (Config.GetKongfuInfo(k.KongfuId).Star - 2)));
                a.Kongfus.Remove(k);
                removed.KongfuInstanceId.Add(k.InstanceId);
            }
            s.Send(removed);
            GiveDrops(s, drops);
            var ack = new KongfuDecomposeAck { Result = 0 };
            ack.ItemGet.AddRange(drops);
            s.Send(ack);
        }

        /// <summary>
        /// Adds what the card's evolution and over-fly steps so far cost (ConfCardEvolutionCost of its
        /// templates): game money, items, cards and copies of itself.
        /// </summary>
        void AddCardRefund(ProCardInfo card, List<ProDropItemInfo> drops)
        {
            ConfCardInfo conf = Config.GetCardInfo(card.CardId);
            var steps = new[] { new { Template = conf.EvolutionTemplateId, Done = card.EvolutionLevel }, new { Template = conf.OverFlyTemplateId, Done = card.OverFlyLevel } };
            foreach (var step in steps)
            {
                ConfCardEvolutionTemplate template = Config.GetCardEvoutionTemplate(step.Template);
                for (int i = 0; template != null && i < step.Done && i < template.EvolutionCostIdList.Count; i++)
                {
                    ConfCardEvolutionCost cost = Config.GetCardEvolutionCost(template.EvolutionCostIdList[i]);
                    if (cost == null)
                    {
                        continue;
                    }
                    if (cost.GameMoney > 0) AddDrop(drops, ItemType.GameMoney, 0, (uint)cost.GameMoney);
                    if (cost.SelfCardNum > 0) AddDrop(drops, ItemType.Card, card.CardId, cost.SelfCardNum);
                    foreach (CardEvolutionCostItem item in cost.ItemList) AddDrop(drops, ItemType.Item, item.ItemId, item.Num);
                    foreach (CardEvolutionCostCard c in cost.CardList) AddDrop(drops, ItemType.Card, c.CardId, c.Num);
                }
            }
        }
    }
}
