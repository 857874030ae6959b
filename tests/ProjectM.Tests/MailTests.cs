/*
 * Exercises the mail flow of the game's PlayerContext against the mail box of a GameServer that
 * GameSession (aliased Client) starts and signs in to. The helpers wrap each request in Ask, which
 * subscribes a handler to the matching ack event, sends the request and returns what the handler
 * received. The tests then compare the client's MailBriefInfoDic and ack contents with the
 * server's Account.Mails, whose Mail objects show the server-side flags directly. MailOf picks
 * mails by the type their config row gives, so the config must hold at least one mail of each type
 * used.
 */
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Mail: the game's PlayerContext against the server stand-in's mail box.
    /// </summary>
    [Collection("Engine")]
    public class MailTests
    {
        static void List(Client c)
        {
            // The brief list ack carries no value, so the handler passes the Client itself as the
            // result; the caller reads MailBriefInfoDic instead of the return.
            c.Ask<object>(h => c.Pc.EventOnMailBriefInfoAck += () => h(c), () => c.Pc.OnMailBriefListReq());
        }

        static MailDetailInfoAck Read(Client c, ulong id)
        {
            return c.Ask<MailDetailInfoAck>(h => c.Pc.EventOnMailDetailInfoAck += h, () => c.Pc.OnMailDetailInfoReq(id));
        }

        static MailAttachmentAck Take(Client c, ulong id)
        {
            return c.Ask<MailAttachmentAck>(h => c.Pc.EventOnMailAttachmentAck += h, () => c.Pc.OnMailAttachmentReq(id));
        }

        static Mail MailOf(Client c, MailType type)
        {
            // First throws if no mail on the server has a config row of the requested type.
            return c.Server.Account.Mails.First(m => c.Server.Config.GetMailInfo(m.ConfigId).Type == type);
        }

        [Fact]
        public void AnAttachmentIsTakenOnceAndMarksTheMailRead()
        {
            using (var c = new Client())
            {
                Assert.True(c.Pc.HasNewTag_Mail());
                List(c);
                // The listed count must equal the number of ConfMailInfo rows, and exactly two
                // listed mails carry attachments.
                Assert.Equal(c.Server.Config.All<ConfMailInfo>().Count, c.Pc.MailBriefInfoDic.Count);
                Assert.Equal(2, c.Pc.MailBriefInfoDic.Values.Count(m => m.IsAttach));
                Mail reward = MailOf(c, MailType.Reward);
                Assert.True(c.Pc.MailBriefInfoDic[reward.InstanceId].IsAttach);
                MailDetailInfoAck detail = Read(c, reward.InstanceId);
                // The first read of a mail with attachments still reports it unread; only taking
                // the attachments marks it read.
                Assert.False(detail.MailInfo.IsRead);
                Assert.Equal(3, detail.MailInfo.Attachment.Count);
                // Balances are taken first so the take can be checked: the three attachments must
                // add 1000 game money, 20 gold and two of the first ConfItem.
                int money = c.Pc.gameMoney, gold = c.Pc.goldMoney;
                int item = c.Server.Config.All<ConfItem>()[0].ID;
                uint items = c.Pc.GetItemCountById(item);

                MailAttachmentAck ack = Take(c, reward.InstanceId);

                Assert.Equal(0, ack.Result);
                Assert.Equal(money + 1000, c.Pc.gameMoney);
                Assert.Equal(gold + 20, c.Pc.goldMoney);
                Assert.Equal(items + 2, c.Pc.GetItemCountById(item));
                // reward is the server's own Mail object, so these flags show the server side
                // changed.
                Assert.True(reward.IsRead && reward.Taken);
                // A second take fails with a non-zero result and pays nothing again.
                Assert.NotEqual(0, Take(c, reward.InstanceId).Result);
                Assert.Equal(money + 1000, c.Pc.gameMoney);
                Assert.True(Read(c, reward.InstanceId).MailInfo.IsRead);
            }
        }

        [Fact]
        public void ReadingMarksAMailWithoutAttachmentsAndDeletesOneThatSaysSo()
        {
            using (var c = new Client())
            {
                Mail notice = MailOf(c, MailType.SystemNotice), tips = MailOf(c, MailType.ActiveTips), reward = MailOf(c, MailType.Reward);
                // The notice has no attachment, so taking fails; reading it marks it read but
                // keeps it in the box.
                Assert.NotEqual(0, Take(c, notice.InstanceId).Result);
                Assert.True(Read(c, notice.InstanceId).MailInfo.IsRead);
                Assert.Contains(notice, c.Server.Account.Mails);
                // Reading the ActiveTips mail returns its GotoFunction of 3 and removes it from
                // the server, so a second read fails and the next list no longer shows it.
                Assert.Equal(3, Read(c, tips.InstanceId).MailInfo.GotoFunction);
                Assert.DoesNotContain(tips, c.Server.Account.Mails);
                Assert.NotEqual(0, Read(c, tips.InstanceId).Result);
                Assert.False(Read(c, reward.InstanceId).MailInfo.IsRead);
                // A fresh list is fetched so the client's dictionary reflects the reads above.
                List(c);
                Assert.True(c.Pc.MailBriefInfoDic[notice.InstanceId].IsRead);
                Assert.False(c.Pc.MailBriefInfoDic.ContainsKey(tips.InstanceId));
            }
        }

        [Fact]
        public void TheNewMailNoticeComesOnlyWhileAMailIsUnread()
        {
            // The setup delegate marks every seeded mail read before sign-in, so the new-mail tag
            // must be off.
            using (var c = new Client(a => a.Mails.ForEach(m => m.IsRead = true)))
            {
                Assert.False(c.Pc.HasNewTag_Mail());
            }
        }
    }
}
