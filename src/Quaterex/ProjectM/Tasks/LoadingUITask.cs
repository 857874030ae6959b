/*
 * Shows a loading screen layer and moves it on and off the scene stack as the task is paused and
 * resumed. OnStart finds or creates the layer and waits for its load event. On the first
 * successful load the handler takes the LoadingUIController and pauses the task, so the layer
 * stays hidden until resumed. OnResume pushes the layer and resets the controller; OnPause and
 * OnStop remove it.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Tasks;
using System;

namespace Quaterex.ProjectM.Tasks
{
	internal class LoadingUITask : Task
	{
		private LavaScreenLayer _uiLayer;
		private bool inited;
		private LoadingUIController _uiCtrl;
		public LoadingUITask() : base("LoadingUITask", 2)
		{
		}
		protected override bool OnStart()
		{
			_uiLayer = SceneManager.instance.FindOrCreateLayer("LoadingUI", ScreenLayerType.UI, new string[]
			{
				ResourcePathHelper.GetResPath("LoadingUI")
			});
			_uiLayer.events += new ScreenLayerDelegate (OnLayerLoadFinished);
			return true;
		}
		protected override void OnStop()
		{
			SceneManager.instance.RemoveFromStack(_uiLayer);
		}
		protected override bool OnResume()
		{
			SceneManager.instance.PushStack(_uiLayer);
			_uiCtrl.Reset();
			return true;
		}
		protected override void OnPause()
		{
			SceneManager.instance.RemoveFromStack(_uiLayer);
		}
		private void OnLayerLoadFinished(string layerName, string eventName, string param)
		{
			// A failed load only logs and keeps the handler subscribed, so a later LoadOk event is
			// still handled.
			if (eventName != ScreenLayerEvent.LoadOk)
			{
				Debug.LogError("OnLayerLoadFinished fail");
			}
			else
			{
				_uiLayer.events -= new ScreenLayerDelegate (OnLayerLoadFinished);
				LoadingUIController[] componentsInChildren = _uiLayer.GetComponentsInChildren<LoadingUIController>(true);
				if (componentsInChildren.Length == 0)
				{
					throw new Exception("ItemListUIController can not find");
				}
				_uiCtrl = componentsInChildren[0];
				if (!inited)
				{
					Pause();
					inited = true;
				}
				else
				{
					// When inited is already set, the layer is pushed only if the task is running.
					if (state == TaskState.Running)
					{
						SceneManager.instance.PushStack(_uiLayer);
					}
				}
			}
		}
	}
}
