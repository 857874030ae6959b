/*
 * Keeps one tips box, a short message that fades out, available to the whole client through static
 * Show and Hide calls. InitTipBoxTaskInstance creates and starts the single instance, which loads
 * the always-on-top TipsBoxUI layer and caches its controller once the layer is loaded; Show calls
 * made before then are ignored. Each Show sets the text, pushes the layer if it is off the stack
 * and starts the controller's fade, and the controller's end event takes the layer off again.
 */
using UnityEngine;
using Quaterex.ProjectM.Core;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Display options that callers give TipsBoxTask.Show under these names; the box looks the
    /// same for all of them here.
    /// </summary>
    public enum TipsBoxType { Single, Corner }
    public enum TipsType { Information }
    public enum TipsStyle { Error }
    public enum DialogBoxUIStyle { OnlyOk }

    /// <summary>
    /// 弹框提示
    /// 将在一个固定的时间内提示
    /// </summary>
    public class TipsBoxTask : Task
    {
        public string tipsInfo { get; private set; }

        private static TipsBoxTask _instance;

        SceneManager _sceneManager;
        LavaScreenLayer _uiLayer;
        TipsBoxUIController _controller;
        protected TipsBoxTask()
            : base(typeof(TipsBoxTask).Name, 2)
        {
            _sceneManager = SceneManager.instance;
            tipsInfo = string.Empty;
        }

        /// <summary>
        /// Calls made before InitTipBoxTaskInstance find no instance. time becomes the fade delay
        /// used by ShowUI.
        /// </summary>
        public static void Show(string info, int time = 2)
        {
            _instance.tipsInfo = info;
            _instance.ShowUI(time);
        }
        /// <summary>
        /// More display options (see TipsBoxType).
        /// </summary>
        public enum TipsLevel { Fatal }
        public enum BoxType { Ok, OnlyConfirmButton }
        public enum TipsType { Reminder }
        public enum EndTimeSelection { Medium }
        public enum TipsLayerRoleType { NetworkTaskFail }
        public enum AutomatismType { Force_Close }

        /// <summary>
        /// Shows with the default delay whatever display option (TipsBoxType, BoxType, ...) is given.
        /// </summary>
        public static void Show(string info, System.Enum option)
        {
            Show(info);
        }

        public static void Show(string info, float duration_s)
        {
            _instance.tipsInfo = info;
            _instance.ShowUI(duration_s);
        }

        public static void Hide()
        {
            _instance.HideUI();
        }

        /// <summary>
        /// Must run before any Show or Hide. Calling it again replaces the stored instance without
        /// stopping the previous one.
        /// </summary>
        public static void InitTipBoxTaskInstance()
        {
            _instance = new TipsBoxTask();
            _instance.Start();
        }
        protected override bool OnStart()
        {
            SceneManager sceneManager = SceneManager.instance;

            _uiLayer = sceneManager.FindOrCreateLayer("TipsBoxUI",
                                                                    ScreenLayerType.UI,
                                                                    "Assets/ArtistAssets/Prefabs/UI/TipsBox.prefab");
            // Keeps tips visible above any window pushed later.
            _uiLayer.isAlwaysOnTopOfStack = true;
            _uiLayer.events += OnLayerLoadFinished;


            return true;
        }


        private void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            if (layerName == _uiLayer.name && eventName == ScreenLayerEvent.LoadOk)
            {
                if (state != TaskState.Stopped)
                {
                    Debug.Log("OnLoadResComplete by TipsBoxTask");
                    _uiLayer.events -= OnLayerLoadFinished;
                    TipsBoxUIController[] uiCtrls = _uiLayer.GetComponentsInChildren<TipsBoxUIController>(true);
                    if (uiCtrls.Length == 0)
                    {
                        throw new System.Exception("TipsBoxUIController can not find");
                    }
                    _controller = uiCtrls[0];
                }
            }
        }


        /// <summary>
        /// Does nothing until the controller has been found, so messages shown while the layer is
        /// still loading are dropped.
        /// </summary>
        private void ShowUI(float time = 0)
        {
            if (_controller == null)
                return;
            if (string.IsNullOrEmpty(tipsInfo))
                HideUI();

            // A negative depth is treated as off the stack; HideUI uses the same test.
            if (_uiLayer.depth < 0)
                SceneManager.instance.PushStack(_uiLayer);

            _controller.boxAlphaChangeHandler.delay = time;
            // When the controller reports that its fade has ended, HideUI takes the layer off the
            // stack.
            _controller.eventOnTipsBoxProcessEnd += HideUI;

            _controller.SetTipsInfo(tipsInfo);
            _controller.StartTipsBoxAction();
        }

        private void HideUI()
        {
            if (_uiLayer.depth < 0) 
                return;
            _sceneManager.RemoveFromStack(_uiLayer);
        }

        protected override void OnStop()
        {
            _sceneManager.DestroyLayer(_uiLayer);
        }
    }
}
