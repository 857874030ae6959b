using System.Net;
using System.Net.Sockets;
using Quaterex.ProjectM.Core;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// The program's network client and PlayerContext, as GameClient makes them, on a loopback port
    /// where nothing listens (signing in to the server stand-in: GameSession, LoginTests).
    /// </summary>
    [Collection("Engine")]
    public class NetworkTests
    {
        [Fact]
        public void RefusedConnectionIsReportedAsConnectFail()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            try
            {
                PlayerContext pc = GameSession.StartGame();
                int connectFails = 0, loginAcks = 0;
                pc.EventOnConnectFail += () => connectFails++;
                pc.EventOnLoginByAuthTokenAck += result => loginAcks++;
                pc.StartGameAuthLogin("127.0.0.1", freePort, "tester");
                GameSession.RunUntil(() => connectFails > 0);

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
