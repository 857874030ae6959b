/*
 * Drives PlayerContext through its IClientEventHandler side as if messages had come from the
 * network, then checks its card, money and session state, the events it raises and the requests it
 * sends. RecordingClient takes the place of the server connection. It stores every outgoing
 * message in Sent, and on session login or disconnect it calls straight back into the handler, so
 * the answers arrive before the call returns. Create loads the client config data and installs it
 * in the process-wide holders before the context is built, so it has to run before any lookup that
 * needs config.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Quaterex.ProjectM.ConfigDataLoader;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LibClient;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// Feeds PlayerContext the messages that the network client hands on and checks its data,
    /// events and requests. GameClient is a process-wide object, so these run with the engine tests.
    /// </summary>
    [Collection("Engine")]
    public class PlayerContextTests
    {
        /// <summary>
        /// SendMessage only appends to Sent. LoginBySessionToken raises OnConnected and then
        /// OnLoginBySessionTokenAck(0), and Disconnect raises OnDisconnected, all inside the
        /// caller's own call. Handler must be set before any of these run, which TestContext does.
        /// </summary>
        class RecordingClient : IClient
        {
            public List<object> Sent = new List<object>();
            public IClientEventHandler Handler;
            /// <summary>
            /// Returns true without any callback, so tests raise the connect and auth-token ack
            /// themselves.
            /// </summary>
            public bool LoginByAuthToken(string serverAddress, int serverPort, string authToken, string clientVersion, string clientDeviceId) { return true; }
            public bool LoginBySessionToken(string sessionToken, string clientVersion)
            {
                Handler.OnConnected();
                Handler.OnLoginBySessionTokenAck(0);
                return true;
            }
            public bool Disconnect() { Handler.OnDisconnected(); return true; }
            public bool SendMessage(object msg) { Sent.Add(msg); return true; }
            public void Tick() { }
            public void Close() { }
        }

        class TestContext : PlayerContext
        {
            /// <summary>
            /// Wires both directions: the client's callbacks reach this context, and the context's
            /// sends go to the recording client through the inherited _serverConnection field.
            /// </summary>
            public TestContext(RecordingClient client) : base("1.0")
            {
                client.Handler = this;
                _serverConnection = client;
            }
        }

        static TestContext Create(RecordingClient client, [CallerFilePath] string testFile = "")
        {
            var loader = new ClientConfigDataLoader();
            // CallerFilePath is filled in at compile time with this source file's path, so the
            // config folder is found from the source tree whatever the working directory is.
            loader.Load(Path.Combine(Path.GetDirectoryName(testFile), "../../src/Assets/StreamingAssets/ConfigData"));
            LogicDataHelper.ConfigDataLoader = loader;
            // The loader stays in both static holders after the test ends, because nothing here
            // resets them.
            GameClient.instance.configLoader = loader;
            return new TestContext(client);
        }

        [Fact]
        public void CardListThenSellAnswerChangeTheCards()
        {
            var client = new RecordingClient();
            var pc = Create(client);
            IClientEventHandler handler = pc;
            int listEvents = 0;
            CardSellAck sellAck = null;
            pc.EventOnCardsListAck += () => listEvents++;
            pc.EventOnCardSellAck += ack => sellAck = ack;

            var list = new CardsListAck();
            list.Cards.Add(new ProCardInfo { InstanceId = 11, CardId = 1001, Level = 3 });
            list.Cards.Add(new ProCardInfo { InstanceId = 12, CardId = 1002, Level = 1 });
            // Two cards arrive in one list ack: EventOnCardsListAck fires once, and both cards can
            // be looked up by instance id.
            handler.OnMessage(list, MsgId.CardsListAck);
            Assert.Equal(1, listEvents);
            Assert.Equal(2, pc.clientCardInfoList.Count);
            Assert.Equal(3, pc.GetClientCardInfoById(11).Level);

            // Selling only sends a CardSellReq carrying the chosen instance ids; card 12 stays in
            // the list until the server's notifications remove it.
            pc.OnCardSell(new List<ulong> { 12 });
            var req = Assert.IsType<CardSellReq>(Assert.Single(client.Sent));
            Assert.Equal(new List<ulong> { 12 }, req.CardInstanceId);

            var removed = new CardRemoveNtf();
            removed.CardInstanceId.Add(12);
            // The removal, the money update and the ack are fed in the order a server answers a
            // sale. CardRemoveNtf drops card 12, PlayerMoneyInfoNtf sets gameMoney to 750, and
            // CardSellAck is handed to the event listener.
            handler.OnMessage(removed, MsgId.CardRemoveNtf);
            handler.OnMessage(new PlayerMoneyInfoNtf { CurrentGameMoney = 750, CurrentGoldMoney = 5 }, MsgId.PlayerMoneyInfoNtf);
            var ackSent = new CardSellAck();
            handler.OnMessage(ackSent, MsgId.CardSellAck);

            // Assert.Same requires the listener to receive the very ack object that was passed in.
            Assert.Same(ackSent, sellAck);
            Assert.Null(pc.GetClientCardInfoById(12));
            Assert.Single(pc.clientCardInfoList);
            Assert.Equal(750, pc.gameMoney);

            // The lock ack is applied to card 11 by its instance id.
            handler.OnMessage(new CardSetLockAck { InstanceId = 11, IsLock = true }, MsgId.CardSetLockAck);
            Assert.True(pc.GetClientCardInfoById(11).IsLock);
        }

        [Fact]
        public void SessionLoginIsAllowedOnlyAfterTheConnectionIsLost()
        {
            var client = new RecordingClient();
            var pc = Create(client);
            IClientEventHandler handler = pc;
            int initEnd = 0, disconnected = 0, relogin = -1;
            pc.EventOnPlayerInitEndNtf += () => initEnd++;
            pc.EventOnDisconnected += () => disconnected++;
            pc.EventOnLoginBySessionTokenAck += r => relogin = r;

            // Before any connection or auth login there is nothing to log in with, so this returns
            // -1.
            Assert.Equal(-1, pc.StartGameSessionLogin());
            handler.OnConnected();
            // A successful auth-token ack that carries a session token is what makes
            // hasSessionToken true.
            handler.OnLoginByAuthTokenAck(0, false, "session");
            handler.OnMessage(new PlayerInitEndNtf(), MsgId.PlayerInitEndNtf);
            Assert.Equal(1, initEnd);
            Assert.True(pc.hasSessionToken);
            // While the connection is still up, a session login is not called for.
            Assert.False(pc.CheckForSessionLogin());

            // RecordingClient answers Disconnect by calling OnDisconnected, so EventOnDisconnected
            // has already fired once when this returns.
            pc.Disconnect();
            Assert.Equal(1, disconnected);
            Assert.True(pc.CheckForSessionLogin());
            // RecordingClient answers the session login with connect and ack result 0 inside the
            // call. relogin is therefore 0 when the call returns, and the context no longer asks
            // for a session login.
            Assert.Equal(0, pc.StartGameSessionLogin());
            Assert.Equal(0, relogin);
            Assert.False(pc.CheckForSessionLogin());
        }
    }
}
