/*
 * Shows the result of a multi-run level sweep and, if the player gained levels across the runs,
 * follows it with a level-up dialog. A caller fills the task through SetupForStart before starting
 * it. The task then loads two layers, the sweep result and the level-up dialog, and builds the
 * view only once both are loaded. Confirming the result either stops the task or swaps in the
 * level-up layer, whose own buttons end the task or jump to the main scene. Both stopping and
 * pausing run the callback passed to SetupForStart.
 */
using UnityEngine;
using System.Collections.Generic;

using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;


namespace Quaterex.ProjectM.Tasks
{
    public class PveInstanceLeveSweepResultUITask : UITaskBase
    {
        protected SweepMsgUIController _baseController
        {
            get { return _uiCtrl as SweepMsgUIController; }
            set { _uiCtrl = value; }
        }

        /// <summary>
        /// Second layer, loaded together with _uiLayer but pushed on the stack only when a level-up
        /// is shown; OnStop destroys it.
        /// </summary>
        private LavaScreenLayer _levelUpDlgLayer;
        private ExpressLevelUpUIController _levelUpDlgController;

        private List<ProFightDropInfo> _fightInfoList = new List<ProFightDropInfo>();
        private string _levelName;
        private string _mode;
        private string _srcTaskName;
        /// <summary>
        /// Lowest starting level and highest ending level over all sweep runs, set by
        /// SetupForStart; OnConfirmButtonClick compares them to decide whether the level-up dialog
        /// is needed.
        /// </summary>
        private int _oldPlayerLevel;
        private int _newPlayerLevel;

        private System.Action _onTaskEndAction;

        public PveInstanceLeveSweepResultUITask()
            : base(typeof(PveInstanceLeveSweepResultUITask).Name)
        {
        }

        /// <summary>
        /// Copies the runs instead of keeping the caller's list, and always selects the multi-sweep
        /// mode. Example: runs going 10→11 and 11→12 give _oldPlayerLevel 10 and _newPlayerLevel
        /// 12, so the dialog later covers both gains at once.
        /// </summary>
        public void SetupForStart(List<ProFightDropInfo> fightInfoList, string levelName, string srcTaskName, System.Action onTaskEndAction = null)
        {
            _fightInfoList.Clear();
            _fightInfoList.AddRange(fightInfoList);
            _levelName = levelName;
            _mode = "SweepMulti";
            _srcTaskName = srcTaskName;

            // With an empty list these seeds are never replaced, which leaves old at int.MaxValue
            // and new at 0 and sends a later confirm click into the exception branch.
            int minOrgLevel = int.MaxValue;
            int maxNewLevel = 0;
            foreach (ProFightDropInfo info in fightInfoList)
            {
                if (info.OrgPlayerLevel < minOrgLevel)
                {
                    minOrgLevel = info.OrgPlayerLevel;
                }
                if (info.NewPlayerLevel > maxNewLevel)
                {
                    maxNewLevel = info.NewPlayerLevel;
                }
            }
            _oldPlayerLevel = minOrgLevel;
            _newPlayerLevel = maxNewLevel;
            _onTaskEndAction = onTaskEndAction;
        }

        protected override void OnStop()
        {
            // The controller is cleared and dropped so that a later restart looks it up again in
            // OnLoadResComplete.
            if (_levelUpDlgController != null)
            {
                _levelUpDlgController.ClearContext();
                _levelUpDlgController = null;
            }

            SceneManager sceneManager = SceneManager.instance;

            // Only the level-up layer is destroyed here; _uiLayer is not touched in this method.
            sceneManager.DestroyLayer(_levelUpDlgLayer);

            if (_onTaskEndAction != null)
            {
                _onTaskEndAction();
            }

            base.OnStop();
        }

        /// <summary>
        /// Takes the level-up layer off the stack without destroying it, and runs the end callback
        /// as OnStop does.
        /// </summary>
        protected override void OnPause()
        {  
            SceneManager sceneManager = SceneManager.instance;

            sceneManager.RemoveFromStack(_levelUpDlgLayer);

            if (_onTaskEndAction != null)
            {
                _onTaskEndAction();
            }

            base.OnPause();
        }

        /// <summary>
        /// Both layers subscribe the same handler, so OnLayerLoadFinished receives events from
        /// either one and tells them apart by layer name.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneManager = SceneManager.instance;

            _uiLayer = sceneManager.FindOrCreateLayer("PveInstanceLeveSweepResultUI",
                                                      ScreenLayerType.UI,
                                                      ResourcePathHelper.GetResPath("PveInstanceLeveSweepResultUI"));
            _uiLayer.events += OnLayerLoadFinished;

            _levelUpDlgLayer = sceneManager.FindOrCreateLayer("ExpressLevelUpUI",
                                                      ScreenLayerType.UI,
                                                      ResourcePathHelper.GetResPath("ExpressLevelUpUI"));
            _levelUpDlgLayer.events += OnLayerLoadFinished;


        }

        protected override void UpdateDynamicDataCacheImpl()
        {
        }

        /// <summary>
        /// Gathers each distinct, non-empty atlas used by any dropped item across all runs, so
        /// those sprites are loaded before the view is filled; the sprite name and fragment flag
        /// are not used here.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (ProFightDropInfo dropInfo in _fightInfoList)
            {
                foreach (ProDropItemInfo itemInfo in dropInfo.ItemDrop)
                {
                    string atlasName = null;
                    string spriteName = null;
                    bool isFragment = false;
                    PlayerContext.GetDetailFromDropItemInfo(itemInfo, out atlasName, out spriteName, ref isFragment);
                    if (!string.IsNullOrEmpty(atlasName) && !spriteDict.ContainsKey(atlasName))
                    {
                        spriteDict.Add(atlasName, new SpriteInfo(atlasName));
                    }
                }
            }
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("SweepMsgBoxUITask::OnLoadResComplete");

            SceneManager sceneManager = SceneManager.instance;

            // The result layer goes on the stack first; the level-up layer stays off it until a
            // level gain is confirmed.
            sceneManager.PushStack(_uiLayer);

            // The lookup and event wiring happen only on the first load, because _baseController
            // is kept between restarts; a prefab without the controller throws.
            if (_baseController == null)
            {
                SweepMsgUIController[] uiCtrls =
                    _uiLayer.GetComponentsInChildren<SweepMsgUIController>(true);
                if (uiCtrls.Length == 0)
                {
                    throw new System.Exception("SweepMsgUIController can not find");
                }
                _baseController = uiCtrls[0];
                // Both sweep boxes share one confirm handler, so either mode reaches the same
                // level check.
                _baseController.SweepMsgTimesBox.eventOnConfirmButtonClick += OnConfirmButtonClick;
                _baseController.SweepMsg1TimeBox.eventOnConfirmButtonClick += OnConfirmButtonClick;
            }

            if (_levelUpDlgController == null)
            {
                ExpressLevelUpUIController[] levelupCtrls =
                    _levelUpDlgLayer.GetComponentsInChildren<ExpressLevelUpUIController>(true);
                if (levelupCtrls.Length == 0)
                {
                    throw new System.Exception("ExpressLevelUpUIController can not find");
                }
                _levelUpDlgController = levelupCtrls[0];
            }


            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            // Each layer unsubscribes after its own successful load, unless the task was stopped
            // in the meantime.
            if (layerName == _uiLayer.name && eventName == ScreenLayerEvent.LoadOk)
            {
                if (state != TaskState.Stopped)
                    _uiLayer.events -= OnLayerLoadFinished;
            }
            if (layerName == _levelUpDlgLayer.name && eventName == ScreenLayerEvent.LoadOk)
            {
                if (state != TaskState.Stopped)
                    _levelUpDlgLayer.events -= OnLayerLoadFinished;
            }

            // Either layer's event can arrive first; the view is built only when
            // CheckLoadResComplete sees both layers loaded.
            if (CheckLoadResComplete())
            {
                OnLoadResComplete();
            }
        }

        protected override bool CheckLoadResComplete()
        {
            // Adds the level-up layer's load state to the base check.
            return base.CheckLoadResComplete() && _levelUpDlgLayer.isLoaded;
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // "SweepOnce" shows only the first run, so the list must not be empty; "SweepMulti"
            // shows every run. Both read the sprite dictionary filled from the atlases collected
            // above.
            switch (_mode)
			{
                case "SweepOnce":
				{
					_baseController.InitMsgForOnceSweep();
                    SweepMsg1TimeBoxUIController sweepMsgOnceController = _baseController.SweepMsg1TimeBox;
		            sweepMsgOnceController.SetSweepLevelName(_levelName);
		            sweepMsgOnceController.SetDropItemInfo(_fightInfoList[0], _spriteDict);
				}
				break;
                case "SweepMulti":
				{
					_baseController.InitMsgForMultiSweep();
                    SweepMsgTimesBoxUIController sweepMsgMultiController = _baseController.SweepMsgTimesBox;
		            sweepMsgMultiController.SetSweepLevelName(_levelName);
		            sweepMsgMultiController.SetDropItemInfo(_fightInfoList, _spriteDict);
				}
				break;
                default:
				break;

			}


        }

        private void OnConfirmButtonClick()
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // The multi-run box's scroll view is stopped whichever box raised the click.
            _baseController.SweepMsgTimesBox.StopScrollViewMoveProcess();

            if (_oldPlayerLevel == _newPlayerLevel)//不升级
            {
                Stop();
            }
            else if (_newPlayerLevel > _oldPlayerLevel)//升级
            {
                // Swaps the result layer for the level-up dialog on the stack; the task keeps
                // running until a button in that dialog is used.
                SceneManager sceneManager = SceneManager.instance;

                sceneManager.RemoveFromStack(_uiLayer);
                sceneManager.PushStack(_levelUpDlgLayer);

                IEnumerable<KeyValuePair<Config.UIFunctionType, Config.ConfMainSceneUIFunctionLevelRequirement>> newFunctionEntitis = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirementMap();

                _levelUpDlgController.ShowExpressLevelUpUI(_oldPlayerLevel, _newPlayerLevel);

                // Looks for a UI function whose required level equals the player's current bjLevel
                // and that has a name. The first match switches the dialog to its new-function
                // notice, wires the main-scene button and returns, so the plain confirm handler is
                // not wired in that case. Levels passed between old and new are not checked.
                foreach (KeyValuePair<Config.UIFunctionType, Config.ConfMainSceneUIFunctionLevelRequirement> pair in newFunctionEntitis)
                {
                    if (GameClient.instance.playerContext.bjLevel == pair.Value.NeedLevel && !string.IsNullOrEmpty(pair.Value.FunctionName))
                    {
                        _levelUpDlgController.ShowNewSystemOpenUI(GameClient.instance.playerContext.bjLevel, pair.Value.FunctionName, true);
                        _levelUpDlgController.EventOnMainSceneButtonClick += OnUIMainUIButtonClick;
                        return;
                    }
                }


                _levelUpDlgController.EventOnConfirmButtonClick += OnLevelUpDlgConfirmButtonClick;
            }
            else
            {
                // Reached when the new level is below the old one, including the empty-list case
                // from SetupForStart.
                throw new System.Exception(string.Format("Sweep Level data error: newPlayerLevel = {0}, oldPlayerLevel={1}", _newPlayerLevel, _oldPlayerLevel));
            }

        }

        protected override void OnUIMainUIButtonClick()
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;
            UITaskManager uiTaskManager = UITaskManager.Instance;
            // The source task is paused before Stop, which also runs the end callback; the main
            // scene task starts last.
            uiTaskManager.PauseUITask(_srcTaskName);
            // Removing the handler keeps a later showing of the dialog from adding a second
            // subscription.
            _levelUpDlgController.EventOnMainSceneButtonClick -= OnUIMainUIButtonClick;
            PMCommonUtility.PlaySoundWithID("CancelButton");
            OnUserGuideEnd();
            Stop();
            uiTaskManager.StartUITask< MainSceneUITask>(typeof(MainSceneUITask).Name);
        }

        private void OnLevelUpDlgConfirmButtonClick()
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;

            // Unsubscribed before stopping, for the same reason as the main-scene button handler.
            _levelUpDlgController.EventOnConfirmButtonClick -= OnLevelUpDlgConfirmButtonClick;

            Stop();
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

    }



}
