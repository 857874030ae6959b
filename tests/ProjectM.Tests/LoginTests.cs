/*
 * Drives the game client's login paths against an in-process GameServer: downloading the server
 * list over HTTP and signing in to the one entry it names, then dropping the connection and
 * logging in again through the game's relogin task. Each test starts its own GameServer with
 * Start(0, 0) and reads the ports it reports. The client is the process-wide GameClient.instance,
 * so each finally block restores preferences, clears the client back to login and stops every
 * server it started. Relogin is the shared helper: it creates the task by reflection, pumps frames
 * until the task stops and reads its result.
 */
using System;
using ProjectM.Server;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Xunit;
using Task = Quaterex.ProjectM.Core.Task;

namespace ProjectM.Tests
{
    /// <summary>
    /// Start and login: the server list over HTTP, sign-in by auth token and, after a lost
    /// connection, ReloginTask's sign-in again by session token, against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class LoginTests
    {
        /// <summary>
        /// Runs the game's ReloginTask (internal to the game) to its end and returns isLoginOK.
        /// </summary>
        static bool Relogin()
        {
            // The type is looked up by name in the assembly holding PlayerContext and created with
            // nonPublic true, so Activator may use a non-public constructor; if the name no longer
            // resolves, GetType returns null and creation throws here.
            var task = (Task)Activator.CreateInstance(typeof(PlayerContext).Assembly.GetType("Quaterex.ProjectM.Tasks.ReloginTask"), true);
            bool started = task.Start();
            // The following assert fails the test if pumping ended without the task reaching
            // Stopped.
            GameSession.RunUntil(() => task.state == TaskState.Stopped);
            Assert.Equal(TaskState.Stopped, task.state);
            // A task that refused to start counts as a failed relogin; isLoginOK is read by
            // reflection because the type is not referenced at compile time.
            return started && (bool)task.GetType().GetProperty("isLoginOK").GetValue(task);
        }

        [Fact]
        public void TheServerListNamesTheStandInWhoseServerSignsThePlayerIn()
        {
            var server = new GameServer();
            server.Start(0, 0);
            // The current list URL is saved so the finally block can put it back for the tests
            // that follow.
            string listUrl = GameClient.instance.preferences.ServerListUrl;
            try
            {
                GameClient.instance.preferences.ServerListUrl = "http://127.0.0.1:" + server.HttpPort + server.ServerListPath;
                LavaDownloadManager.Instance.StartDownloadServerList();
                // The download manager only advances when ticked, so the predicate ticks it once
                // per frame and stops as soon as the state leaves DownloadServerList, on success
                // or failure alike.
                GameSession.RunUntil(() => { LavaDownloadManager.Instance.Tick(); return LavaDownloadManager.Instance.State != LavaDownloadManager.StateId.DownloadServerList; });

                Assert.Equal(LavaDownloadManager.StateId.DownloadServerListOk, LavaDownloadManager.Instance.State);
                // Assert.Single fails unless the list holds exactly one entry, and returns that
                // entry.
                ServerListItem item = Assert.Single(LavaDownloadManager.Instance.DownloadedServerListInfo.ServerItemList);
                Assert.Equal(server.Port, item.Port);
                Assert.Contains(server.Port.ToString(), item.ServerName);
                // The address comes from the downloaded entry rather than from the server object,
                // so a successful sign-in proves the list itself is usable.
                PlayerContext pc = GameSession.SignIn(item.IP, item.Port);
                Assert.Equal(server.Account.Name, pc.bjName);
                Assert.Equal(server.Account.Level, pc.bjLevel);
                Assert.Equal(server.Account.Cards.Count, pc.clientCardInfoList.Count);
            }
            finally
            {
                GameClient.instance.preferences.ServerListUrl = listUrl;
                GameClient.instance.ClearForReturnToLogin();
                server.Stop();
            }
        }

        [Fact]
        public void ALostConnectionSignsInAgainWithTheSessionTokenOfTheLastLoginOnly()
        {
            var server = new GameServer();
            // Start returns the bound port; it is kept so the same port can be reused after the
            // drop, where the client will try to reconnect.
            int port = server.Start(0, 0);
            GameServer other = null;
            try
            {
                PlayerContext pc = GameSession.SignIn("127.0.0.1", port);
                bool lost = false;
                // The flag is set by the disconnect event and reset before the second drop below.
                pc.EventOnDisconnected += () => lost = true;
                server.Stop();
                GameSession.RunUntil(() => lost);
                // The same GameServer object is restarted, so the session it issued at sign-in is
                // still known to it and the relogin is accepted.
                server.Start(port, 0);

                Assert.True(Relogin());
                UserGuideAck ack = null;
                pc.EventOnUserGuideAck += a => ack = a;
                // A user guide request after relogin shows the new connection carries requests:
                // Result 0 and the server account's guide id set to 2.
                pc.OnUserGuideReq(2);
                GameSession.RunUntil(() => ack != null);
                Assert.Equal(0, ack.Result);
                Assert.Equal(2, server.Account.UserGuideId);

                // Another server knows no session: the relogin is refused.
                lost = false;
                server.Stop();
                GameSession.RunUntil(() => lost);
                other = new GameServer();
                // A fresh GameServer on the same port has issued no session, so the relogin must
                // return false.
                other.Start(port, 0);
                Assert.False(Relogin());
            }
            finally
            {
                GameClient.instance.ClearForReturnToLogin();
                server.Stop();
                // other stays null if the test failed before the second server was made.
                if (other != null)
                {
                    other.Stop();
                }
            }
        }
    }
}
