/*
 * Shows a preview of a list of items. The caller passes the list through SetupForStart. The task
 * loads the "GiftPreviewUI" layer and collects a sprite for each item from its type and id. When
 * resources are ready, it binds the controller once, pushes the layer onto the scene stack if
 * absent, clears and refills the view and unblocks input. The close button plays a sound and
 * pauses the task.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
    public class GiftPreviewUITask : UITaskBase
    {
        public GiftPreviewUITask() : base(typeof(GiftPreviewUITask).Name) { }

        /// <summary>
        /// Set by SetupForStart. It must be non-null before sprite collection, since the foreach
        /// over a null list throws.
        /// </summary>
        List<ProDropItemInfo> _itemList = null;
        public void SetupForStart(List<ProDropItemInfo> itemList)
        {
            _itemList = itemList;
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            Debug.Log("GiftPreviewUITask :: StartLoadLayerRes");
            SceneManager scm = SceneManager.instance;
            _uiLayer = scm.FindOrCreateLayer("GiftPreviewUI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("GiftPreviewUI") });
            _uiLayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// The item's Type is cast to ItemType to look up its icon. Empty paths are skipped, and a
        /// path shared by several items is added once.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, Core.SpriteInfo> spriteDict)
        {
            foreach (var itemInfo in _itemList)
            {
                string spritePath = null;
                string itemName = null;
                bool hasStar = false;
                PlayerContext.GetDetailFromItemIdAndType((ItemType)itemInfo.Type, itemInfo.Id, out spritePath, out itemName, ref hasStar);
                if (!string.IsNullOrEmpty(spritePath) && !spriteDict.ContainsKey(spritePath))
                {
                    spriteDict.Add(spritePath, new SpriteInfo(spritePath));
                }
                Debug.LogError("ItemName: " + itemName);
            }
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("GiftPreviewUITask :: OnLayerLoadFinished");
            // Detaches this handler only after its own layer reports LoadOk while the task is not
            // stopped. Other events leave it attached. The base handler runs in every case.
            if (layerName == _uiLayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
            {
                _uiLayer.events -= OnLayerLoadFinished;
            }
            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("GiftPreviewUITask :: OnLoadResComplete");
            // The controller is found and the close handler attached only on the first load, so
            // resumes do not add duplicate handlers.
            if (_giftPreviewUIController == null)
            {
                var ctrlArray = _uiLayer.GetComponentsInChildren<GiftPreviewUIController>(true);
                if (ctrlArray.Length == 0)
                    throw new Exception("GetItemUIController can not find");
                _giftPreviewUIController = ctrlArray[0];
                _giftPreviewUIController.EventOnCloseButtonClik += OnCloseButtonClick;
            }

            // -1 means the layer is not in the stack; it is pushed only then.
            if (SceneManager.instance.GetDepthInStack(_uiLayer) == -1)
            {
                SceneManager.instance.PushStack(_uiLayer);
            }

            UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();
        }


        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // ClearContext runs before InitWithList so a refill on resume replaces the old content
            // instead of adding to it.
            _giftPreviewUIController.ClearContext();
            _giftPreviewUIController.InitWithList(_itemList, _spriteDict);
            _giftPreviewUIController.SetGetItemUIEffect();
        }

        private void OnCloseButtonClick()
        {
            PMCommonUtility.PlaySoundWithID("CancelButton");
            Pause();
        }

        /// <summary>
        /// Typed view of the base _uiCtrl. It is null while unset or when another controller type
        /// is held.
        /// </summary>
        protected GiftPreviewUIController _giftPreviewUIController
        {
            get { return _uiCtrl as GiftPreviewUIController; }
            set { _uiCtrl = value; }
        }
    }
}
