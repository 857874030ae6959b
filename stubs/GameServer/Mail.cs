// Stands in for the game's server: the mail box (brief list, detail, attachments, new-mail notice),
// and the granting of drops that rewards share.
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    /// <summary>
    /// A mail of the account. Attachments stay listed once taken; Taken marks them.
    /// </summary>
    public class Mail
    {
        public ulong InstanceId;
        public int ConfigId;
        public string Title;
        public string Content;
        public DateTime SendTime;
        public bool IsRead;
        public bool Taken;
        public int GotoFunction;
        public readonly List<ProDropItemInfo> Attachment = new List<ProDropItemInfo>();
    }

    public partial class Account
    {
        public readonly List<Mail> Mails = new List<Mail>();

        /// <summary>
        /// One mail per ConfMailInfo row, a day apart, the newest first; a Reward or Operating mail
        /// carries money, diamonds and two of the first item, an ActiveTips mail leads to the gacha (3).
        /// </summary>
        public void SeedMails(ServerConfigDataLoader conf, DateTime now)
        {
            foreach (ConfMailInfo row in conf.All<ConfMailInfo>())
            {
                var m = new Mail { InstanceId = NewInstanceId(), ConfigId = row.ID, Title = row.Title, Content = row.Content, SendTime = now.AddDays(-Mails.Count) };
                if (row.Type == MailType.ActiveTips)
                    m.GotoFunction = 3;
                if (row.Type == MailType.Reward || row.Type == MailType.Operating)
                {
                    m.Attachment.Add(new ProDropItemInfo { Type = (int)ItemType.GameMoney, Num = 1000 });
                    m.Attachment.Add(new ProDropItemInfo { Type = (int)ItemType.GoldMoney, Num = 20 });
                    ConfItem item = conf.All<ConfItem>().FirstOrDefault();
                    if (item != null)
                        m.Attachment.Add(new ProDropItemInfo { Type = (int)ItemType.Item, Id = item.ID, Num = 2 });
                }
                Mails.Add(m);
            }
        }
    }

    public partial class GameServer
    {
        /// <summary>
        /// Result of a refused mail or reward request.
        /// </summary>
        public const int RewardRefused = 1;

        /// <summary>
        /// Sent with the initial data: the new-mail notice while a mail is unread.
        /// </summary>
        void SendMailNotice(Session s)
        {
            if (Account.Mails.Any(m => !m.IsRead))
                s.Send(new NewMailReceiveNtf());
        }

        void Handle(Session s, MailBriefListReq req)
        {
            var ack = new MailBriefListAck();
            ack.MailList.AddRange(Account.Mails.Select(m => new ProMailBriefInfo
            {
                InstanceId = m.InstanceId, ConfigId = m.ConfigId, Title = m.Title, SendTime = m.SendTime.Ticks, IsRead = m.IsRead, IsAttach = m.Attachment.Count > 0 && !m.Taken,
            }));
            s.Send(ack);
        }

        /// <summary>
        /// Reading marks a mail without attachments to take as read; one that deletes after reading is then gone.
        /// </summary>
        void Handle(Session s, MailDetailInfoReq req)
        {
            Mail m = Account.Mails.FirstOrDefault(x => x.InstanceId == req.InstanceId);
            if (m == null)
            {
                s.Send(new MailDetailInfoAck { Result = RewardRefused });
                return;
            }
            if (m.Attachment.Count == 0 || m.Taken)
            {
                m.IsRead = true;
                ConfMailInfo conf = Config.GetMailInfo(m.ConfigId);
                if (conf != null && conf.DeleteAfterRead)
                    Account.Mails.Remove(m);
            }
            var info = new ProMailDetailInfo { InstanceId = m.InstanceId, ConfigId = m.ConfigId, Title = m.Title, Content = m.Content, GotoFunction = m.GotoFunction, IsRead = m.IsRead };
            info.Attachment.AddRange(m.Attachment);
            s.Send(new MailDetailInfoAck { Result = 0, MailInfo = info });
        }

        /// <summary>
        /// Gives the attachments once and marks the mail read; a mail without them, or taken before, is refused.
        /// </summary>
        void Handle(Session s, MailAttachmentReq req)
        {
            Mail m = Account.Mails.FirstOrDefault(x => x.InstanceId == req.InstanceId);
            if (m == null || m.Attachment.Count == 0 || m.Taken)
            {
                s.Send(new MailAttachmentAck { Result = RewardRefused });
                return;
            }
            m.Taken = m.IsRead = true;
            GiveDrops(s, m.Attachment);
            var ack = new MailAttachmentAck { Result = 0 };
            ack.Attachment.AddRange(m.Attachment);
            s.Send(ack);
        }

        /// <summary>
        /// Adds the drops to the account and tells the client what changed, as its notices carry it.
        /// </summary>
        public void GiveDrops(Session s, IEnumerable<ProDropItemInfo> drops)
        {
            Account a = Account;
            bool money = false;
            foreach (ProDropItemInfo d in drops)
            {
                int n = (int)d.Num;
                switch ((ItemType)d.Type)
                {
                    case ItemType.GameMoney: a.GameMoney += n; money = true; break;
                    case ItemType.GoldMoney: a.GoldMoney += n; money = true; break;
                    case ItemType.LegacyPoint:
                        a.LegacyPoint += n;
                        s.Send(new PlayerLegacyPointNtf { LegacyPoint = a.LegacyPoint });
                        break;
                    case ItemType.CardSoul:
                    case ItemType.ArenaCredit:
                        int kind = (int)((ItemType)d.Type == ItemType.CardSoul ? CurrencyType.CardSoul : CurrencyType.ArenaCredit), value;
                        a.Currency.TryGetValue(kind, out value);
                        a.Currency[kind] = value + n;
                        var currency = new PlayerCurrencyInfoNtf();
                        currency.Currency.Add(new ProCurrencyInfo { Type = kind, Value = value + n });
                        s.Send(currency);
                        break;
                    case ItemType.Item:
                        a.Items[d.Id] = Held(d.Id) + n;
                        var items = new ItemUpdateNtf { Type = 3 };
                        items.ItemList.Add(new ProItemInfo { ItemId = d.Id, ItemNum = d.Num });
                        s.Send(items);
                        break;
                    case ItemType.Card:
                        var cards = new CardGetNtf();
                        for (int i = 0; i < n; i++)
                            cards.Cards.Add(new ProCardInfo { InstanceId = a.NewInstanceId(), CardId = d.Id, Level = 1 });
                        a.Cards.AddRange(cards.Cards);
                        s.Send(cards);
                        break;
                    case ItemType.CardFragment:
                        uint cf;
                        a.CardFragments.TryGetValue(d.Id, out cf);
                        a.CardFragments[d.Id] = cf + d.Num;
                        s.Send(new CardFragmentUpdateNtf { Fragment = new ProCardFragmentInfo { CardId = d.Id, CollectCount = cf + d.Num } });
                        break;
                    case ItemType.Equip:
                        var equips = new EquipGetNtf();
                        for (int i = 0; i < n; i++)
                            equips.Equips.Add(new ProEquipInfo { InstanceId = a.NewInstanceId(), EquipId = d.Id, ReformInfo = new ProEquipReformPropertyInfo() });
                        a.Equips.AddRange(equips.Equips);
                        s.Send(equips);
                        break;
                    case ItemType.EquipFragment:
                        uint ef;
                        a.EquipFragments.TryGetValue(d.Id, out ef);
                        a.EquipFragments[d.Id] = ef + d.Num;
                        s.Send(new EquipFragmentUpdateNtf { Fragment = new ProEquipFragmentInfo { EquipId = d.Id, CollectCount = ef + d.Num } });
                        break;
                    case ItemType.Kongfu:
                        var kongfus = new KongfuGetNtf();
                        for (int i = 0; i < n; i++)
                            kongfus.Kongfus.Add(new ProKongfuInfo { InstanceId = a.NewInstanceId(), KongfuId = d.Id, EnhanceLevel = 1 });
                        a.Kongfus.AddRange(kongfus.Kongfus);
                        s.Send(kongfus);
                        break;
                    default:
                        Log("drop type " + (ItemType)d.Type + " not kept by the account, skipped");
                        break;
                }
            }
            if (money)
                s.Send(a.MoneyNtf());
        }
    }
}
