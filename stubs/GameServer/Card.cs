// Stands in for the game's server: the player's cards: sell, lock, enhance, evolution, over-fly and
// fragment combine.
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class GameServer
    {
        /// <summary>
        /// The result of a refused enhance, evolution or over-fly.
        /// </summary>
        public const int CardRefused = -1;

        ProCardInfo FindCard(ulong instanceId)
        {
            return Account.Cards.FirstOrDefault(c => c.InstanceId == instanceId);
        }

        bool InTeam(ProCardInfo card)
        {
            return Account.Team.Any(t => t.CardInstanceId == card.InstanceId);
        }

        /// <summary>
        /// Sells the cards for their ConfCardInfo.SellGameMoney plus the ConfCardSellBasicInfo money of
        /// their star. The ack has no result, so a refused sale (an id that does not name a different
        /// card of at most CardSellStarMax stars, unlocked and out of the battle team) sells nothing
        /// and tells the client its data is out of step.
        /// </summary>
        void Handle(Session s, CardSellReq req)
        {
            List<ProCardInfo> cards = req.CardInstanceId.Distinct().Select(FindCard).ToList();
            if (cards.Count == 0 || cards.Count != req.CardInstanceId.Count
                || cards.Any(c => c == null || c.IsLock || InTeam(c) || Config.GetCardInfo(c.CardId).Star > ConstDefine.CardSellStarMax))
            {
                s.Send(new ServerDataInconsistentNtf());
                return;
            }
            var ack = new CardSellAck();
            var removed = new CardRemoveNtf();
            foreach (ProCardInfo c in cards)
            {
                ConfCardInfo conf = Config.GetCardInfo(c.CardId);
                AddDrop(ack.ItemGet, ItemType.GameMoney, 0, (uint)(conf.SellGameMoney + Config.GetCardSellBasicInfo(conf.Star).BasicGameMoney));
                Account.Cards.Remove(c);
                removed.CardInstanceId.Add(c.InstanceId);
            }
            s.Send(removed);
            GiveDrops(s, ack.ItemGet);
            s.Send(ack);
        }

        /// <summary>
        /// Sets the lock and answers the card's state (unlocked for an unknown card).
        /// </summary>
        void Handle(Session s, CardSetLockReq req)
        {
            ProCardInfo c = FindCard(req.InstanceId);
            if (c != null)
            {
                c.IsLock = req.IsLock;
            }
            s.Send(new CardSetLockAck { InstanceId = req.InstanceId, IsLock = c != null && c.IsLock });
        }

        /// <summary>
        /// Raises the card one level (while IsContinuous, as many as it can), each paying in legacy
        /// points what its ConfCardLevelInfo Exp still lacks over the card's exp. The card stays below
        /// the player's level and within the level table; refused when not even one level is possible.
        /// </summary>
        void Handle(Session s, CardEnhanceReq req)
        {
            Account a = Account;
            ProCardInfo c = FindCard(req.CardInstanceId);
            int levels = 0;
            ConfCardLevelInfo row;
            while (c != null && (levels == 0 || req.IsContinuous) && c.Level < a.Level && Config.GetCardLevelInfo(c.Level + 1) != null
                && (row = Config.GetCardLevelInfo(c.Level)) != null && a.LegacyPoint >= row.Exp - c.Exp)
            {
                a.LegacyPoint -= row.Exp - c.Exp;
                c.Level++;
                c.Exp = 0;
                levels++;
            }
            if (levels == 0)
            {
                s.Send(new CardEnhanceAck { Result = CardRefused, CardInstanceId = req.CardInstanceId });
                return;
            }
            s.Send(new CardEnhanceAck { Result = 0, CardInstanceId = c.InstanceId, Level = c.Level, Exp = c.Exp, LegacyPoint = a.LegacyPoint });
        }

        /// <summary>
        /// The next evolution step: the card needs the ConfCardEvolutionLevelInfo level and over-fly
        /// level of its current evolution and pays the step's cost.
        /// </summary>
        void Handle(Session s, CardEvolutionReq req)
        {
            ProCardInfo c = FindCard(req.CardInstanceId);
            ConfCardEvolutionLevelInfo need = c == null ? null : Config.GetCardEvolutionLevelInfo(c.EvolutionLevel);
            ConfCardEvolutionCost cost = c == null ? null : StepCost(Config.GetCardInfo(c.CardId).EvolutionTemplateId, c.EvolutionLevel);
            if (cost == null || (need != null && (c.Level < need.NeedCardLevel || c.OverFlyLevel < need.NeedCardFlyLevel)) || !PayCardCost(s, c, cost))
            {
                s.Send(new CardEvolutionAck { Result = CardRefused, CardInstanceId = req.CardInstanceId });
                return;
            }
            c.EvolutionLevel++;
            s.Send(new CardEvolutionAck { Result = 0, CardInstanceId = c.InstanceId, EvolutionLevel = c.EvolutionLevel });
        }

        /// <summary>
        /// The next over-fly step, once the player has the CardOverFly function's level: pays the
        /// step's cost from the card's over-fly template.
        /// </summary>
        void Handle(Session s, CardOverFlyReq req)
        {
            ProCardInfo c = FindCard(req.CardInstanceId);
            ConfMainSceneUIFunctionLevelRequirement open = Config.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.CardOverFly);
            ConfCardEvolutionCost cost = c == null ? null : StepCost(Config.GetCardInfo(c.CardId).OverFlyTemplateId, c.OverFlyLevel);
            if (cost == null || (open != null && Account.Level < open.NeedLevel) || !PayCardCost(s, c, cost))
            {
                s.Send(new CardOverFlyAck { Result = CardRefused, CardInstanceId = req.CardInstanceId });
                return;
            }
            c.OverFlyLevel++;
            s.Send(new CardOverFlyAck { Result = 0, CardInstanceId = c.InstanceId, OverFlyLevel = c.OverFlyLevel });
        }

        /// <summary>
        /// FragmentCount fragments make one new card. The ack has no result, so too few fragments
        /// tell the client its data is out of step.
        /// </summary>
        void Handle(Session s, CardFragmentCombineReq req)
        {
            ConfCardInfo conf = Config.GetCardInfo(req.FragmentCardId);
            uint have;
            Account.CardFragments.TryGetValue(req.FragmentCardId, out have);
            if (conf == null || conf.FragmentCount <= 0 || have < conf.FragmentCount)
            {
                s.Send(new ServerDataInconsistentNtf());
                return;
            }
            have -= (uint)conf.FragmentCount;
            if (have == 0) Account.CardFragments.Remove(conf.CardId); else Account.CardFragments[conf.CardId] = have;
            s.Send(new CardFragmentUpdateNtf { Fragment = new ProCardFragmentInfo { CardId = conf.CardId, CollectCount = have } });
            GiveDrops(s, new[] { new ProDropItemInfo { Type = (int)ItemType.Card, Id = conf.CardId, Num = 1 } });
            s.Send(new CardFragmentCombineAck());
        }

        /// <summary>
        /// The cost of the step after <paramref name="done"/> steps of an evolution template; null past the last.
        /// </summary>
        ConfCardEvolutionCost StepCost(int templateId, int done)
        {
            ConfCardEvolutionTemplate template = Config.GetCardEvoutionTemplate(templateId);
            return template != null && done < template.EvolutionCostIdList.Count ? Config.GetCardEvolutionCost(template.EvolutionCostIdList[done]) : null;
        }

        /// <summary>
        /// Pays an evolution or over-fly cost: game money, items, the listed cards and copies of the
        /// card itself, taking only copies the client counts as free (not this card, not in the team,
        /// unlocked, never evolved or over-flown). False, and nothing paid, when anything is short.
        /// </summary>
        bool PayCardCost(Session s, ProCardInfo card, ConfCardEvolutionCost cost)
        {
            Account a = Account;
            var need = cost.CardList.Select(x => new KeyValuePair<int, uint>(x.CardId, x.Num)).ToList();
            need.Add(new KeyValuePair<int, uint>(card.CardId, cost.SelfCardNum));
            var used = new List<ProCardInfo>();
            foreach (var n in need)
            {
                List<ProCardInfo> free = a.Cards.Where(c => c.CardId == n.Key && c != card && !used.Contains(c) && !c.IsLock && !InTeam(c)
                    && c.EvolutionLevel == 0 && c.OverFlyLevel == 0).Take((int)n.Value).ToList();
                if (free.Count < n.Value)
                {
                    return false;
                }
                used.AddRange(free);
            }
            var items = cost.ItemList.GroupBy(i => i.ItemId).Select(g => new ProItemInfo { ItemId = g.Key, ItemNum = (uint)g.Sum(i => i.Num) }).ToList();
            if (a.GameMoney < cost.GameMoney || items.Any(i => Held(i.ItemId) < i.ItemNum))
            {
                return false;
            }
            a.GameMoney -= cost.GameMoney;
            s.Send(a.MoneyNtf());
            foreach (ProItemInfo i in items)
            {
                TakeItem(s, i.ItemId, (int)i.ItemNum);
            }
            if (used.Count > 0)
            {
                var removed = new CardRemoveNtf();
                foreach (ProCardInfo c in used)
                {
                    a.Cards.Remove(c);
                    removed.CardInstanceId.Add(c.InstanceId);
                }
                s.Send(removed);
            }
            return true;
        }
    }
}
