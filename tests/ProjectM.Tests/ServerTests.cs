using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Ice.LibClient;
using ProjectM.Server;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Xunit;

namespace ProjectM.Tests
{
    public class ServerTests : IDisposable
    {
        readonly GameServer _server = new GameServer();
        readonly int _port;

        public ServerTests()
        {
            _port = _server.Start(0, 0);
        }

        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// A raw socket speaking the project's framing.
        /// </summary>
        class Connection : IDisposable
        {
            readonly Socket _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) { ReceiveTimeout = 5000 };
            readonly MessageBlock _block = new MessageBlock(ProtoConst.MAX_PACKAGE_LENGTH);

            public Connection(int port)
            {
                _socket.Connect("127.0.0.1", port);
            }

            public void Send(object msg)
            {
                ArraySegment<byte> frame = ProtoHelper.EncodeMessage(msg, ProtoProvider.Instance);
                _socket.Send(frame.Array, frame.Offset, frame.Count, SocketFlags.None);
            }

            public object Receive()
            {
                byte[] buffer = new byte[4096];
                object msg;
                while ((msg = ProtoHelper.DecodeMessage(_block, ProtoProvider.Instance)) == null)
                {
                    _block.Crunch();
                    int len = _socket.Receive(buffer, 0, Math.Min(buffer.Length, _block.Space), SocketFlags.None);
                    Assert.True(len > 0, "the server closed the connection");
                    _block.Write(buffer, len);
                }
                return msg;
            }

            public T Receive<T>()
            {
                return Assert.IsType<T>(Receive());
            }

            public void Dispose()
            {
                _socket.Close();
            }
        }

        static string Login(Connection c)
        {
            c.Send(new LoginByAuthTokenReq { AuthToken = "1|tester|tester|pw|Self|0|0", ClientVersion = "1.0", DeviceId = "test" });
            var ack = c.Receive<LoginByAuthTokenAck>();
            Assert.Equal(0, ack.Result);
            Assert.False(string.IsNullOrEmpty(ack.SessionToken));
            return ack.SessionToken;
        }

        [Fact]
        public void PlayerInfoAfterLoginSendsTheInitialDataUpToPlayerInitEnd()
        {
            using (var c = new Connection(_port))
            {
                Login(c);
                var md5 = c.Receive<ConfigDataMD5Ntf>();
                Assert.Contains("ConfCardInfo.json", md5.FileList);
                Assert.Equal(md5.FileList.Count, md5.MD5List.Count);

                c.Send(new PlayerInfoReq());
                var received = new List<object>();
                while (!(received.Count > 0 && received[received.Count - 1] is PlayerInitEndNtf))
                {
                    received.Add(c.Receive());
                }
                Func<Type, int> at = t => received.FindIndex(m => m.GetType() == t);

                var info = Assert.IsType<PlayerInfoAck>(received[0]);
                Assert.Equal(0, info.Result);
                Assert.Equal(_server.Account.Name, info.Name);
                Assert.Equal(_server.Account.Level, info.Level);
                Assert.Equal(_server.Account.GameMoney, info.GameMoney);

                var items = (ItemUpdateNtf)received[at(typeof(ItemUpdateNtf))];
                Assert.Equal(1, items.Type);
                Assert.NotEmpty(items.ItemList);
                Assert.All(items.ItemList, i => Assert.NotNull(_server.Config.GetItemInfo(i.ItemId)));

                // The battle team names cards, equipment and kongfu that the client must already hold.
                int team = at(typeof(CardBattleTeamInfoAck));
                Assert.True(at(typeof(CardsListAck)) >= 0 && at(typeof(CardsListAck)) < team);
                Assert.True(at(typeof(EquipListAck)) >= 0 && at(typeof(EquipListAck)) < team);
                Assert.True(at(typeof(KongfuListAck)) >= 0 && at(typeof(KongfuListAck)) < team);
                Assert.True(at(typeof(InstanceInfoAck)) > 0);
                var cards = (CardsListAck)received[at(typeof(CardsListAck))];
                var equips = (EquipListAck)received[at(typeof(EquipListAck))];
                var kongfus = (KongfuListAck)received[at(typeof(KongfuListAck))];
                Assert.NotEmpty(cards.Cards);
                Assert.All(cards.Cards, card => Assert.NotNull(_server.Config.GetCardInfo(card.CardId)));
                var slots = ((CardBattleTeamInfoAck)received[team]).Cards;
                Assert.NotEmpty(slots);
                foreach (ProBattleSlotInfo slot in slots)
                {
                    Assert.Contains(cards.Cards, card => card.InstanceId == slot.Card.Card.InstanceId);
                    Assert.Equal(ConstDefine.CardEquipMax, slot.Card.Equip.Count);
                    Assert.Equal(ConstDefine.CardKongfuMax, slot.Card.Kongfu.Count);
                    Assert.All(slot.Card.Equip, e => Assert.True(e.InstanceId == 0 || equips.Equip.Exists(x => x.InstanceId == e.InstanceId)));
                    Assert.All(slot.Card.Kongfu, k => Assert.True(k.InstanceId == 0 || kongfus.Kongfu.Exists(x => x.InstanceId == k.InstanceId)));
                }
            }
        }

        [Fact]
        public void LoginRefusesAnEmptyAuthTokenAndAWrongSessionToken()
        {
            string token;
            using (var c = new Connection(_port))
            {
                token = Login(c);
            }
            using (var c = new Connection(_port))
            {
                c.Send(new LoginByAuthTokenReq { AuthToken = "", ClientVersion = "1.0" });
                Assert.NotEqual(0, c.Receive<LoginByAuthTokenAck>().Result);
                c.Send(new LoginBySessionTokenReq { SessionToken = token + "x", ClientVersion = "1.0" });
                Assert.NotEqual(0, c.Receive<LoginBySessionTokenAck>().Result);
                // Not signed in: the player info request gets no answer, so the next message is the ack below.
                c.Send(new PlayerInfoReq());
                c.Send(new LoginBySessionTokenReq { SessionToken = token, ClientVersion = "1.0" });
                Assert.Equal(0, c.Receive<LoginBySessionTokenAck>().Result);
            }
        }
    }
}
