using System;
using System.Collections;
using System.Linq;
using System.Threading;
using ProjectM.Server;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// PVE instances: the game's PlayerContext against the server stand-in's instance rules.
    /// </summary>
    [Collection("Engine")]
    public class PveInstanceTests
    {
        /// <summary>
        /// A server stand-in and the game's PlayerContext signed in to it, with the initial data in.
        /// </summary>
        internal sealed class Client : IDisposable
        {
            public readonly GameServer Server = new GameServer();
            public readonly PlayerContext Pc;

            /// <summary>
            /// seed changes the account before the login sends it.
            /// </summary>
            public Client(Action<Account> seed = null)
            {
                if (seed != null)
                {
                    seed(Server.Account);
                }
                int port = Server.Start(0, 0);
                IEnumerator preProcess = ResourceManager.instance.DealWithStreamingAssetPreProcess();
                while (preProcess.MoveNext())
                {
                }
                GameClient.instance.ClearForReturnToLogin();
                Assert.True(GameClient.instance.InitlizeForGameStart());
                Pc = GameClient.instance.playerContext;
                bool initEnd = false;
                Pc.EventOnLoginByAuthTokenAck += result => GameClient.instance.serverConnection.SendMessage(new PlayerInfoReq());
                Pc.EventOnPlayerInitEndNtf += () => initEnd = true;
                Pc.StartGameAuthLogin("127.0.0.1", port, "tester");
                RunUntil(() => initEnd);
                Assert.True(initEnd);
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

            public static void RunUntil(Func<bool> done)
            {
                for (int i = 0; i < 500 && !done(); i++)
                {
                    EngineHost.RunFrame(0.02f);
                    Thread.Sleep(5);
                }
            }

            public void Dispose()
            {
                GameClient.instance.ClearForReturnToLogin();
                Server.Stop();
            }
        }
    }
}
