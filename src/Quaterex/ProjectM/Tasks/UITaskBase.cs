/*
 * Drives a UI task's lifecycle around two loads that run side by side: the screen layer and the
 * dynamic sprite atlases. On start it blocks input, refreshes cached data and begins both loads.
 * Whichever load finishes last passes CheckLoadResComplete, which pushes the layer onto the scene
 * stack, sends the cached data to the view and unblocks input. Markers appended to
 * _storedUpdateViewParam record why the view is being refreshed; they are passed to the view
 * update and then cleared. Pause removes the layer from the stack, and stop clears the controller
 * and destroys the layer.
 */
using UnityEngine;
using System.Collections.Generic;

using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Core;

namespace Quaterex.ProjectM.Tasks
{
	public abstract partial class UITaskBase : Task
	{
		public UITaskBase(string name) : base(name, 2) { }

		/// <summary>
		/// Set true only once the atlas load has finished, or when no atlas was needed;
		/// CheckLoadResComplete requires it together with the layer being loaded.
		/// </summary>
		protected bool _isDynamicResLoaded = false;

		/// <summary>
		/// While true, OnUIMainUIButtonClick ignores clicks; it is set at start and during atlas
		/// reloads, and cleared by OnLoadResComplete.
		/// </summary>
		protected bool _blockUIInput = false;
		protected LavaScreenLayer	_uiLayer;
		protected UIControllerBase	_uiCtrl;

		/// <summary>
		/// Sprites currently held, by key; CollectAllResPathForLoadDynamicRes prunes and extends it
		/// in place, and OnDynamicResLoadFinished fills in each entry's atlas.
		/// </summary>
		protected Dictionary<string, SpriteInfo> _spriteDict = new Dictionary<string, SpriteInfo>();
		/// <summary>
		/// Markers accumulate here: after OnStart it holds "[DataCacheUpdated][DyResLoaded]", in
		/// that order, because the data cache is updated before loading starts.
		/// </summary>
		protected string _storedUpdateViewParam = string.Empty;

		protected static string UVParam_DataCacheUpdated = "[DataCacheUpdated]";
		protected static string UVParam_DyResLoaded = "[DyResLoaded]";

		#region 接口

		protected override bool OnStart()
		{
			// Input stays blocked until OnLoadResComplete runs.
			_blockUIInput = true;

			UpdateDynamicDataCache();
			StartLoadRes();

			return true;
		}

		protected override void OnStop()
		{
			// _uiCtrl is not assigned in this class, so a subclass must have set it before the
			// task stops.
			_uiCtrl.ClearContext();
			_uiCtrl = null;

			SceneManager sm = SceneManager.instance;
			sm.DestroyLayer(_uiLayer);

		}

		protected override bool OnResume()
		{
			// Makes the same decisions as UpdateDynamicDataAndView, but also puts back the layer
			// that OnPause removed from the stack; on a reload, OnLoadResComplete does that push
			// later.
			if(IsNeedUpdateDynamicDataCache())
			{
				UpdateDynamicDataCache();
			}

			if(IsNeedReloadDynamicRes())
			{
				BlockUIInput();
				StartLoadDynamicRes(OnDynamicResLoadFinished);
			}
			else
			{
				SceneManager.instance.PushStack(_uiLayer);
				UpdateDynamicDataToView(_storedUpdateViewParam);
			}

			return true;
		}

		protected override void OnPause()
		{
			SceneManager.instance.RemoveFromStack(_uiLayer);
		}


		#endregion

		#region 加载图集

		/// <summary>
		/// Hook run just before OnLoadResComplete on every completion path.
		/// </summary>
		protected virtual void PreOnLoadResComplete()
		{ 
		}

		/// <summary>
		/// OnLoadResComplete的继承类不要重复调用OnLoadResComplete基类
		/// </summary>
		protected virtual void OnLoadResComplete()
		{
			SceneManager.instance.PushStack(_uiLayer);

			// PostUpdateDynamicDataToView clears the markers after this call.
			UpdateDynamicDataToView(_storedUpdateViewParam);

			UnblockUIInput();
		}

		protected virtual void StartLoadRes()
		{
			// If no atlas is needed, the dynamic load completes synchronously, and completion then
			// waits for the layer's LoadOk event.
			StartLoadLayerRes(OnLayerLoadFinished);
			
			StartLoadDynamicRes(OnDynamicResLoadFinished);
		}

		protected virtual void OnLayerLoadFinished(string layerName, string eventName, string param)
		{
			// Only this layer's LoadOk, while the task has not stopped, unsubscribes the handler;
			// every event still reaches the completion check.
			if(layerName == _uiLayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
			{
				_uiLayer.events -= OnLayerLoadFinished;
			}
			if(CheckLoadResComplete())
			{
				PreOnLoadResComplete();
				OnLoadResComplete();
			}
		}

		protected virtual bool CheckLoadResComplete()
		{
			return _uiLayer.isLoaded && _isDynamicResLoaded;
		}

		#endregion

		#region 加载动态图片

		protected virtual void StartLoadDynamicRes(System.Action<Task> OnFinished)
		{
			Debug.Log("UITaskBase::StartLoadDynamicRes");

			// Resetting the flag keeps CheckLoadResComplete false until this reload finishes.
			_isDynamicResLoaded = false;

			AddStoredUpdateViewParam(UVParam_DyResLoaded);

			ClearDynamicRes();

			Dictionary<string, SpriteInfo> newSpriteDict = new Dictionary<string, SpriteInfo>();
			CollectAllSpriteForLoadDynamicRes(newSpriteDict);

			HashSet<string> paths = new HashSet<string>(); 
			// Example: old {a,b} and new {b,c} leave _spriteDict as {b,c} and queue only c's atlas
			// path; b keeps its loaded atlas. Paths is a set, so sprites sharing an atlas load it
			// once.
			CollectAllResPathForLoadDynamicRes(paths, newSpriteDict, _spriteDict);

			if(paths.Count != 0)
			{
				Dictionary<string, Object> resDict = new Dictionary<string, Object>();
				LoadAssetsTask tk = new LoadAssetsTask(null, paths, resDict);
				if(OnFinished != null)
				{
					tk.onStop += OnFinished;
				}
			}
			else
			{
				// Nothing new to load, so completion is checked right away.
				_isDynamicResLoaded = true;
				if(CheckLoadResComplete())
				{
					PreOnLoadResComplete();
					OnLoadResComplete();
				}
			}

		}

		protected virtual void UpdateDynamicDataCache()
		{
			AddStoredUpdateViewParam(UVParam_DataCacheUpdated);
			UpdateDynamicDataCacheImpl();
		}

		protected virtual void UpdateDynamicDataCacheImpl() { }

		protected virtual void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
		{
		}

		protected virtual void CollectAllResPathForLoadDynamicRes(HashSet<string> atlasPaths,
			Dictionary<string, SpriteInfo> newDict, Dictionary<string, SpriteInfo> oldDict)
		{
			List<string> needDelete = new List<string>();
			// Keys to drop are gathered first because a Dictionary cannot be modified while it is
			// enumerated.
			foreach (KeyValuePair<string, SpriteInfo> keyValue in oldDict)
			{
				if(!newDict.ContainsKey(keyValue.Key))
					needDelete.Add(keyValue.Key);
			}

			foreach (string key in needDelete)
			{
				oldDict.Remove(key);
			}

			foreach (KeyValuePair<string, SpriteInfo> keyValue in newDict)
			{
				if(!oldDict.ContainsKey(keyValue.Key))
				{
					oldDict.Add(keyValue.Key, keyValue.Value);
					atlasPaths.Add(keyValue.Value.atlasPath);
				}
			}
			
		}

		/// <summary>
		/// Gives an atlas to each entry that lacks one, using the loaded asset keyed by its
		/// atlasPath; failures are logged and skipped, and the load still counts as finished.
		/// </summary>
		protected virtual void OnDynamicResLoadFinished(Task task)
		{
			LoadAssetsTask tk = task as LoadAssetsTask;
			if(tk == null)
			{
				Debug.LogError("Unexpected task.");
				return;
			}

			foreach (KeyValuePair<string, SpriteInfo> keyValue in _spriteDict)
			{
				if(keyValue.Value.atlas != null)
				{
					continue;
				}

				Object res = null;
				if(!tk.loadedAssets.TryGetValue(keyValue.Value.atlasPath, out res))
				{
					Debug.LogError("can not load res " + keyValue.Key);
					continue;
				}
				GameObject resObj  = res as GameObject;
				if(resObj != null)
				{
					keyValue.Value.atlas = resObj.GetComponent<UIAtlas>();
				}
				if(keyValue.Value.atlas == null)
				{
					Debug.LogError("can not load res " + keyValue.Key);
					continue;
				}
			}

			Debug.Log("OnDynamicResLoadFinished " + _spriteDict.ToStringFull());

			_isDynamicResLoaded = true;
			if(CheckLoadResComplete())
			{
				PreOnLoadResComplete();
				OnLoadResComplete();
			}
		}

		/// <summary>
		/// Subclasses fill in UpdateDynamicDataToViewImpl; afterwards the stored markers are reset.
		/// </summary>
		protected void UpdateDynamicDataToView(string param = "")
		{
			UpdateDynamicDataToViewImpl(param);
			PostUpdateDynamicDataToView();
		}

		protected virtual void UpdateDynamicDataToViewImpl(string param=""){ }

		protected virtual void PostUpdateDynamicDataToView()
		{
			_storedUpdateViewParam = string.Empty;
		}

		protected virtual void ClearDynamicRes() { }
		#endregion
		
		/// <summary>
		/// Refreshes a running task; it never pushes the layer, unlike OnResume.
		/// </summary>
		protected virtual void UpdateDynamicDataAndView()
		{
			if(IsNeedUpdateDynamicDataCache())
			{
				UpdateDynamicDataCache();
			}
			
			if(IsNeedReloadDynamicRes())
			{
				BlockUIInput();
				StartLoadDynamicRes(OnDynamicResLoadFinished);
			}
			else
			{
				UpdateDynamicDataToView(_storedUpdateViewParam);
			}
		}

		protected void AddStoredUpdateViewParam(string param)
		{
			// Appends rather than replaces, so markers from several updates build up until the
			// next view update.
			_storedUpdateViewParam += param;
		}

		protected virtual void OnUIMainUIButtonClick()
		{
			// Clicks are ignored while loading or when the task isn't running; otherwise the task
			// pauses itself and starts or resumes MainSceneUITask.
			if(_blockUIInput)
				return;

			if(state != TaskState.Running)
				return;

			PMCommonUtility.PlaySoundWithID("CancelButton");
			OnUserGuideEnd();
			Pause();
			UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name);
			return;
		}

		protected virtual void OnUserGuideEnd(){}

		public void BlockUIInput()
		{
			_blockUIInput = true;
		}

		public void UnblockUIInput()
		{
			_blockUIInput = false;
		}

		/// <summary>
		/// Finds or creates the task's layer (_uiLayer) and subscribes the handler to its events.
		/// </summary>
		protected abstract void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished);

		protected abstract bool IsNeedReloadDynamicRes();

		protected abstract bool IsNeedUpdateDynamicDataCache();
	}
}

//UITaskBase END
