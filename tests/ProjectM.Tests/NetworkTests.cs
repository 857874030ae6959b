using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProjectM.Server;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// The program's network client and PlayerContext, as GameClient makes them, against the server
    /// stand-in on a free loopback port.
    /// </summary>
    [Collection("Engine")]
    public class NetworkTests
    {
        static PlayerContext StartGame()
        {
            IEnumerator preProcess = ResourceManager.instance.DealWithStreamingAssetPreProcess();
            while (preProcess.MoveNext())
            {
            }
            GameClient.instance.ClearForReturnToLogin();
            Assert.True(GameClient.instance.InitlizeForGameStart());
            return GameClient.instance.playerContext;
        }

        static void RunFrames(System.Func<bool> until)
        {
            for (int i = 0; i < 500 && !until(); i++)
            {
                EngineHost.RunFrame(0.02f);
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void LoginIsAnsweredAndTheInitialDataArrive()
        {
            var server = new GameServer();
            int port = server.Start(0, 0);
            try
            {
                PlayerContext pc = StartGame();
                int loginResult = int.MinValue;
                bool initEnd = false;
                pc.EventOnLoginByAuthTokenAck += result =>
                {
                    loginResult = result;
                    GameClient.instance.serverConnection.SendMessage(new PlayerInfoReq());
                };
                pc.EventOnPlayerInitEndNtf += () => initEnd = true;
                pc.StartGameAuthLogin("127.0.0.1", port, "tester");
                RunFrames(() => initEnd);

                Assert.Equal(0, loginResult);
                Assert.True(initEnd);
                Assert.Equal(server.Account.Name, pc.bjName);
                Assert.Equal(server.Account.Cards.Count, pc.clientCardInfoList.Count);
            }
            finally
            {
                GameClient.instance.ClearForReturnToLogin();
                server.Stop();
            }
        }

        [Fact]
        public void RefusedConnectionIsReportedAsConnectFail()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            try
            {
                PlayerContext pc = StartGame();
                int connectFails = 0, loginAcks = 0;
                pc.EventOnConnectFail += () => connectFails++;
                pc.EventOnLoginByAuthTokenAck += result => loginAcks++;
                pc.StartGameAuthLogin("127.0.0.1", freePort, "tester");
                RunFrames(() => connectFails > 0);

                Assert.Equal(1, connectFails);
                Assert.Equal(0, loginAcks);
            }
            finally
            {
                GameClient.instance.ClearForReturnToLogin();
            }
        }
    }
}
