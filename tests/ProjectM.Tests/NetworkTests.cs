using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Tasks;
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

        /// <summary>
        /// A data-inconsistency notice that arrives before a request's spinner layer has loaded still
        /// ends in the return-to-login box.
        /// </summary>
        [Fact]
        public void ADataInconsistencyNoticeBeforeTheSpinnerLoadsShowsTheReturnToLogin()
        {
            using (var game = new GameSession(a => a.GoldMoney = 3000))
            {
                TipsBoxTask.InitTipBoxTaskInstance();
                Task mall = UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name, t => t.SetupForStart("Gacha"));
                try
                {
                    MallUIController ui = null;
                    GameSession.RunUntil(() => (ui = UnityEngine.Object.FindObjectOfType<MallUIController>()) != null && UICamera.Click(ui.SuperRareGachaRootCtrl.GachaButton.gameObject), 200);
                    GameSession.RunFrames(10);
                    game.Pc.OnCardSell(new List<ulong> { 0 }); // no such card: the server answers with the notice
                    Thread.Sleep(200);
                    Assert.True(UICamera.Click(ui.btnSuperRareGachaTenGet.gameObject));
                    GameSession.RunFrames(5);
                    Assert.True(UnityEngine.Object.FindObjectOfType<NetWorkingUIController>().ReturnToLogin.activeSelf);
                }
                finally
                {
                    TaskManager.instance.FindTask("MallGachaReqNetTask")?.Stop();
                    mall.Stop();
                }
            }
        }
    }
}
