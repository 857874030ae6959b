/*
 * Runs the game's own in-game check components inside a test engine loop and asserts on what they
 * produce. RunUntil advances EngineHost frame by frame until a condition holds or a frame limit
 * runs out. Each server test starts its own GameServer, points the shared client preferences at
 * the port or address it reports, and in finally puts the preferences back and stops the server.
 * The battle tests create SceneObjects first and call StopTasks afterwards, because the test task
 * leaves battle tasks running and a login in place. The Engine collection keeps these tests from
 * running in parallel with the others that share the same singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ProjectM.Server;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Task = Quaterex.ProjectM.Core.Task;

namespace ProjectM.Tests
{
    /// <summary>
    /// The checks a developer starts inside the game: EldaVoTestTask from the launcher's task list
    /// against the server stand-in, RandomTest's histograms and PelletroTest's download against the
    /// stand-in's HTTP.
    /// </summary>
    [Collection("Engine")]
    public class InGameCheckTests
    {
        /// <summary>
        /// Checks done before each frame, so a condition that is already true runs no frames. On
        /// timeout it returns quietly, and the caller's asserts report the failure.
        /// </summary>
        static void RunUntil(Func<bool> done, int frames = 500)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                // Each step is a 0.1-second frame. The 2 ms sleep gives work on other threads time
                // to progress between frames.
                EngineHost.RunFrame(0.1f);
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// The scene objects that the battle uses, as example/Player makes them.
        /// </summary>
        static GameObject[] SceneObjects()
        {
            // The UIRoot comes with a child Camera holding a UICamera, and DataEyeManger sits at
            // the top level. The caller destroys all of them by destroying both returned roots.
            GameObject uiRoot = new GameObject("UIRoot", typeof(UIRoot));
            new GameObject("Camera", typeof(UICamera)).transform.parent = uiRoot.transform;
            return new[] { uiRoot, new GameObject("DataEyeManger", typeof(DataEyeManger)) };
        }

        /// <summary>
        /// Stops the tasks the test task leaves running and forgets the login.
        /// </summary>
        static void StopTasks()
        {
            // FindTask returns null for a task that is not running, so a name whose task already
            // ended is skipped.
            foreach (string name in new[] { "EldaVoTestTask", "PveBattleTask", "PveBattleResultTask" })
            {
                Task task = TaskManager.instance.FindTask(name);
                if (task != null)
                {
                    task.Stop();
                }
            }
            // One frame lets the stops take effect. timeScale goes back to 1 in case a stopped
            // task left it changed, so later tests run at normal speed.
            EngineHost.RunFrame(0.1f);
            Time.timeScale = 1f;
            // Clearing the login means the next test starts logged out.
            GameClient.instance.ClearForReturnToLogin();
        }

        [Fact]
        public void EldaVoTestTaskInTheLaunchersListLogsInAndItsBattleIsVerified()
        {
            GameObject[] scene = SceneObjects();
            var server = new GameServer();
            ClientPref pref = GameClient.instance.preferences;
            // The port is saved so that finally can restore it for the other tests.
            int prefPort = pref.ServerPort;
            GameObject launcherObj = new GameObject("TaskLauncher");
            try
            {
                // Start(0, 0) returns the port the server listens on, and the client connects
                // there.
                pref.ServerPort = server.Start(0, 0);
                GameClient.instance.ClearForReturnToLogin();
                // AddComponent on an inactive object holds off the component's Awake until
                // activation, so taskList is already set when the launcher starts up on
                // SetActive(true).
                launcherObj.SetActive(false);
                launcherObj.AddComponent<TaskLauncher>().taskList = new List<string> { "EldaVoTestTask" };
                launcherObj.SetActive(true);
                // The path is looked up again on each call because the result UI does not exist
                // until the battle ends.
                Func<Transform> stars = () => SceneManager.instance.transform.Find("PveBattleResultUI/PveBattleResultUI/Win/StarLabel");
                RunUntil(() => stars() != null && stars().gameObject.activeInHierarchy, 3000);

                Assert.NotNull(server.Account.SessionToken);
                // Single throws unless exactly one level across every chapter and difficulty is
                // completed, that is, the one level the test battle won.
                ProPveLevelInfo level = server.Account.Chapters.SelectMany(c => c.DifficultList).SelectMany(d => d.LevelList).Single(l => l.IsCompleted);
                Assert.True(level.StarNum > 0);
                // The win label shows the same star count the server recorded.
                Assert.Equal(level.StarNum.ToString(), stars().GetComponent<UILabel>().text);
            }
            finally
            {
                // Cleanup runs in this order: the launcher goes first so it starts nothing new,
                // then the running tasks stop, the scene objects go, the port is restored, and the
                // server stops last.
                Object.Destroy(launcherObj);
                StopTasks();
                Array.ForEach(scene, Object.Destroy);
                pref.ServerPort = prefPort;
                server.Stop();
            }
        }

        /// <summary>
        /// The level EldaVoTestTask's battle starts, as the server hears it.
        /// </summary>
        static int StartedFightLevel(GameServer server)
        {
            // The streaming-asset preprocessing coroutine is drained on this thread by calling
            // MoveNext until it ends, so it needs no frames.
            IEnumerator preProcess = ResourceManager.instance.DealWithStreamingAssetPreProcess();
            while (preProcess.MoveNext())
            {
            }
            GameClient.instance.ClearForReturnToLogin();
            // EldaVoTestTask is created by reflection from TaskLauncher's assembly. The true
            // argument allows a non-public constructor.
            var task = (Task)Activator.CreateInstance(typeof(TaskLauncher).Assembly.GetType("Quaterex.ProjectM.Tasks.EldaVoTestTask"), true);
            try
            {
                // Zero marks "no fight yet", so the wait below only ends when this run's task
                // sends a fight request. On timeout the method returns 0, and the caller's
                // equality assert fails.
                server.Account.PveFightLevelId = 0;
                Assert.True(task.Start());
                RunUntil(() => server.Account.PveFightLevelId != 0, 1000);
                return server.Account.PveFightLevelId;
            }
            finally
            {
                StopTasks();
            }
        }

        [Fact]
        public void TheTestBattleIsTheSettingsLevelElseTheLastOpenEasyLevel()
        {
            GameObject[] scene = SceneObjects();
            var server = new GameServer();
            ClientPref pref = GameClient.instance.preferences;
            int prefPort = pref.ServerPort, prefLevel = pref.TestPveLevelId;
            try
            {
                pref.ServerPort = server.Start(0, 0);
                // Takes the first difficulty of instance 1, which the account call below files
                // under Easy.
                ConfPveLevelListInfo easy = server.Config.GetPveLevelListInfo(server.Config.GetPveInstanceInfo(1).InstanceDifficultList[0]);
                // The first level in sort order is marked completed with 3 stars, so the second
                // becomes the last open Easy level.
                server.Account.InstanceDifficulty(1, (uint)InstanceDifficultType.Easy, easy)
                    .LevelList.Add(new ProPveLevelInfo { LevelId = easy.SortLevelList[0], IsCompleted = true, StarNum = 3 });

                // With no level in the settings, the task fights SortLevelList[1], the level after
                // the completed one.
                pref.TestPveLevelId = 0;
                Assert.Equal(easy.SortLevelList[1], StartedFightLevel(server));
                // With a level in the settings, the task fights that level even though it is
                // already completed.
                pref.TestPveLevelId = easy.SortLevelList[0];
                Assert.Equal(easy.SortLevelList[0], StartedFightLevel(server));
            }
            finally
            {
                pref.ServerPort = prefPort;
                pref.TestPveLevelId = prefLevel;
                Array.ForEach(scene, Object.Destroy);
                server.Stop();
            }
        }

        static List<Vector2> Keys(AnimationCurve curve)
        {
            // Reads AnimationCurve's private keys list. Each Vector2 holds a position in x and a
            // count in y.
            return (List<Vector2>)typeof(AnimationCurve).GetField("keys", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(curve);
        }

        /// <summary>
        /// Each histogram gets a tenth of the draws, about 10000 per bucket of ten values; the window
        /// curve splits the first histogram's bucket at windowPos into its ten values.
        /// </summary>
        [Fact]
        public void RandomTestHistogramsAreEvenAndTheWindowSplitsItsBucket()
        {
            var go = new GameObject("RandomTest");
            try
            {
                RandomTest test = go.AddComponent<RandomTest>();
                // One frame lets RandomTest fill its curves.
                EngineHost.RunFrame(0.1f);

                AnimationCurve[] curves = { test.distribution00, test.distribution01, test.distribution02, test.distribution03, test.distribution04,
                    test.distribution05, test.distribution06, test.distribution07, test.distribution08, test.distribution09 };
                foreach (AnimationCurve curve in curves)
                {
                    List<Vector2> keys = Keys(curve);
                    // Each histogram has 1000 buckets whose counts add up to 10,000,000, which
                    // gives 10000 per bucket on average. Every bucket must stay within 5% of that,
                    // between 9500 and 10500.
                    Assert.Equal(1000, keys.Count);
                    // The counts are summed as long so the float values add up exactly.
                    Assert.Equal(10000000, keys.Sum(k => (long)k.y));
                    Assert.All(keys, k => Assert.InRange(k.y, 9500f, 10500f));
                }
                // Checks the first bucket and one in the middle.
                foreach (int pos in new[] { 0, 456 })
                {
                    test.windowPos = pos;
                    EngineHost.RunFrame(0.1f);
                    List<Vector2> window = Keys(test.windowDistribution);
                    // The window has ten keys at x = 0 to 9, one for each value in the chosen
                    // bucket.
                    Assert.Equal(Enumerable.Range(0, 10).Select(i => (float)i), window.Select(k => k.x));
                    // The ten values together give exactly the count of bucket pos in
                    // distribution00. For example, if bucket 456 holds 10012, the window's counts
                    // add up to 10012.
                    Assert.Equal(Keys(test.distribution00)[pos].y, window.Sum(k => k.y));
                }
            }
            finally
            {
                Object.Destroy(go);
                // Destroy takes effect at the end of a frame, so one frame is run here.
                EngineHost.RunFrame(0.1f);
            }
        }

        [Fact]
        public void RandomIntRepeatsItsSequenceForASeedAndStaysInRange()
        {
            // Two generators share a seed, and a third uses another seed.
            RandomInt a = new RandomInt(7), b = new RandomInt(7), other = new RandomInt(8);
            var seqA = new List<int>();
            var seqB = new List<int>();
            var seqOther = new List<int>();
            for (int i = 0; i < 1000; i++)
            {
                // n cycles through 1 to 50, so Next(n) is tested with many bounds, including n =
                // 1, where the only result is 0.
                int n = 1 + i % 50;
                seqA.Add(a.Next(n));
                seqB.Add(b.Next(n));
                seqOther.Add(other.Next(n));
                Assert.InRange(seqA[i], 0, n - 1);
                // The upper bound of Next(min, max) is exclusive, so -5..5 yields -5 to 4.
                Assert.InRange(a.Next(-5, 5), -5, 4);
                // b and other make the same extra draw as a, so all three sequences stay in step.
                b.Next(-5, 5);
                other.Next(-5, 5);
            }
            Assert.Equal(seqA, seqB);
            Assert.NotEqual(seqA, seqOther);
            // A bound of 0 gives 0, and equal bounds give that bound.
            Assert.Equal(0, a.Next(0));
            Assert.Equal(3, a.Next(3, 3));
        }

        /// <summary>
        /// PelletroTest starts at the settings' DownloadRootURL and goes on by itself past the wait for
        /// the data files, which land in the data root as served.
        /// </summary>
        [Fact]
        public void PelletroTestDownloadsTheDataFilesFromTheSettingsAddress()
        {
            var server = new GameServer();
            ClientPref pref = GameClient.instance.preferences;
            // The original address is saved so that finally can restore it.
            string url = pref.DownloadRootURL;
            GameObject go = null;
            try
            {
                // The returned game port is not needed here. Only HttpPort is used for the
                // download address.
                server.Start(0, 0);
                pref.DownloadRootURL = "http://127.0.0.1:" + server.HttpPort + "/";
                // Deleting the local MD5 file means no record from an earlier run is present.
                File.Delete(LavaDownloadManager.Instance.MD5FilePath);
                string served = Path.Combine(server.PatchRoot, "ConfigData", "ConfPveLevelInfo.json");
                string local = LavaDownloadManager.Instance.DataRootPath + "ConfigData/ConfPveLevelInfo.json";
                if (File.Exists(local))
                {
                    File.Delete(local); // a fresh machine has no data root yet
                }

                go = new GameObject("PelletroTest", typeof(PelletroTest));
                // Records each state once per change. For example, Inited, Inited,
                // DownloadMD5ForMD5File is recorded as two entries.
                var states = new List<LavaDownloadManager.StateId>();
                RunUntil(() =>
                {
                    LavaDownloadManager.StateId state = LavaDownloadManager.Instance.State;
                    if (states.LastOrDefault() != state)
                    {
                        states.Add(state);
                    }
                    // Stops waiting on completion or on any error code, so a failure ends the loop
                    // early and the assert below reports it.
                    return state == LavaDownloadManager.StateId.DataUpdateComplete || LavaDownloadManager.Instance.ErrCode != LavaDownloadManager.ErrorCode.None;
                }, 1000);

                Assert.Equal(LavaDownloadManager.ErrorCode.None, LavaDownloadManager.Instance.ErrCode);
                // The states must come in exactly this order, with nothing skipped or added
                // between them.
                Assert.Equal(new[] { LavaDownloadManager.StateId.Inited, LavaDownloadManager.StateId.DownloadMD5ForMD5File, LavaDownloadManager.StateId.DownloadMD5ListFile,
                    LavaDownloadManager.StateId.DownLoadDataFiles, LavaDownloadManager.StateId.DataUpdateComplete }, states);
                // The downloaded file matches the served file byte for byte.
                Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(local));
            }
            finally
            {
                // go is still null if setup threw before the component was created.
                if (go != null)
                {
                    Object.Destroy(go);
                    EngineHost.RunFrame(0.1f);
                }
                pref.DownloadRootURL = url;
                server.Stop();
            }
        }
    }
}
