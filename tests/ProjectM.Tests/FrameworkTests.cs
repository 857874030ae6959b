/*
 * Tests the core framework on its own: how a task's lifecycle controls its ticking under the
 * per-frame driver, and how a screen layer loads a prefab and binds its controller's fields. The
 * layer test writes a temporary asset folder holding only a Prefabs.txt line that links a prefab
 * path to FrameworkTestLayerController. It points EngineHost there and restores the earlier data
 * path in finally. The controller declares one field for each AutoBind form the test checks.
 */
using System;
using System.IO;
using Quaterex.ProjectM.Core;
using UnityEngine;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// Panel binds by field name, item by an explicit path, hidden is bound and set inactive, and
    /// optional uses NotInit with false.
    /// </summary>
    public class FrameworkTestLayerController : UIControllerBase
    {
        [AutoBind] public GameObject Panel;
        [AutoBind("./Panel/Item")] public FrameworkTestItem item;
        [AutoBind("Hidden", AutoBindAttribute.InitState.Inactive)] public GameObject hidden;
        [AutoBind("Optional", AutoBindAttribute.InitState.NotInit, false)] public FrameworkTestPart optional;
    }

    /// <summary>Not a controller: its fields are bound by the controller that binds it.</summary>
    public class FrameworkTestItem : MonoBehaviour
    {
        [AutoBind] public GameObject Icon;
    }

    /// <summary>Abstract, so the placeholder gets the object but not this component.</summary>
    public abstract class FrameworkTestPart : MonoBehaviour { }

    [Collection("Engine")]
    public class FrameworkTests
    {
        /// <summary>
        /// ProbeTask counts ticks and, on start, schedules a single delayed callback for two ticks
        /// later.
        /// </summary>
        class ProbeTask : Task
        {
            public int ticks, delayedRuns;
            public ProbeTask() : base("FrameworkTests.ProbeTask", (int)TaskPriority.UI) { }
            protected override bool OnStart() { ExecAfterTicks(() => delayedRuns++, 2); return true; }
            protected override bool OnTick() { ticks++; return true; }
        }

        [Fact]
        public void TaskIsTickedOnlyWhileRunning()
        {
            GameClient client = GameClient.instance; // creates the per-frame driver
            var task = new ProbeTask();
            int stops = 0;
            task.onStop += t => { Assert.Same(task, t); stops++; };
            Assert.True(task.Start());
            Assert.Same(task, TaskManager.instance.FindTask(task.name));
            Assert.Equal(0, task.ticks);

            EngineHost.RunFrame(0.1f);
            Assert.True(task.ticks >= 1);
            // After one frame the task may have ticked once or more. The delayed run happens only
            // once two ticks have passed.
            Assert.Equal(task.ticks >= 2 ? 1 : 0, task.delayedRuns);

            Assert.True(task.Pause());
            int paused = task.ticks;
            EngineHost.RunFrames(3, 0.1f);
            // While paused, the task is not ticked and its delayed callback does not run.
            Assert.Equal(TaskState.Paused, task.state);
            Assert.Equal(paused, task.ticks);
            Assert.Equal(paused >= 2 ? 1 : 0, task.delayedRuns);

            Assert.True(task.Resume());
            EngineHost.RunFrames(2, 0.1f);
            Assert.True(task.ticks >= paused + 2);
            // After resuming, the delayed callback has run exactly once.
            Assert.Equal(1, task.delayedRuns);

            task.Stop();
            // Stopping twice fires onStop only once and removes the task from the manager.
            task.Stop();
            Assert.Equal(1, stops);
            Assert.Equal(TaskState.Stopped, task.state);
            Assert.Null(TaskManager.instance.FindTask(task.name));
            int stopped = task.ticks;
            EngineHost.RunFrame(0.1f);
            Assert.Equal(stopped, task.ticks);
            // A stopped task cannot be started again.
            Assert.False(task.Start());
        }

        [Fact]
        public void LayerLoadsPrefabAndControllerBindsItsFields()
        {
            // A unique folder name keeps runs apart, and the folder is deleted in finally.
            string assets = Path.Combine(Path.GetTempPath(), "FrameworkTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(assets, "Resources"));
            File.WriteAllText(Path.Combine(assets, "Resources", "Prefabs.txt"), "UI/FrameworkTestLayer FrameworkTestLayerController\n");
            string before = Application.dataPath;
            EngineHost.Initialize(assets);
            try
            {
                LavaScreenLayer layer = SceneManager.instance.FindOrCreateLayer("FrameworkTestLayer", ScreenLayerType.UI, "UI/FrameworkTestLayer");
                int loadOks = 0;
                layer.events += (name, ev, param) => { if (name == "FrameworkTestLayer" && ev == ScreenLayerEvent.LoadOk) loadOks++; };
                Assert.False(layer.isLoaded);
                // The layer loads over frames, not during FindOrCreateLayer. It raises LoadOk once
                // and stays out of the stack at depth -1, inactive.
                EngineHost.RunFrames(2, 0.1f);
                Assert.True(layer.isLoaded);
                Assert.Equal(1, loadOks);
                Assert.Equal(-1, layer.depth);
                Assert.False(layer.gameObject.activeSelf);

                FrameworkTestLayerController ctrl = layer.GetComponentsInChildren<FrameworkTestLayerController>(true)[0];
                Assert.Same(ctrl.transform, ctrl.Panel.transform.parent);
                Assert.True(ctrl.Panel.activeSelf);
                Assert.Same(ctrl.Panel.transform, ctrl.item.transform.parent);
                Assert.Same(ctrl.item.transform.Find("Icon").gameObject, ctrl.item.Icon);
                Assert.False(ctrl.hidden.activeSelf);
                Assert.NotNull(ctrl.transform.Find("Optional"));
                // The Optional object exists, but the field stays null.
                Assert.Null(ctrl.optional);

                // Asking for the same name returns the same layer. It raises LoadOk again without
                // adding a second controller.
                Assert.Same(layer, SceneManager.instance.FindOrCreateLayer("FrameworkTestLayer", ScreenLayerType.UI, "UI/FrameworkTestLayer"));
                EngineHost.RunFrames(2, 0.1f);
                Assert.Equal(2, loadOks);
                Assert.Single(layer.GetComponentsInChildren<FrameworkTestLayerController>(true));

                // Pushing gives the layer a depth and activates it, and DestroyLayer removes it
                // from the stack.
                SceneManager.instance.PushStack(layer);
                Assert.NotEqual(-1, layer.depth);
                Assert.True(layer.gameObject.activeSelf);
                SceneManager.instance.DestroyLayer(layer.name);
                Assert.Equal(-1, SceneManager.instance.GetDepthInStack(layer));
            }
            finally
            {
                // The engine is pointed back at the earlier data path so later tests in the
                // collection use the game's assets.
                EngineHost.Initialize(before);
                Directory.Delete(assets, true);
            }
        }
    }
}
