// Stands in for the game's server: the player's info and the initial data after login.
using System;
using System.Linq;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class GameServer
    {
        /// <summary>
        /// The player's info, then everything PlayerContext holds, in the order its handlers need:
        /// equipment and kongfu before the cards, the cards before the battle team that names them,
        /// and PlayerInitEndNtf last.
        /// </summary>
        void Handle(Session s, PlayerInfoReq req)
        {
            DateTime now = DateTime.Now;
            Account a = Account;
            a.Recover(now, Config);
            s.Send(new PlayerInfoAck
            {
                ServerCurrentTime = now.Ticks,
                Name = a.Name,
                Level = a.Level,
                Exp = a.Exp,
                Strength = a.Strength,
                Energy = a.Energy,
                GameMoney = a.GameMoney,
                GoldMoney = a.GoldMoney,
                LegacyPoint = a.LegacyPoint,
                VIPLevel = a.VIPLevel,
                StrengthCountdown = Account.Countdown(now, a.StrengthIncTime),
                EnergyCountdown = Account.Countdown(now, a.EnergyIncTime),
                LastUserGuideId = a.UserGuideId,
                ServerDNName = "127.0.0.1:" + Port,
            });
            s.Send(StrengthEnergyNtf(now));
            var currency = new PlayerCurrencyInfoNtf();
            currency.Currency.AddRange(a.Currency.Select(kv => new ProCurrencyInfo { Type = kv.Key, Value = kv.Value }));
            s.Send(currency);
            var items = new ItemUpdateNtf { Type = 1 };
            items.ItemList.AddRange(a.Items.Select(kv => new ProItemInfo { ItemId = kv.Key, ItemNum = (uint)kv.Value }));
            s.Send(items);
            var equips = new EquipListAck();
            equips.Equip.AddRange(a.Equips);
            s.Send(equips);
            var equipFragments = new EquipFragmentListAck();
            equipFragments.Fragment.AddRange(a.EquipFragments.Select(kv => new ProEquipFragmentInfo { EquipId = kv.Key, CollectCount = kv.Value }));
            s.Send(equipFragments);
            var kongfus = new KongfuListAck();
            kongfus.Kongfu.AddRange(a.Kongfus);
            s.Send(kongfus);
            s.Send(KongfuFragmentList());
            var cards = new CardsListAck();
            cards.Cards.AddRange(a.Cards);
            s.Send(cards);
            var cardFragments = new CardFragmentsInfoAck();
            cardFragments.Fragment.AddRange(a.CardFragments.Select(kv => new ProCardFragmentInfo { CardId = kv.Key, CollectCount = kv.Value }));
            s.Send(cardFragments);
            s.Send(BattleTeamInfo());
            a.InstanceDailyReset(now);
            var instances = new InstanceInfoAck();
            instances.Chapters.AddRange(a.Chapters);
            s.Send(instances);
            s.Send(LoginAnnouncements());
            s.Send(OnlineAnnouncement());
            SendMailNotice(s);
            SendDailyInfo(s);
            s.Send(MallInfo());
            s.Send(MesshallInfo(now));
            s.Send(new PlayerInitEndNtf());
        }

        PlayerStrengthEnergyNtf StrengthEnergyNtf(DateTime now)
        {
            Account a = Account;
            return new PlayerStrengthEnergyNtf
            {
                Strength = a.Strength,
                Energy = a.Energy,
                StrengthCountdown = Account.Countdown(now, a.StrengthIncTime),
                EnergyCountdown = Account.Countdown(now, a.EnergyIncTime),
                StrengthSupplementCount = a.StrengthSupplementCount,
                EnergySupplementCount = a.EnergySupplementCount,
            };
        }

        /// <summary>
        /// Every team slot with its card and what it wears; an empty equipment or kongfu slot is
        /// sent as an entry with instance id 0, so the client keeps each slot's position.
        /// </summary>
        CardBattleTeamInfoAck BattleTeamInfo()
        {
            var ack = new CardBattleTeamInfoAck();
            foreach (TeamSlot slot in Account.Team)
            {
                var detail = new ProCardDetailInfo { Card = Account.Cards.First(c => c.InstanceId == slot.CardInstanceId) };
                detail.Equip.AddRange(slot.Equip.Select(id => Account.Equips.FirstOrDefault(e => e.InstanceId == id) ?? new ProEquipInfo()));
                detail.Kongfu.AddRange(slot.Kongfu.Select(id => Account.Kongfus.FirstOrDefault(k => k.InstanceId == id) ?? new ProKongfuInfo()));
                ack.Cards.Add(new ProBattleSlotInfo { Index = slot.Index, Card = detail, Grid = slot.Grid });
            }
            return ack;
        }
    }
}
