/*
 * Shows the opening UI layer and, when its end button is pressed, stops and hands over to a
 * DemoPvpBattleTask. StartLoadLayerRes begins loading the OpeningUI layer. After the resources
 * load, OnLoadResComplete pushes the layer, fetches the controller, initializes the view and
 * releases UI input. Dynamic resources and the data cache are always reported as needing a reload.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System.Collections.Generic;

namespace Quaterex.ProjectM.Tasks
{
    public class OpeningUITask : UITaskBase
    {
        public OpeningUITask() : base(typeof(OpeningUITask).Name) { }

        #region Override Funcs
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
            return true; 
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }
         
        /// <summary>
        /// The parameter shadows the OnLayerLoadFinished method, so the delegate passed in is the
        /// one that gets subscribed.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            Debug.Log("AnnouncementUITask::StartLoadLayerRes");
            SceneManager SM = SceneManager.instance;
            _uiLayer = SM.FindOrCreateLayer("OpeningUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("OpeningUI"));
            _uiLayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// Left empty, so no sprites are collected for dynamic resource loading.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
           
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("AnnouncementUITask :: OnLayerLoadFinished");
            if (layerName == _uiLayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
            {
                // The handler unsubscribes only on a successful load of this layer while the task
                // has not stopped, and the base handler still receives every event.
                _uiLayer.events -= OnLayerLoadFinished;
            }
            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("MallUITask :: OnLoadResComplete");

            SceneManager.instance.PushStack(_uiLayer);
            // The controller is looked up and the end-button handler attached only once, so a
            // repeated load does not subscribe the handler twice.
            if (_openingUIController == null)
            {
                var comps = _uiLayer.GetComponentsInChildren<OpeningUIController>(true);
                if (comps.Length == 0) { throw new System.Exception("ShopUIController can not find"); }
                _openingUIController = comps[0];
                _openingUIController.EventOnEndButtonClick += OnEndButtonClick;
            }
            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        #endregion

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            _openingUIController.Init();
        }
        public void OnEndButtonClick()
        {
            DataEyeManger.instance.OnEvent("UserGuide", "AnimationTitles");

            Stop();
            // The new task is configured through SetupForStart in the start callback.
            UITaskManager.Instance.StartUITask<DemoPvpBattleTask>(typeof(DemoPvpBattleTask).Name, (uiTask) => { uiTask.SetupForStart(); });
        }
        protected OpeningUIController _openingUIController
        {
            // The value is stored in the base _uiCtrl field, and the cast yields null if that
            // field holds another controller type.
            get { return _uiCtrl as OpeningUIController; }
            set { _uiCtrl = value; }
        }
    }
}
