using UnityEngine;
using Xunit;

namespace ProjectM.Tests
{
    [Collection("Engine")]
    public class WidgetTests
    {
        [Fact]
        public void ClickRunsListenerAndButtonDelegatesUnlessDisabled()
        {
            var go = new GameObject("OkButton");
            var button = go.AddComponent<UIButton>();
            int heard = 0, delegates = 0;
            UIEventListener.Get(go).onClick += g => { Assert.Same(go, g); heard++; };
            EventDelegate.Add(button.onClick, () => delegates++);

            Assert.True(UICamera.Click(go));
            Assert.Equal(1, heard);
            Assert.Equal(1, delegates);

            button.isEnabled = false; // a disabled button takes no touch at all
            Assert.False(UICamera.Click(go));
            Assert.Equal(1, heard);
            Assert.Equal(1, delegates);
            Object.DestroyImmediate(go);
        }

        [Fact]
        public void TweenRunsOverFramesToItsEndAndFinishes()
        {
            var go = new GameObject("Fade");
            var sprite = go.AddComponent<UISprite>();
            var tween = go.AddComponent<TweenAlpha>();
            tween.from = 1f;
            tween.to = 0f;
            tween.duration = 1f;
            int finished = 0;
            tween.SetOnFinished(() => finished++);
            tween.ResetToBeginning();
            tween.enabled = true;

            EngineHost.RunFrames(5, 0.1f);
            Assert.InRange(sprite.alpha, 0.45f, 0.55f);
            Assert.Equal(0, finished);

            EngineHost.RunFrames(7, 0.1f);
            Assert.Equal(0f, sprite.alpha);
            Assert.Equal(1, finished);
            Assert.False(tween.enabled);
            Object.DestroyImmediate(go);
        }

        [Fact]
        public void GridRepositionOrdersActiveChildrenByName()
        {
            var grid = new GameObject("Grid").AddComponent<UIGrid>();
            grid.cellWidth = 100f;
            grid.sorted = true;
            foreach (string name in new[] { "b", "a", "hidden", "c" })
                new GameObject(name).transform.parent = grid.transform;
            Transform hidden = grid.transform.Find("hidden");
            hidden.localPosition = new Vector3(7f, 7f, 0f);
            hidden.gameObject.SetActive(false);

            grid.Reposition();
            Assert.Equal(new Vector3(0f, 0f, 0f), grid.transform.Find("a").localPosition);
            Assert.Equal(new Vector3(100f, 0f, 0f), grid.transform.Find("b").localPosition);
            Assert.Equal(new Vector3(200f, 0f, 0f), grid.transform.Find("c").localPosition);
            Assert.Equal(new Vector3(7f, 7f, 0f), hidden.localPosition);
            Object.DestroyImmediate(grid.gameObject);
        }
    }
}
