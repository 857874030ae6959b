/*
 * Opens a shared dialog in one of two layouts and reports which button the player pressed. A
 * caller runs SetupForStart before starting the task to pick the layout, the click callback and
 * optional label texts. OnLoadResComplete hands these to the controller on every load. A click
 * pauses the dialog and then passes the button name to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using SceneManager = Quaterex.ProjectM.Core.SceneManager;
namespace Quaterex.ProjectM.Tasks
{
    public class SimpleFunctionalDlgUITask : UITaskBase
    {
        public enum FunctionalDlgType
        {
            SweepCountSelectionDlg,
            RechargeSuccessDlg
        }
        /// <summary>
        /// These defaults apply if SetupForStart is never called: the sweep-count layout, no
        /// callback and no label texts.
        /// </summary>
        FunctionalDlgType _dlgType = FunctionalDlgType.SweepCountSelectionDlg;
        Dictionary<string, string> _labelName2TextDic;            // 可以更新此控件的 labelName  和 label Text的分量键值对
        Action<string> _onButtonClick;

        protected SimpleFunctionalDlgUIController _baseController
        {
            get { return _uiCtrl as SimpleFunctionalDlgUIController; }
            set { _uiCtrl = value; }
        }

        public SimpleFunctionalDlgUITask() : base(typeof(SimpleFunctionalDlgUITask).Name)
        {

        }

        /// <summary>
        /// Values are only stored here; they take effect at the next OnLoadResComplete.
        /// </summary>
        public void SetupForStart(FunctionalDlgType type, Action<string> onButtonClick, Dictionary<string, string> labelName2TextDic = null)
        {
            _dlgType = type;
            _onButtonClick = onButtonClick;
            _labelName2TextDic = labelName2TextDic;
        }


        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneMgr = SceneManager.instance;
            _uiLayer = sceneMgr.FindOrCreateLayer("SimpleFunctionalDlgUIPrefab", ScreenLayerType.UI,
                                                  ResourcePathHelper.GetResPath("SimpleFunctionalDlgUIPrefab"));
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("SimpleFunctionalDlgUITask::OnLoadResComplete");
            SceneManager sceneMgr = SceneManager.instance;
            sceneMgr.PushStack(_uiLayer);                   // just put at top of stack.

            // The controller is looked up once, but setup below runs on every load, so new
            // SetupForStart values reach a reused dialog.
            if (_baseController == null)
            {
                SimpleFunctionalDlgUIController[] simpleFunctionalDlgUICtrls = _uiLayer.GetComponentsInChildren<SimpleFunctionalDlgUIController>(true);
                if (simpleFunctionalDlgUICtrls.Length == 0)
                {
                    throw new Exception("SimpleFunctionalDlgUIController can not find");
                }
                _baseController = simpleFunctionalDlgUICtrls[0];
            }

            _baseController.SetupDlgByType(_dlgType, OnButtonClick, _labelName2TextDic);

            UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();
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
        /// Ignored unless the task is running and input is unblocked. Pause runs before the
        /// callback, so the dialog is already paused when the caller's code runs; with a null
        /// callback the click only pauses it.
        /// </summary>
        private void OnButtonClick(string buttonName)
        {
            if (state != TaskState.Running)
                return;
            if (_blockUIInput)
                return;

            Pause();
            if (_onButtonClick != null)
            {
                _onButtonClick(buttonName);
            }
        }
    }
}
