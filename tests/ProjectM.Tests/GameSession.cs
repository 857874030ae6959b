using System;
using System.Collections;
using System.Linq;
using System.Threading;
using ProjectM.Server;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// The engine stand-in keeps one scene and one clock, and GameClient and the task manager are process-wide, so the tests that use them run
    /// one at a time, with the engine pointed at the game's assets (src/Assets) as the start does.
    /// </summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection : ICollectionFixture<GameAssets> { }

    public class GameAssets
    {
        /// <summary>
        /// The server stand-in's build records where src/Assets is.
        /// </summary>
        public static readonly string Path = typeof(ProjectM.Server.GameServer).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
            .Cast<System.Reflection.AssemblyMetadataAttribute>().First(a => a.Key == "AssetsPath").Value;

        public GameAssets()
        {
            EngineHost.Initialize(Path);
        }
    }

    /// <summary>
    /// A server stand-in on a free port and the game's PlayerContext signed in to it through the
    /// network client, with the initial data in and the scene object example/Player makes.
    /// </summary>
    internal sealed class GameSession : IDisposable
    {
        public readonly GameServer Server = new GameServer();
        public readonly PlayerContext Pc;
        readonly GameObject _dataEye;

        /// <summary>
        /// seed changes the account before the login sends it.
        /// </summary>
        public GameSession(Action<Account> seed = null)
        {
            if (seed != null)
            {
                seed(Server.Account);
            }
            int port = Server.Start(0, 0);
            _dataEye = new GameObject("DataEyeManger", typeof(DataEyeManger)); // a scene object, as example/Player makes it
            Pc = SignIn("127.0.0.1", port);
        }

        /// <summary>
        /// The game's PlayerContext as GameClient makes it for a new start, the data files read.
        /// </summary>
        public static PlayerContext StartGame()
        {
            IEnumerator preProcess = ResourceManager.instance.DealWithStreamingAssetPreProcess();
            while (preProcess.MoveNext())
            {
            }
            GameClient.instance.ClearForReturnToLogin();
            Assert.True(GameClient.instance.InitlizeForGameStart());
            return GameClient.instance.playerContext;
        }

        /// <summary>
        /// Signs in by auth token to the server at ip:port and asks for the player's data, as the
        /// login screen does, until the initial data have arrived.
        /// </summary>
        public static PlayerContext SignIn(string ip, int port)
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
            pc.StartGameAuthLogin(ip, port, "tester");
            RunUntil(() => initEnd);
            Assert.Equal(0, loginResult);
            Assert.True(initEnd);
            return pc;
        }

        /// <summary>
        /// Sends a request and runs frames until the ack that subscribe hooks arrives.
        /// </summary>
        public T Ask<T>(Action<Action<T>> subscribe, Action send) where T : class
        {
            T got = null;
            subscribe(ack => got = ack);
            send();
            RunUntil(() => got != null);
            Assert.NotNull(got);
            return got;
        }

        /// <summary>
        /// Runs frames until done, or gives up after the given number of frames.
        /// </summary>
        public static void RunUntil(Func<bool> done, int frames = 500)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                EngineHost.RunFrame(0.02f);
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Runs n frames.
        /// </summary>
        public static void RunFrames(int n)
        {
            RunUntil(() => false, n);
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(_dataEye);
            GameClient.instance.ClearForReturnToLogin();
            Server.Stop();
        }
    }
}
