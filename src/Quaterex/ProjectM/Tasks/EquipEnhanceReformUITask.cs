/*
 * Runs an equipment screen with three modes held in _mode as plain strings: "Enhance", "Reform"
 * and "ReformResult". EquipEnhanceReformUITask loads its UI layer, finds the controller once and
 * wires its button events. Each handler returns early while input is blocked or the task isn't
 * running, plays a sound and closes any pending user guide. It then either changes _mode and
 * redraws through UpdateDynamicDataToView("NoInitEquip"), or blocks input and starts one of the
 * three network tasks below. Those tasks subscribe to an ack event on playerContext, send their
 * request in StartNetWorking, record the ack and Stop, and the UI's onStop callback unblocks input
 * and acts on isSuccess or isRelogin.
 */
namespace Quaterex.ProjectM.Tasks
{
    using UnityEngine;
    using System.Collections.Generic;
    using Quaterex;
    using Quaterex.ProjectM;
    using Quaterex.ProjectM.Core;
    using Quaterex.ProjectM.Config;
    using Quaterex.ProjectM.LogicData;
    using Quaterex.ProjectM.CommonUtility;
    using Quaterex.ProjectM.ClientLogicData;
    using Debug = Quaterex.ProjectM.Debug;

    /// <summary>
    /// Screen task for one piece of equipment, given by SetupForStart; _equip, _mode and
    /// _reformResult are the state that the handlers and the redraw share.
    /// </summary>
    internal class EquipEnhanceReformUITask : UITaskBase
    {
        /// <summary>
        /// The reform item id is read from config once, here; the Reform and ReformResult redraws
        /// use it to count how many of that item the player holds.
        /// </summary>
        public EquipEnhanceReformUITask()
            : base(typeof(EquipEnhanceReformUITask).Name)
        {
            _reformItemId = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.EquipReformNeedItemId).Value;
        }
        /// <summary>
        /// Holds the callbacks queued when a user guide is launched; OnUserGuideEnd runs and clears
        /// them, while OnStop and OnPause clear them without running them, so a guide queued on one
        /// visit can't act on a later one.
        /// </summary>
        private event System.Action eventOnUserGuideEnd;
        /// <summary>
        /// Must be called before the task starts, since CollectAllSpriteForLoadDynamicRes reads
        /// _equip and the redraw switches on _mode; both actions may be null, and a mode string
        /// other than the three known ones skips the mode-specific refresh.
        /// </summary>
        public void SetupForStart(
            string mode,
            ClientEquipInfo equipInfo,
            System.Action returnAction = null,
            System.Action mainUIButtonClickAction = null)
        {
            _mode = mode;
            _equip = equipInfo;
            _returnAction = returnAction;
            _mainUIButtonClickAction = mainUIButtonClickAction;
        }
        protected override bool OnStart()
        {
            Debug.Log("EquipEnhanceReformUITask::OnStart");
            return base.OnStart();
        }
        /// <summary>
        /// Hides both enhance result popups and drops queued guide callbacks, the same cleanup
        /// OnPause does.
        /// </summary>
        protected override void OnStop()
        {
            Debug.Log("EquipEnhanceReformUITask::OnStop");
            _enhanceUICtrl.EnhanceResultCritical.Hide();
            _enhanceUICtrl.EnhanceResultNormal.Hide();
            eventOnUserGuideEnd = null;
            base.OnStop();
        }
        protected override bool OnResume()
        {
            Debug.Log("EquipEnhanceReformUITask::OnResume");
            return base.OnResume();
        }
        protected override void OnPause()
        {
            Debug.Log("EquipEnhanceReformUITask::OnPause");
            _enhanceUICtrl.EnhanceResultCritical.Hide();
            _enhanceUICtrl.EnhanceResultNormal.Hide();
            eventOnUserGuideEnd = null;
            base.OnPause();
        }
        /// <summary>
        /// Pushes the layer onto the scene stack, then does a full redraw (empty param, so
        /// InitWithEquip runs) and unblocks input; the controller lookup and event wiring happen
        /// only while _enhanceUICtrl is still null, so reloading doesn't subscribe handlers a
        /// second time.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            Debug.Log("EquipEnhanceReformUITask::OnLoadResComplete");
            SceneManager.instance.PushStack(_uiLayer);
            if (_enhanceUICtrl == null)
            {
                EquipEnhanceReformUIController[] ctrls =
                    _uiLayer.GetComponentsInChildren<EquipEnhanceReformUIController>(true);
                if (ctrls.Length == 0)
                {
                    // The loaded prefab must contain an EquipEnhanceReformUIController somewhere
                    // under the layer, inactive children included; otherwise loading fails here.
                    throw new System.Exception("EquipEnhanceReformUIController can not find");
                }
                // If several controllers are found, only the first is used.
                _enhanceUICtrl = ctrls[0];
                _enhanceUICtrl.EventOnMainUIButtonClick += OnUIMainUIButtonClick;
                _enhanceUICtrl.EventOnReturnButtonClick += OnReturnButtonClick;
                _enhanceUICtrl.EventOnEnhaceTabClick += OnEnhaceTabClick;
                _enhanceUICtrl.EventOnAutoEnhaceButtonClick += OnAutoEnhaceButtonClick;
                _enhanceUICtrl.EventOnEnhaceButtonClick += OnEnhaceButtonClick;
                _enhanceUICtrl.EventOnReformTabClick += OnReformTabClick;
                _enhanceUICtrl.EventOnReform1ButtonClick += OnReform1ButtonClick;
                _enhanceUICtrl.EventOnReform5ButtonClick += OnReform5ButtonClick;
                _enhanceUICtrl.EventOnAcceptButtonClick += OnAcceptButtonClick;
                _enhanceUICtrl.EventOnGiveUpButtonClick += OnGiveUpButtonClick;
            }
            UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();
        }
        protected override void StartLoadLayerRes(
            ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sm = SceneManager.instance;
            // One layer, "EquipEnhanceReformUI", built from a single resource path;
            // OnLayerLoadFinished is hooked to the layer's events so the base class learns when
            // loading ends.
            _uiLayer = sm.FindOrCreateLayer(
                "EquipEnhanceReformUI",
                ScreenLayerType.UI,
                new string[1] { 
                    ResourcePathHelper.GetResPath("EquipEnhanceReformUI")
                }
            );
            _uiLayer.events += OnLayerLoadFinished;
        }
        protected override void OnLayerLoadFinished(
            string layerName,
            string eventName,
            string param)
        {
            Debug.Log("EquipEnhanceReformUITask::OnLayerLoadFinished");
            base.OnLayerLoadFinished(layerName, eventName, param);
        }
        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }
        /// <summary>
        /// Only the equipment's icon sprite is requested, keyed by its IconRes path; Dictionary.Add
        /// throws if that key is already in spriteDict.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(
            Dictionary<string, SpriteInfo> spriteDict)
        {
            SpriteInfo equipIconInfo = new SpriteInfo(_equip.ConfEquipInfo.IconRes);
            spriteDict.Add(_equip.ConfEquipInfo.IconRes, equipIconInfo);
        }
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }
        /// <summary>
        /// A param containing "NoInitEquip" skips InitWithEquip, so in-screen handlers redraw only
        /// the mode-dependent parts; the empty param from OnLoadResComplete rebuilds the equipment
        /// view too.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            Debug.Log("EquipEnhanceReformUITask::UpdateDynamicDataToView");

            if (!param.Contains("NoInitEquip"))
            {
                _enhanceUICtrl.InitWithEquip(_equip, _spriteDict);
            }

            // SwitchMode runs only when the controller's current mode differs from _mode; for
            // example Reform to ReformResult after a reform ack switches it, while a repeated
            // Enhance redraw doesn't.
            if (_enhanceUICtrl.Mode != _mode)
            {
                _enhanceUICtrl.SwitchMode(_mode);
            }

            switch (_mode)
            {
                case "Enhance":
                    _enhanceUICtrl.UpdateEnhanceInfo(GameClient.instance.playerContext.gameMoney);
                    break;

                case "Reform":
                    // Both Reform views show the player's count of the reform item, cast to int,
                    // along with gold; the Enhance view is given gameMoney instead.
                    _enhanceUICtrl.UpdateReformDownPart((int)GameClient.instance.playerContext.GetItemCountById(_reformItemId), GameClient.instance.playerContext.goldMoney);
                    _enhanceUICtrl.UpdateReformProperty();
                    break;

                case "ReformResult":
                    _enhanceUICtrl.UpdateReformDownPart((int)GameClient.instance.playerContext.GetItemCountById(_reformItemId), GameClient.instance.playerContext.goldMoney);
                    // _reformResult is stored by the reform ack callback before it sets this mode
                    // and redraws.
                    _enhanceUICtrl.SetReformResult(_reformResult);
                    break;

                default:
                    break;
            }

            ConfUserGuideData confUserGuideData;

            // The guide location is looked up by this task's type name; a guide fires here only
            // when its config says it activates on UI loading.
            confUserGuideData =
                UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(EquipEnhanceReformUITask).Name));

            if(null != confUserGuideData && confUserGuideData.IsActivateByUILoading)
            {

                // While the guide runs it may block and unblock this task's input through these
                // two callbacks, which gates every button handler.
                UserGuideUITask.LaunchUserGuide(
                    confUserGuideData,
                    null,
                    delegate()
                    {
                        BlockUIInput();
                    },
                    delegate()
                    {
                        UnblockUIInput();
                    }
                );

                // Queues a pause of the guide task for the next OnUserGuideEnd; since this runs on
                // every redraw, one such callback is added per redraw until one is consumed.
                eventOnUserGuideEnd += delegate()
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }

        /// <summary>
        /// Pauses this task before invoking the caller's return action, so that action runs with
        /// this screen already paused; with no action the screen only pauses.
        /// </summary>
        private void OnReturnButtonClick()
        {
            Debug.Log("EquipEnhanceReformUITask::OnReturnButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CancelButton");
            
            OnUserGuideEnd();

            if (_returnAction != null)
            {
                Pause();
                _returnAction.Invoke();
            }
            else
            {
                Pause();
            }
        }
        /// <summary>
        /// The extra main-button action runs at most once: it is cleared after use, so later
        /// main-button clicks skip it unless SetupForStart supplies a new one. The task then pauses
        /// and starts MainSceneUITask.
        /// </summary>
        protected override void OnUIMainUIButtonClick()
        {
            if (_blockUIInput)
            {
                return;
            }
            if (state != TaskState.Running)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("CancelButton");
            
            OnUserGuideEnd();
            
            if (_mainUIButtonClickAction != null)
            {
                _mainUIButtonClickAction.Invoke();
                _mainUIButtonClickAction = null;
            }
            Pause();
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, null);
        }
        private void OnEnhaceTabClick()
        {
            Debug.Log("EquipEnhanceReformUITask::OnEnhaceTabClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("CommonButton");
            
            OnUserGuideEnd();
            
            // The sound and guide step still run before this early return when Enhance is already
            // showing.
            if (_mode == "Enhance")
            {
                return;
            }

            _mode = "Enhance";
            UpdateDynamicDataToView("NoInitEquip");
        }
        private void OnAutoEnhaceButtonClick()
        {
            Debug.Log("EquipEnhanceReformUITask::OnAutoEnhaceButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("CommonButton");
            
            OnUserGuideEnd();
            
            // CheckEnhanceable returns 0 when the equipment can be enhanced; any other code is
            // turned into a message by GetReasonFormCheckEnhanceable and nothing is sent.
            int ret = _equip.CheckEnhanceable();

            if (ret != 0)
            {
                TipsBoxTask.Show(_equip.GetReasonFormCheckEnhanceable(ret), TipsBoxTask.BoxType.OnlyConfirmButton);
                return;
            }

            // Input stays blocked until the net task stops; the onStop callback unblocks it first,
            // whatever the outcome.
            BlockUIInput();
            // Auto enhance and single enhance differ only in this true flag, which StartNetWorking
            // forwards to playerContext.OnEquipEnhance.
            EquipEnhanceNetTask task = new EquipEnhanceNetTask(_equip, true);
            task.onStop += delegate(Task t)
            {
                UnblockUIInput();
                EquipEnhanceNetTask retTask = t as EquipEnhanceNetTask;
                // On success the screen redraws with new values, then shows the result animation
                // and popups; isRelogin picks the relogin message, and any other failure shows the
                // generic one.
                if (retTask.isSuccess)
                {
                    PMCommonUtility.PlaySoundWithID("EquipEnhance");
                    UpdateDynamicDataToView("NoInitEquip");
                    _enhanceUICtrl.StartEnhanceResult(retTask.EnhanceLevelInc, retTask.HPInc, retTask.AttackInc);
                    EnhaceSucces(retTask);
                }
                else if (retTask.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
            };
            task.Start();
        }
        /// <summary>
        /// Same flow as OnAutoEnhaceButtonClick, with the net task's auto flag false.
        /// </summary>
        private void OnEnhaceButtonClick()
        {
            Debug.Log("EquipEnhanceReformUITask::OnEnhaceButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();
            
            int ret = _equip.CheckEnhanceable();

            if (ret != 0)
            {
                TipsBoxTask.Show(_equip.GetReasonFormCheckEnhanceable(ret), TipsBoxTask.BoxType.OnlyConfirmButton);
                return;
            }

            BlockUIInput();
            EquipEnhanceNetTask task = new EquipEnhanceNetTask(_equip, false);
            task.onStop += delegate(Task t)
            {
                UnblockUIInput();
                EquipEnhanceNetTask retTask = t as EquipEnhanceNetTask;
                if (retTask.isSuccess)
                {
                    PMCommonUtility.PlaySoundWithID("EquipEnhance");
                    UpdateDynamicDataToView("NoInitEquip");
                    _enhanceUICtrl.StartEnhanceResult(retTask.EnhanceLevelInc, retTask.HPInc, retTask.AttackInc);
                    EnhaceSucces(retTask);
                }
                else if (retTask.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
            };
            task.Start();
        }
        /// <summary>
        /// Reform is gated by the player's level: with NeedLevel 20, a bjLevel of 19 shows
        /// LowerLevelInfo and leaves _mode as it was, while 20 passes. Unlike the Enhance tab there
        /// is no early return, so clicking while in ReformResult returns to the plain Reform view.
        /// </summary>
        private void OnReformTabClick()
        {
            Debug.Log("EquipEnhanceReformUITask::OnReformTabClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            ConfMainSceneUIFunctionLevelRequirement requirement =
                LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(
                    UIFunctionType.EquipReform
                );
            if (GameClient.instance.playerContext.bjLevel
                < requirement.NeedLevel)
            {
                TipsBoxTask.Show(
                    requirement.LowerLevelInfo,
                    TipsBoxTask.BoxType.OnlyConfirmButton
                );
                return;
            }

            _mode = "Reform";
            UpdateDynamicDataToView("NoInitEquip");
        }
        private void OnReform1ButtonClick()
        {
            Debug.Log("EquipEnhanceReformUITask::OnReform1ButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            
            OnUserGuideEnd();
            
            // The reform count (1 here) and the advance option currently chosen on the controller
            // are both checked before any request, and the same values go into the net task.
            int ret = _equip.CheckReformable(1, _enhanceUICtrl.IsAdvanceReform());

            if (ret != 0)
            {
                TipsBoxTask.Show(_equip.GetReasonFromCheckReformable(ret), TipsBoxTask.BoxType.OnlyConfirmButton);
                return;
            }

            BlockUIInput();
            EquipReformNetTask task = new EquipReformNetTask(_equip, 1, _enhanceUICtrl.IsAdvanceReform());
            task.onStop += delegate(Task t)
            {
                UnblockUIInput();
                EquipReformNetTask retTask = t as EquipReformNetTask;
                // _mode and _reformResult must be set before the redraw, because the ReformResult
                // branch of the redraw reads _reformResult.
                if (retTask.isSuccess)
                {
                    _mode = "ReformResult";
                    // ReformInfo may still be null if the ack carried no ReformProperty.
                    _reformResult = retTask.ReformInfo;
                    UpdateDynamicDataToView("NoInitEquip");
                    _enhanceUICtrl.StartReformResult();
                }
                else if (retTask.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
            };
            task.Start();
        }
        /// <summary>
        /// Same flow as OnReform1ButtonClick with a count of 5, used both for CheckReformable and
        /// for the request.
        /// </summary>
        private void OnReform5ButtonClick()
        {
            Debug.Log("EquipEnhanceReformUITask::OnReform5ButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            int ret = _equip.CheckReformable(5, _enhanceUICtrl.IsAdvanceReform());

            if (ret != 0)
            {
                TipsBoxTask.Show(_equip.GetReasonFromCheckReformable(ret), TipsBoxTask.BoxType.OnlyConfirmButton);
                return;
            }

            BlockUIInput();
            EquipReformNetTask task = new EquipReformNetTask(_equip, 5, _enhanceUICtrl.IsAdvanceReform());
            task.onStop += delegate(Task t)
            {
                UnblockUIInput();
                EquipReformNetTask retTask = t as EquipReformNetTask;
                if (retTask.isSuccess)
                {
                    _mode = "ReformResult";
                    _reformResult = retTask.ReformInfo;
                    UpdateDynamicDataToView("NoInitEquip");
                    _enhanceUICtrl.StartReformResult();
                }
                else if (retTask.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
            };
            task.Start();
        }
        /// <summary>
        /// Sends a save request without arguments; on success it returns to Reform mode, redraws
        /// and plays the reform effect. Because the save ack handler always sets isSuccess, a
        /// received ack always takes the success branch here.
        /// </summary>
        private void OnAcceptButtonClick()
        {
            Debug.Log("EquipEnhanceReformUITask::OnAcceptButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("CommonButton");
            
            OnUserGuideEnd();
            
            BlockUIInput();
            EquipReformSaveNetTask task = new EquipReformSaveNetTask();
            task.onStop += delegate(Task t)
            {
                UnblockUIInput();
                EquipReformSaveNetTask retTask = t as EquipReformSaveNetTask;
                if (retTask.isSuccess)
                {
                    _mode = "Reform";
                    UpdateDynamicDataToView("NoInitEquip");
                    ShowReformEffect(_enhanceUICtrl.EquipEnhanceReformEffectPrefab);
                }
                else if (retTask.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, TipsBoxTask.BoxType.OnlyConfirmButton);
                }
            };
            task.Start();
        }

        /// <summary>
        /// An EnhanceLevelInc of 1 or less shows the normal popup and hides the critical one; more
        /// than 1, for example +3, shows the critical popup instead. SetValue takes attack, HP,
        /// level, unlike StartEnhanceResult's level, HP, attack order.
        /// </summary>
        private void EnhaceSucces(EquipEnhanceNetTask retTask)
        {
            ShowEnhanceEffect(_enhanceUICtrl.EquipEnhanceEffectPrefab);
            _enhanceUICtrl.EnhanceResultRoot.gameObject.SetActive(true);
            if (retTask.EnhanceLevelInc <= 1)
            {
                _enhanceUICtrl.EnhanceResultNormal.SetValue(retTask.AttackInc, retTask.HPInc, retTask.EnhanceLevelInc);
                _enhanceUICtrl.EnhanceResultCritical.Hide();
            }
            else
            {
                _enhanceUICtrl.EnhanceResultNormal.Hide();
                _enhanceUICtrl.EnhanceResultCritical.SetValue(retTask.AttackInc, retTask.HPInc, retTask.EnhanceLevelInc);
            }
        }
        /// <summary>
        /// The effect prefab is instantiated under EquipEnhanceEffectRoot the first time only and
        /// reused on later enhances.
        /// </summary>
        private void ShowEnhanceEffect(GameObject EffectPrefab)
        {
            if (EnhanceEffectGameObject == null)
            {
                EnhanceEffectGameObject = NGUITools.AddChild(_enhanceUICtrl.EquipEnhanceEffectRoot, EffectPrefab);
            }
            UpdateEffect(EnhanceEffectGameObject);
        }
        /// <summary>
        /// Keeps its own cached instance, separate from the enhance effect, but under the same
        /// EquipEnhanceEffectRoot.
        /// </summary>
        private void ShowReformEffect(GameObject ReformEffectPrefab)
        {
            if (ReformEffectGameObject == null)
            {
                ReformEffectGameObject = NGUITools.AddChild(_enhanceUICtrl.EquipEnhanceEffectRoot, ReformEffectPrefab);
            }
            UpdateEffect(ReformEffectGameObject);
        }
        /// <summary>
        /// Finds the ParticleSystem on the object itself or else in its children; a stopped effect
        /// just plays, while a running one is stopped and played again so it restarts from the
        /// beginning. The true arguments include child particle systems.
        /// </summary>
        private void UpdateEffect(GameObject EffectGameObject)
        {
            ParticleSystem effect = EffectGameObject.GetComponent<ParticleSystem>();
            if (effect == null)
            {
                effect = EffectGameObject.GetComponentInChildren<ParticleSystem>();
            }
            if (effect.isStopped)
            {
                effect.Play(true);
            }
            else
            {
                effect.Stop(true);
                effect.Play(true);
            }
        }

        /// <summary>
        /// Returns to the Reform view without sending anything, so the shown result is discarded on
        /// screen; _reformResult keeps its value until the next reform ack.
        /// </summary>
        private void OnGiveUpButtonClick()
        {
            Debug.Log("EquipEnhanceReformUITask::OnGiveUpButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("CommonButton");
            
            OnUserGuideEnd();
            
            _mode = "Reform";
            UpdateDynamicDataToView("NoInitEquip");
        }
        /// <summary>
        /// Runs and clears any queued callbacks first, which pauses the current guide task, then
        /// may launch the next guide if this location's config says it activates on a UI click,
        /// queueing another pause. Each accepted button click calls this after its input checks.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (null != eventOnUserGuideEnd)
            {
                eventOnUserGuideEnd.Invoke();
                eventOnUserGuideEnd = null;
            }

            ConfUserGuideData confUserGuideData;

            confUserGuideData =
                UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(EquipEnhanceReformUITask).Name));

            if (null != confUserGuideData && confUserGuideData.IsActivateByUIClicked)
            {

                UserGuideUITask.LaunchUserGuide(
                    confUserGuideData,
                    null,
                    delegate()
                    {
                        BlockUIInput();
                    },
                    delegate()
                    {
                        UnblockUIInput();
                    }
                );

                eventOnUserGuideEnd += delegate()
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }
        /// <summary>
        /// Typed view of the base class's _uiCtrl; the "as" cast yields null if _uiCtrl holds
        /// another controller type.
        /// </summary>
        protected EquipEnhanceReformUIController _enhanceUICtrl { get { return _uiCtrl as EquipEnhanceReformUIController; } set { _uiCtrl = value; } }

        /// <summary>
        /// One of "Enhance", "Reform" or "ReformResult"; changed by the tab, reform, accept and
        /// give-up handlers and read by the redraw.
        /// </summary>
        private string _mode;
        private ClientEquipInfo _equip;
        private System.Action _returnAction;
        private System.Action _mainUIButtonClickAction;
        private int _reformItemId;
        /// <summary>
        /// Last reform result from the server, shown only in ReformResult mode.
        /// </summary>
        private EquipReformPropertyInfo _reformResult;
        /// <summary>
        /// Cached effect instances, created on first use by ShowEnhanceEffect and ShowReformEffect.
        /// </summary>
        private GameObject EnhanceEffectGameObject;
        private GameObject ReformEffectGameObject;
    }

    /// <summary>
    /// 装备强化网络交互
    /// </summary>
    internal class EquipEnhanceNetTask : NetworkTransactionTask
    {
        #region Property

        /// <summary>
        /// 返回
        /// </summary>
        public Protocol.EquipEnhanceAck Msg { get; private set; }

        /// <summary>
        /// 装备等级提升
        /// </summary>
        public int EnhanceLevelInc { get; private set; }

        /// <summary>
        /// 装备生命值变化
        /// </summary>
        public int HPInc { get; private set; }

        /// <summary>
        /// 装备攻击力变化
        /// </summary>
        public int AttackInc { get; private set; }

        #endregion

        #region Method

        /// <summary>
        /// Stores the equipment and the auto flag for StartNetWorking.
        /// </summary>
        public EquipEnhanceNetTask(ClientLogicData.ClientEquipInfo equipInfo, bool isAuto)
            : base(
                typeof(EquipEnhanceNetTask).Name,
                0,
                10.0f,
                false,
                null)
        {
            _equipInfo = equipInfo;
            _isAuto = isAuto;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // The ack handler is added after the base registration and removed before the base
            // unregistration, in mirrored order.
            GameClient.instance.playerContext.EventOnEquipEnhanceAck += OnEquipEnhanceAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnEquipEnhanceAck -= OnEquipEnhanceAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // The request names the equipment by InstanceId and passes the auto flag.
            GameClient.instance.playerContext.OnEquipEnhance(_equipInfo.InstanceId, _isAuto);
        }

        #endregion

        #region Network Event
        /// <summary>
        /// A Result of 0 marks success; the level, HP and attack increments are copied so the UI's
        /// onStop callback can read them after Stop.
        /// </summary>
        void OnEquipEnhanceAck(Protocol.EquipEnhanceAck msg, int enhanceLevelInc, int hpInc, int attackInc)
        {
            Debug.Log("EquipEnhanceNetTask::OnEquipEnhanceAck");
            this.isSuccess = msg.Result == 0;
            this.Msg = msg;
            this.EnhanceLevelInc = enhanceLevelInc;
            this.HPInc = hpInc;
            this.AttackInc = attackInc;

            this.Stop();
        }
        #endregion

        #region Member
        private ClientEquipInfo _equipInfo;
        private bool _isAuto;
        #endregion
    }

    /// <summary>
    /// 装备洗练网络交互
    /// </summary>
    internal class EquipReformNetTask : NetworkTransactionTask
    {
        #region Property

        /// <summary>
        /// 返回
        /// </summary>
        public Protocol.EquipReformAck Msg { get; private set; }
        
        /// <summary>
        /// 洗练出的新属性
        /// </summary>
        public EquipReformPropertyInfo ReformInfo { get; private set; }

        #endregion

        #region Method

        /// <summary>
        /// Stores the equipment, the reform count and the advance flag for StartNetWorking.
        /// </summary>
        public EquipReformNetTask(ClientLogicData.ClientEquipInfo equipInfo, int count, bool isAdvance)
            : base(
                typeof(EquipReformNetTask).Name,
                0,
                10.0f,
                false,
                null)
        {
            _equipInfo = equipInfo;
            _count = count;
            _isAdvance = isAdvance;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnEquipReformAck += OnEquipReformAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnEquipReformAck -= OnEquipReformAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // The advance flag picks the lock type sent: ELT_Advance when true, ELT_Normal when
            // false.
            GameClient.instance.playerContext.OnEquipReform(_equipInfo.InstanceId, _isAdvance ? Protocol.EquipLockType.ELT_Advance : Protocol.EquipLockType.ELT_Normal, _count);
        }

        #endregion

        #region Network Event

        /// <summary>
        /// A Result of 0 marks success; ReformInfo is built only when the ack has a ReformProperty,
        /// copying its HP, Attack, DamageRecvAdd and DamageAdd, and otherwise keeps its previous
        /// value.
        /// </summary>
        void OnEquipReformAck(Protocol.EquipReformAck msg)
        {
            Debug.Log("EquipReformNetTask::OnEquipReformAck");
            this.isSuccess = msg.Result == 0;
            this.Msg = msg;

            if (msg.ReformProperty != null)
            {
                ReformInfo = new EquipReformPropertyInfo();
                ReformInfo.HP = msg.ReformProperty.HP;
                ReformInfo.Attack = msg.ReformProperty.Attack;
                ReformInfo.DamageRecvAdd = msg.ReformProperty.DamageRecvAdd;
                ReformInfo.DamageAdd = msg.ReformProperty.DamageAdd;
            }

            this.Stop();
        }

        #endregion

        #region Member
        private ClientEquipInfo _equipInfo;
        private int _count;
        private bool _isAdvance;
        #endregion
    }

    /// <summary>
    /// 装备洗练保存
    /// </summary>
    internal class EquipReformSaveNetTask : NetworkTransactionTask
    {
        #region Property

        /// <summary>
        /// 返回
        /// </summary>
        public Protocol.EquipReformSaveResultAck Msg { get; private set; }

        #endregion

        #region Method

        /// <summary>
        /// Takes no equipment or options; the save request carries no arguments.
        /// </summary>
        public EquipReformSaveNetTask()
            : base(
                typeof(EquipReformSaveNetTask).Name,
                0,
                10.0f,
                false,
                null)
        {
            
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnEquipReformSaveResultAck += OnEquipReformSaveResultAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnEquipReformSaveResultAck -= OnEquipReformSaveResultAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // Sends the save request through playerContext; the ack arrives through the event
            // registered above.
            GameClient.instance.playerContext.OnEquipReformSave();
        }

        #endregion

        #region Network Event

        /// <summary>
        /// isSuccess is set to true for any ack received, without checking the message, and the
        /// message is stored for callers.
        /// </summary>
        void OnEquipReformSaveResultAck(Protocol.EquipReformSaveResultAck msg)
        {
            Debug.Log("EquipReformSaveNetTask::OnEquipReformSaveResultAck");
            this.isSuccess = true;
            this.Msg = msg;

            this.Stop();
        }

        #endregion
    }
}
