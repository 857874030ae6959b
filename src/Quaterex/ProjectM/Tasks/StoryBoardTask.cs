/*
 * Plays a chain of story panels read from config, starting at a given id, and advances one panel
 * per click. SetupForStart loads the chain and resets the position, and
 * CollectAllSpriteForLoadDynamicRes queues each panel's icon sprite. OnLoadResComplete shows the
 * panel at the current position. After the last panel a click stops the task, and OnStop raises
 * OnStoryEndEvent once and clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.Tasks
{
    public class StoryBoardTask : UITaskBase
    {
        protected StoryBoardUIController _storyBoardUiCtrl
        {
            get { return _uiCtrl as StoryBoardUIController; }
            set { _uiCtrl = value; }
        }
        protected int _startStoryBoardId { get; set; }
        /// <summary>
        /// Panels in play order; OnLoadResComplete reads the current index, starting at 0, so the
        /// list must not be empty.
        /// </summary>
        List<ConfStoryBoard> _storyBoardList; 

        /// <summary>
        /// Position in _storyBoardList; SetupForStart sets it to 0 and only OnStoryBoardClick
        /// advances it.
        /// </summary>
        private int _currentStoryBoardIndex;

        public StoryBoardTask() : base(typeof(StoryBoardTask).Name)
        {

        }

        /// <summary>
        /// Must run before the task starts, since sprite collection and the first display both read
        /// the loaded list.
        /// </summary>
        public void SetupForStart(int _storyBoardId)
        {
            _startStoryBoardId = _storyBoardId;
            _currentStoryBoardIndex = 0;
            _storyBoardList = (LogicDataHelper.ConfigDataLoader as Quaterex.ProjectM.ConfigDataLoader.ClientConfigDataLoader).GetStoryBoardListWithStartId(_startStoryBoardId);
        }

        protected override bool OnStart()
        {
            Debug.Log("StoryBoardTask::OnStart");
            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("StoryBoardTask::OnStop");
            base.OnStop();
            if (OnStoryEndEvent != null)
            {
                OnStoryEndEvent();
                OnStoryEndEvent = null;
            }
        }

        protected override bool OnResume()
        {
            Debug.Log("StoryBoardTask::OnResume");
            return base.OnResume();
        }

        protected override void OnPause()
        {
            Debug.Log("StoryBoardTask::OnPause");
            base.OnPause();
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("StoryBoardTask::OnLoadResComplete");


            // Lookup and click binding happen only while no controller is held, so the click
            // handler is bound once.
            if (_storyBoardUiCtrl == null)
            {
                StoryBoardUIController[] storyBoardUiCtrls = _uiLayer.GetComponentsInChildren<StoryBoardUIController>(true);
                if (storyBoardUiCtrls.Length == 0)
                {
                    throw new Exception("StoryBoardUIController can not find");
                }
                _storyBoardUiCtrl = storyBoardUiCtrls[0];

                _storyBoardUiCtrl.EventStoryBoardOnClick += OnStoryBoardClick;
            }

            // Depth -1 means the layer is not on the stack; the check keeps a reloaded layer from
            // being pushed twice.
            if (SceneManager.instance.GetDepthInStack(_uiLayer) == -1)
            {
                SceneManager.instance.PushStack(_uiLayer);
            }
            
            UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();
             _storyBoardUiCtrl.ShowStoryBoardUI(true);
            // The current index, not 0, is shown, so a reload after resume returns to the panel
            // the player had reached.
            _storyBoardUiCtrl.ShowStory(_storyBoardList[_currentStoryBoardIndex], _spriteDict);
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            if (_storyBoardList.Count > 0)
            {
                foreach (ConfStoryBoard storyBoard in _storyBoardList)
                {
                    if (!string.IsNullOrEmpty(storyBoard.IconSpriteInfo) &&
                        !spriteDict.ContainsKey(storyBoard.IconSpriteInfo))
                    {
                        spriteDict.Add(storyBoard.IconSpriteInfo, new SpriteInfo(storyBoard.IconSpriteInfo));
                        // The path is still added when it ends in '_'; only the record id is
                        // logged.
                        if (storyBoard.IconSpriteInfo[storyBoard.IconSpriteInfo.Length - 1] == '_')//处理表格中没写行角色图片的判断
                        {
                            Debug.LogError("Unvalid iconSprite on record of id = " + storyBoard.StoryBoardId);
                        }
                    }
                }
            }
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneMgr = SceneManager.instance;
            _uiLayer = sceneMgr.FindOrCreateLayer("StoryBoardUI", ScreenLayerType.UI,
                                                  ResourcePathHelper.GetResPath("StoryBoardUI"));
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("StoryBoardTask::OnLayerLoadFinished");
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

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
        }

        /// <summary>
        /// Fired once from OnStop and then set to null, so each run needs a fresh subscription.
        /// </summary>
        public event Action OnStoryEndEvent;
        public void OnStoryBoardClick()
        {
            // Example with three panels: clicks at index 0 and 1 show panels 1 and 2; at index 2
            // the test 3 > 3 fails and the task stops.
            if (_storyBoardList.Count > _currentStoryBoardIndex + 1)
            {
                _storyBoardUiCtrl.ShowStory(_storyBoardList[++_currentStoryBoardIndex], _spriteDict);
            }
            else
            {
                this.Stop();
            }
        }
    }
}
