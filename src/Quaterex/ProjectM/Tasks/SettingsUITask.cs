/*
 * Runs the settings screen. It loads or reuses the "SettingsUI" layer, then finds its controller
 * once the resources are in and wires the two buttons to this task. The base class drives loading
 * through StartLoadLayerRes and OnLoadResComplete. The task opts out of reloading dynamic
 * resources and refreshing the data cache.
 */
using System;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Core;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// The settings screen opened from the main screen: its return button goes back to the main
    /// screen, its return-to-login button logs out.
    /// </summary>
    class SettingsUITask : UITaskBase
    {
        /// <summary>
        /// The "as" cast gives null while _uiCtrl holds no SettingsUIController, so the null check
        /// below also covers a controller of another type.
        /// </summary>
        SettingsUIController _settingsUICtrl
        {
            get { return _uiCtrl as SettingsUIController; }
            set { _uiCtrl = value; }
        }

        public SettingsUITask() : base(typeof(SettingsUITask).Name)
        {
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            _uiLayer = SceneManager.instance.FindOrCreateLayer("SettingsUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("SettingsUI"));
            // The base class's callback is hooked to the layer, so the base class learns when the
            // layer has finished loading.
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLoadResComplete()
        {
            // Found once, so the handlers are attached once.
            if (_settingsUICtrl == null)
            {
                SettingsUIController[] ctrls = _uiLayer.GetComponentsInChildren<SettingsUIController>(true);
                if (ctrls.Length == 0)
                {
                    // A layer without the controller cannot work, so loading fails loudly here
                    // instead of leaving null handlers.
                    throw new Exception("SettingsUIController can not find");
                }
                _settingsUICtrl = ctrls[0];
                _settingsUICtrl.EventOnReturnButtonClick += OnUIMainUIButtonClick;
                _settingsUICtrl.EventOnReturnToLoginButtonClick += OnReturnToLoginButtonClick;
            }
            // The base step runs only after the handlers are attached.
            base.OnLoadResComplete();
        }

        void OnReturnToLoginButtonClick()
        {
            // Clicks are dropped while input is blocked or the task is not running, so a click
            // during a transition does not trigger a second logout.
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            LoginTask.ReturnToLogin();
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return false;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return false;
        }
    }
}
