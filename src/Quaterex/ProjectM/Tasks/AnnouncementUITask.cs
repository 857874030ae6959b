/*
 * Runs the login announcement screen as a UI task. StartLoadLayerRes finds or creates the
 * AnnouncementUI layer and listens for its load. When loading is done, OnLoadResComplete pushes
 * the layer, binds the controller and its confirm button, and fills the view. The view shows one
 * row for each announcement in the player context. Picking a row shows its content on the right,
 * and the first row tagged New is picked once by itself. Confirm clears canShowAnnouncement,
 * pauses the task and calls the callback given to SetupForStart.
 */
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

using protocol = Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// 公告UITask
    /// </summary>
    public class AnnouncementUITask : UITaskBase
    {
        //--fields
        private System.Action _onUICancelled = null;
        /// <summary>
        /// Cleared after the first New-tagged announcement is auto-selected, so that happens at
        /// most once per task instance.
        /// </summary>
        private bool showOnceAnnouncement = true;
        /// <summary>
        /// Keyed by announcement ID. A repeated ID overwrites the earlier row's entry, and
        /// OnSelectButtonClick uses this map to mark the chosen row.
        /// </summary>
        private Dictionary<int, AnnouncementItemUIController> AnnouncementItemUIControllerMap = new Dictionary<int, AnnouncementItemUIController>();
      
      
        // Instance catch GameObject for loaded pages
        private List<GameObject> announcementItemCache = new List<GameObject>();


        /// <summary>
        /// The as-cast yields null when _uiCtrl holds no AnnouncementUIController, which
        /// OnLoadResComplete treats as not yet bound.
        /// </summary>
        protected AnnouncementUIController _announcementUIController
        {
            get { return _uiCtrl as AnnouncementUIController; }
            set { _uiCtrl = value; }
        }

        public AnnouncementUITask() : base(typeof(AnnouncementUITask).Name)
        {
        }

        public void SetupForStart(System.Action onUICancelled)
        {
            _onUICancelled = onUICancelled;
        }

        protected override bool OnStart()
        {
            Debug.Log("AnnouncementUITask::OnStart");
 
            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("AnnouncementUITask::OnStop");

            base.OnStop();
        }
        protected override bool OnResume()
        {
            Debug.Log("AnnouncementUITask::OnResume");

            return base.OnResume();
        }
        protected override void OnPause()
        {
            Debug.Log("AnnouncementUITask::OnPause");

            base.OnPause();
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return false;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return false;
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            Debug.Log("AnnouncementUITask::StartLoadLayerRes");

            SceneManager scnManager = SceneManager.instance;
            _uiLayer = scnManager.FindOrCreateLayer("AnnouncementUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("AnnouncementUI"));
            // OnLayerLoadFinished removes this handler once LoadOk arrives, unless the task has
            // stopped.
            _uiLayer.events += OnLayerLoadFinished;
        }
        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("AnnouncementUITask::OnLayerLoadFinished");

            if ((layerName == _uiLayer.name) && (eventName == ScreenLayerEvent.LoadOk))
            {
                if (state != TaskState.Stopped)
                    _uiLayer.events -= OnLayerLoadFinished;
            }

            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("AnnouncementUITask::OnLoadResComplete");

            // The push runs on every load completion, but the controller lookup and the confirm
            // handler are bound only while no controller is set.
            SceneManager.instance.PushStack(_uiLayer);

            if (_announcementUIController == null)
            {
                // Passing true includes inactive children, and the first match is used.
                AnnouncementUIController[] comps = _uiLayer.GetComponentsInChildren<AnnouncementUIController>(true);
                if (comps.Length == 0)
                {
                    throw new System.Exception("ShopUIController can not find");
                }
                _announcementUIController = comps[0];

                _announcementUIController.EventOnConfirmButtonClik += OnConfirmButtonClik;
            }

            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
           
                // Rows are built only while the cache is empty, so later refreshes reuse the
                // existing rows. For example, three announcements yield three rows under
                // ScrollViewRoot, in the player context's order.
                if(announcementItemCache.Count <= 0)
                {
                    // AnnouncementItem,创建公告选择Item
                    foreach (protocol.LoginAnnouncementAck.ProLoginAnnouncementInfo proLoginAnnouncementInfo in GameClient.instance.playerContext.proLoginAnnouncementInfo)
                    {
                        GameObject selectItemRoot = NGUITools.AddChild(_announcementUIController.ScrollViewRoot.gameObject, _announcementUIController.SelectRootPrefab);
                        selectItemRoot.SetActive(true);

                        AnnouncementItemUIController selectItemUICtrlr = selectItemRoot.GetComponent<AnnouncementItemUIController>();
                        selectItemUICtrlr.SetTitleLabel(proLoginAnnouncementInfo.Title);
                        // The badge shows only for an exact, case-sensitive match with New.
                        selectItemUICtrlr.SetTagActive(proLoginAnnouncementInfo.Tag == "New");
                        selectItemUICtrlr.SetAnnouncementData(proLoginAnnouncementInfo);
                        selectItemUICtrlr.EventOnSelectButtonClik += OnSelectButtonClick;

                        AnnouncementItemUIControllerMap[proLoginAnnouncementInfo.ID] = selectItemUICtrlr;
                        announcementItemCache.Add(selectItemRoot);
                        // This runs after the row is stored in the map, because
                        // OnSelectButtonClick indexes the map by this ID.
                        if (proLoginAnnouncementInfo.Tag == "New" && showOnceAnnouncement)
                        {
                            OnSelectButtonClick(proLoginAnnouncementInfo);
                            showOnceAnnouncement = false;
                        }

                }

                // Animate the table. This will adjust each item according to its alignment within the panel
                UIGrid grid = _announcementUIController.ScrollViewRoot.GetComponent<UIGrid>();
                // Asks UIGrid to lay out the new children, and is skipped if ScrollViewRoot has no
                // grid.
                if (grid != null)
                {
                    grid.repositionNow = true;
                }
            }
        }

        private void ClearCache()
        {
        }

        private void OnConfirmButtonClik()
        {
            PMCommonUtility.PlaySoundWithID("CancelButton");

            GameClient.instance.playerContext.canShowAnnouncement = false;
            // Pause runs before the callback, so the callback sees the task already paused.
            Pause();
            if (_onUICancelled != null)
            {
               _onUICancelled();
            }
        }

        private void OnSelectButtonClick(LoginAnnouncementAck.ProLoginAnnouncementInfo proLoginAnnouncementInfo)
        {
            Debug.Log("AnnouncementUITask :: OnSelectButtonClick");

            _announcementUIController.SetAnnouncementContent(proLoginAnnouncementInfo.Content);
            _announcementUIController.SetRightTitleLabel(proLoginAnnouncementInfo.Title);
            _announcementUIController.ResetUIScrollView();
            // Each row is reset to UnSelect first, so only the clicked row ends in Select. The
            // indexer below throws KeyNotFoundException if the ID has no row.
            foreach(AnnouncementItemUIController selectItemUICtrlr in AnnouncementItemUIControllerMap.Values)
            {
                selectItemUICtrlr.UpdateMode("UnSelect");
            }
            AnnouncementItemUIController theItemShow = AnnouncementItemUIControllerMap[proLoginAnnouncementInfo.ID];
            theItemShow.UpdateMode("Select");
        }
    }
}
