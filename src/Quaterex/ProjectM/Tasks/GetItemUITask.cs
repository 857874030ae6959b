/*
 * Shows a popup for a list of dropped items. The caller passes the list through SetupForStart
 * before starting. The task then loads the "GetItemUI" layer and gathers one sprite per distinct
 * icon path. When resources are ready, it binds the controller once, pushes the layer onto the
 * scene stack, fills the view and unblocks input. Clicking confirm or the background runs any
 * queued guide-end actions and pauses the task. A user guide can be launched when the view fills
 * and again on click. Each launch queues a pause of the guide task in eventOnUserGuideEnd.
 * Stopping or pausing discards anything still queued.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.Tasks
{
    internal class GetItemUITask : UITaskBase
    {
        /// <summary>
        /// Holds actions that run once at the next OnUserGuideEnd and are then cleared. OnStop and
        /// OnPause also clear them.
        /// </summary>
        private event Action eventOnUserGuideEnd;
        /// <summary>
        /// Set by SetupForStart. It must be non-null before sprite collection, because the foreach
        /// over a null list throws NullReferenceException.
        /// </summary>
        List<ProDropItemInfo> _itemList = null;

        public GetItemUITask() : base(typeof(GetItemUITask).Name) { }

        /// <summary>
        /// Typed view of the base _uiCtrl. It yields null while _uiCtrl is unset or holds another
        /// controller type.
        /// </summary>
        protected GetItemUIController _getItemUiCtrl
        {
            get { return _uiCtrl as GetItemUIController; }
            set { _uiCtrl = value; }
        }

        public void SetupForStart(List<ProDropItemInfo> itemList)
        {
            _itemList = itemList;
        }

        protected override bool OnStart()
        {
            Debug.Log("GetItemUITask::OnStart");
            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("GetItemUITask::OnStop");
            eventOnUserGuideEnd = null;
            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("GetItemUITask::OnResume");
            return base.OnResume();

        }

        protected override void OnPause()
        {
            Debug.Log("GetItemUITask::OnPause");
            eventOnUserGuideEnd = null;
            base.OnPause();
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("GetItemUITask::OnLoadResComplete");
            // The controller is looked up and its click handlers attached only the first time.
            // Later loads reuse it, so handlers are not subscribed twice.
            if (_getItemUiCtrl == null)
            {
                var ctrlArray = _uiLayer.GetComponentsInChildren<GetItemUIController>(true);
                if (ctrlArray.Length == 0)
                    throw new Exception("GetItemUIController can not find");
                _getItemUiCtrl = ctrlArray[0];
				_getItemUiCtrl.EventOnConfirmButtonClick += OnConfirmButtonClick;
				_getItemUiCtrl.EventOnBackgroundClick += OnBackGroundClick;
            }

            // GetDepthInStack returns -1 when the layer is not in the stack. Pushing only then
            // keeps a reloaded layer from being pushed twice.
            if (SceneManager.instance.GetDepthInStack(_uiLayer) == -1)
            {
                SceneManager.instance.PushStack(_uiLayer);
            }

            UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager scm = SceneManager.instance;
			_uiLayer = scm.FindOrCreateLayer ("GetItemUI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath ("GetItemUI") });
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("GetItemUITask::OnLayerLoadFinished");
            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return false;
        }

        /// <summary>
        /// Items for which GetDetailFromDropItemInfo returns false, or which give an empty path,
        /// add no sprite. Two items sharing one icon path add a single SpriteInfo, because the
        /// ContainsKey check skips the second.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, Core.SpriteInfo> spriteDict)
        {
			foreach (var item in _itemList)
			{
				string spritePath = null;
				string itemName = null;
				bool hasStar = false;
				if (PlayerContext.GetDetailFromDropItemInfo(item, out spritePath, out itemName, ref hasStar))
				{
					if (string.IsNullOrEmpty(spritePath)) continue;
					if (!spriteDict.ContainsKey(spritePath))
					{
						SpriteInfo info = new Core.SpriteInfo(spritePath);
						spriteDict.Add(spritePath, info);
					}
				}
			}
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            _getItemUiCtrl.InitWithList(_itemList,_spriteDict);

            _getItemUiCtrl.SetGetItemUIEffect();
            // The guide is found by the location mapped from this task's name. It launches here
            // only if it is set to activate on UI loading, with callbacks that block and unblock
            // this task's input.
            ConfUserGuideData guideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(GetItemUITask).Name));
            if (guideData != null && guideData.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(guideData, null, () => BlockUIInput(), () => UnblockUIInput());
                // Queues a pause of the guide task, to run when the player clicks and
                // OnUserGuideEnd fires.
                eventOnUserGuideEnd += () => UITaskManager.Instance.PauseUITask("UserGuideUITask");
            }
        }

        private void OnConfirmButtonClick()
        {
			PMCommonUtility.PlaySoundWithID ("CommonButton");
            // Runs before Pause because OnPause empties eventOnUserGuideEnd. In the other order
            // the queued guide pause would be dropped.
            OnUserGuideEnd();
            Pause();
        }

        private void OnBackGroundClick()
        {
            OnUserGuideEnd();
            Pause();
        }

        /// <summary>
        /// First runs and clears whatever was queued. It then may launch a guide set to activate on
        /// click, which queues a new pause action.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }


            ConfUserGuideData guideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(GetItemUITask).Name));
            if (guideData != null && guideData.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(guideData, null, () => BlockUIInput(), () => UnblockUIInput());
                eventOnUserGuideEnd += () => UITaskManager.Instance.PauseUITask("UserGuideUITask");
            }
        }
    }
}
