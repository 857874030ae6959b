/*
 * Shows the mail list. On load completion it finds the controller once, shows the list, subscribes
 * to mail state updates and pushes the layer if it is not already on the stack. Each view update
 * refreshes the list and subscribes to every item's click. A click requests that mail's details,
 * opens MailDetailInfoUITask on top and, when the server reports the mail read, updates the local
 * read state. OnStop hides the list and removes the state-update subscription.
 */
using System;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;

using Debug = UnityEngine.Debug;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.Tasks
{
    class MailListUITask : UITaskBase
    {
        public MailListUITask(): base(typeof(MailListUITask).Name)
        { }

        protected override bool OnStart()
        {
            Debug.Log("MailListUITask::OnStart");

            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("MailListUITask::OnStop");

            // Hides the list and removes the handler that OnLoadResComplete added, before the base
            // stop runs.
            _mailListUiCtrl.ShowMailListUI(false);
            GameClient.instance.playerContext.EventOnMailStateUpdate -= OnMailStateUpdate;

            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("MailListUITask::OnResume");

            return base.OnResume();
        }

        protected override void OnPause()
        {
            Debug.Log("MailListUITask::OnPause");

            base.OnPause();
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("MailListUITask::OnLoadResComplete");

            if (_mailListUiCtrl == null)
            {
                MailListUIController[] _listUi = _uiLayer.GetComponentsInChildren<MailListUIController>(true);
                if (_listUi.Length == 0)
                    throw new System.Exception("MailListUIController can not find");
                else
                    _mailListUiCtrl = _listUi[0];

                // The close button is subscribed only when the controller is first found.
                _mailListUiCtrl.EventOnButtonCloseClick += OnButtonCloseClick;
            }

            _mailListUiCtrl.ShowMailListUI(true);
            // Mail state changes raised by the player context re-render the list through
            // OnMailStateUpdate.
            GameClient.instance.playerContext.EventOnMailStateUpdate += OnMailStateUpdate;

            if (SceneManager.instance.GetDepthInStack(_uiLayer) == -1)
                SceneManager.instance.PushStack(_uiLayer);

            UpdateDynamicDataToView();

            UnblockUIInput();
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager _sm = SceneManager.instance;
            _uiLayer = _sm.FindOrCreateLayer("MailListUI", ScreenLayerType.UI,
                ResourcePathHelper.GetResPath("MailListUI"));

            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("MailListUITask::OnLayerLoadFinished");

            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            // Returns false because the controller reads mail data itself in UpdateMailListUI.
            return false;
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            _mailListUiCtrl.UpdateMailListUI();

            // Item controllers exist only after UpdateMailListUI, so click handlers are attached
            // after that call.
            foreach (var _itemCtrl in _mailListUiCtrl.itemList)
            {
                _itemCtrl.EventOnMailListItemClick += OnMailListItemClick;
            }
        }

        protected MailListUIController _mailListUiCtrl
        {
            get { return _uiCtrl as MailListUIController; }
            set { _uiCtrl = value; }
        }

        /// <summary>
        /// Plays the cancel sound and stops the task. It does not check the input block.
        /// </summary>
        protected void OnButtonCloseClick()
        {
            PMCommonUtility.PlaySoundWithID("CancelButton");
            Stop();
        }

        protected void OnMailListItemClick(MailListItemController _itemCtrl)
        {
            // Ignores item clicks while input is blocked or the task is not Running, which
            // prevents a second detail request while one is pending.
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("PageButton");

            BlockUIInput();

            MailDetailInfoReqNetTask _task = new MailDetailInfoReqNetTask();
            _task.onStop += (task) =>
            {
                UnblockUIInput();

                MailDetailInfoReqNetTask _returnTask = task as MailDetailInfoReqNetTask;

                if (_returnTask.isSuccess)
                {
                    // The detail task is started on top of this list, which keeps running.
                    UITaskManager.Instance.StartUITask<MailDetailInfoUITask>(typeof(MailDetailInfoUITask).Name,
                        (mailDetailTask) =>
                        {
                            mailDetailTask.SetupForStart(_returnTask.Msg.MailInfo);
                        });

                    // Marks the mail read locally only when the brief entry says unread and the
                    // detail reply says read, then refreshes the view so the item changes. If
                    // either side is already read, nothing changes. The brief dictionary must
                    // contain the clicked id.
                    if (!GameClient.instance.playerContext.MailBriefInfoDic[_itemCtrl.MailInstanceId].IsRead
                        && _returnTask.Msg.MailInfo.IsRead)
                    {
                        GameClient.instance.playerContext.UpdateMailReadState(_itemCtrl.MailInstanceId);

                        UpdateDynamicDataToView();
                    }
                }
                else
                {
                    if (_returnTask.isRelogin)
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
                    else
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
                }
            };

            // The id is set before Start because StartNetWorking sends it.
            _task.MailInstanceId = _itemCtrl.MailInstanceId;
            _task.Start();
        }

        /// <summary>
        /// Handler for the player context's mail state event. It redraws the list.
        /// </summary>
        public void OnMailStateUpdate()
        {
            UpdateDynamicDataToView();
        }
    }
}
