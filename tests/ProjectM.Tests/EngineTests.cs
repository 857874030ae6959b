using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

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

    [Collection("Engine")]
    public class EngineTests
    {
        static int frame0;

        class Recorder : MonoBehaviour
        {
            public List<string> log = new List<string>();
            string At(string what) { return what + "@" + (Time.frameCount - frame0); }
            void Awake() { log.Add("Awake"); }
            void OnEnable() { log.Add("OnEnable"); }
            void Start() { log.Add(At("Start")); StartCoroutine(Run()); }
            void Update() { log.Add(At("Update")); }
            void OnDisable() { log.Add("OnDisable"); }
            void OnDestroy() { log.Add("OnDestroy"); }

            IEnumerator Run()
            {
                log.Add(At("co0"));
                yield return null;
                log.Add(At("co1"));
                yield return new WaitForSeconds(0.5f);
                log.Add(At("co2"));
                yield return Nested();
                log.Add(At("co3"));
            }

            IEnumerator Nested()
            {
                log.Add(At("n0"));
                yield return new WaitForEndOfFrame();
                log.Add(At("n1"));
            }
        }

        [Fact]
        public void FramesDriveLifeCycleAndCoroutines()
        {
            Time.timeScale = 1f;
            var go = new GameObject("Recorder");
            Recorder r = go.AddComponent<Recorder>();
            Assert.Equal(new[] { "Awake", "OnEnable" }, r.log);

            frame0 = Time.frameCount;
            EngineHost.RunFrames(4, 0.25f);
            Object.Destroy(go);
            Assert.True(go != null);
            EngineHost.RunFrame(0.25f);

            Assert.True(go == null);
            Assert.Equal(new[] { "Awake", "OnEnable", "Start@1", "co0@1", "Update@1", "Update@2", "co1@2", "Update@3",
                "Update@4", "co2@4", "n0@4", "n1@4", "co3@4", "Update@5", "OnDisable", "OnDestroy" }, r.log);
        }

        class Holder : MonoBehaviour
        {
            public GameObject child;
            public Transform outside;
            public List<Holder> selves;
            public int number;
            public Action callback;
            public bool awoken;
            void Awake() { awoken = true; }
        }

        [Fact]
        public void InstantiateRemapsReferencesIntoTheClone()
        {
            var root = new GameObject("Root");
            var child = new GameObject("Child");
            child.transform.SetParent(root.transform, false);
            child.SetActive(false);
            var outside = new GameObject("Outside");
            Holder h = root.AddComponent<Holder>();
            h.child = child;
            h.outside = outside.transform;
            h.selves = new List<Holder> { h };
            h.number = 7;
            h.callback = () => { };

            GameObject copy = Object.Instantiate(root);
            Holder c = copy.GetComponent<Holder>();

            Assert.Equal("Root(Clone)", copy.name);
            Assert.NotSame(h, c);
            Assert.True(c.awoken);
            Assert.Same(copy.transform.Find("Child").gameObject, c.child);
            Assert.False(c.child.activeSelf);
            Assert.Same(outside.transform, c.outside);
            Assert.NotSame(h.selves, c.selves);
            Assert.Same(c, c.selves[0]);
            Assert.Equal(7, c.number);
            Assert.Null(c.callback);
            Assert.Same(h.child, child);

            foreach (GameObject g in new[] { root, outside, copy }) Object.DestroyImmediate(g);
        }

        [AttributeUsage(AttributeTargets.Field)]
        class AutoBindAttribute : Attribute
        {
            public AutoBindAttribute(string path = null, BindRange range = BindRange.InChildren) { }
        }

        enum BindRange { InChildren, InProject }

        class TestPanel : MonoBehaviour
        {
            [AutoBind("./Frame/Title")]
            public TestLabel title;
            [AutoBind]
            public GameObject CloseButton;
            [AutoBind("./Item")]
            public TestItem item;
            [AutoBind("Assets/Test/Effect.prefab", BindRange.InProject)]
            public GameObject effect;
            public int validated, updated;
            public bool awoken;

            void OnValidate()
            {
                validated++;
                title = transform.Find("Frame/Title").GetComponent<TestLabel>();
            }

            void Awake() { awoken = true; }
            void Update() { updated++; }
        }

        class TestLabel : MonoBehaviour { }

        class TestItem : MonoBehaviour
        {
            [AutoBind("Icon")]
            public TestLabel icon;
            public int validated;
            void OnValidate() { validated++; }
        }

        [Fact]
        public void PlaceholderPrefabFollowsPrefabsList()
        {
            string assets = Path.Combine(Path.GetTempPath(), "EngineTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(assets, "Resources"));
            File.WriteAllText(Path.Combine(assets, "Resources", "Prefabs.txt"),
                "# test prefabs\nUI/TestPanel ProjectM.Tests.EngineTests+TestPanel\n");
            string before = Application.dataPath;
            EngineHost.Initialize(assets);
            try
            {
                Assert.Null(Resources.Load("UI/Other"));
                GameObject prefab = Resources.Load<GameObject>("UI/TestPanel");
                TestPanel panel = prefab.GetComponent<TestPanel>();
                Assert.Same(prefab, Resources.Load("UI/TestPanel"));

                Assert.NotNull(prefab.transform.Find("Frame/Title").GetComponent<TestLabel>());
                Transform close = prefab.transform.Find("CloseButton");
                Assert.Single(close.GetComponentsInChildren<Component>(true));
                TestItem item = prefab.transform.Find("Item").GetComponent<TestItem>();
                Assert.NotNull(item.transform.Find("Icon").GetComponent<TestLabel>());
                Assert.Equal(3, prefab.transform.childCount);
                Assert.NotNull(Resources.Load<GameObject>("Assets/Test/Effect.prefab"));

                Assert.Equal(1, panel.validated);
                Assert.Equal(1, item.validated);
                Assert.Null(panel.item);
                EngineHost.RunFrame(0.25f);
                Assert.False(panel.awoken);
                Assert.Equal(0, panel.updated);

                TestPanel copy = Object.Instantiate(panel);
                Assert.True(copy.awoken);
                Assert.Same(copy.transform.Find("Frame/Title").GetComponent<TestLabel>(), copy.title);
                EngineHost.RunFrame(0.25f);
                Assert.Equal(1, copy.updated);
                Assert.Equal(0, panel.updated);
                Object.DestroyImmediate(copy.gameObject);
            }
            finally
            {
                EngineHost.Initialize(before);
                Directory.Delete(assets, true);
            }
        }
    }
}
