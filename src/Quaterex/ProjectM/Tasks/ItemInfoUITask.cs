/*
 * Shows a popup describing one item. Before the task starts, a caller stores the item's config, or
 * one built from a drop-item record, through a SetupForStart overload. The base task then loads
 * the "ItemInfoUI" layer and collects the icon sprite. On completion it pushes the layer, binds
 * the controller and its close handler once, and fills the view. Closing plays a sound and pauses
 * the task.
 */
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// Item info UI task.
	/// </summary>
	internal class ItemInfoUITask : UITaskBase
	{
        private Quaterex.ProjectM.Config.ConfItem _itemInfo;
        ProDropItemInfo _dropItemInfo;
        int _itemNum;
        public ItemInfoUITask()
            : base(typeof(ItemInfoUITask).Name)
        {
        }

        public void SetupForStart(Quaterex.ProjectM.Config.ConfItem itemInfo)
        {
            _itemInfo = itemInfo;
        }

        /// <summary>
        /// Num is shown only when the icon sprite is available, because the fallback view passes 0.
        /// </summary>
        public void SetupForStart(Quaterex.ProjectM.Config.ConfItem itemInfo, int Num)
        {
            _itemInfo = itemInfo;
            _itemNum = Num;
        }
        /// <summary>
        /// The built ConfItem carries only name, icon and description from the drop record, and
        /// every other config field keeps its default. With num omitted, the count becomes 0.
        /// </summary>
        public void SetupForStart(ProDropItemInfo dropItemInfo, int num = 0)
        {
            _dropItemInfo = dropItemInfo;
            string Icon = null;
            string DynamicName = null;
            string DynamicDesc = null;
            bool UIFrame = false;
            PlayerContext.GetDetailFromDropItemInfo(dropItemInfo, out Icon, out DynamicName, out DynamicDesc, ref UIFrame);
            ConfItem ci = new ConfItem();
            ci.Name = DynamicName;
            ci.Icon = Icon;
            ci.DetailDesc = DynamicDesc;
            _itemInfo = ci;
            _itemNum = num;
        }
		protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
		{
			SceneManager scnMgr = SceneManager.instance;
			string resPath = ResourcePathHelper.GetResPath("ItemInfoUI");
			_uiLayer = scnMgr.FindOrCreateLayer("ItemInfoUI", ScreenLayerType.UI, new string[] { resPath });
			_uiLayer.events += OnLayerLoadFinished;
		}

		protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
		{
				
				// An item with no icon requests no sprite, so the view falls back to the no-icon
				// path.
				if (!string.IsNullOrEmpty(_itemInfo.Icon))
				{
					spriteDict.Add(_itemInfo.Icon, new SpriteInfo(_itemInfo.Icon));
				}
		}

		protected override void OnLoadResComplete()
		{
			Debug.Log("CardInfoUITask::OnLoadResComplete");
			SceneManager.instance.PushStack(_uiLayer);
			// The lookup runs only on the first load, so later loads reuse the controller and
			// don't subscribe the close handler twice.
			if (_baseController == null)
			{
				ItemInfoUIController[] _controllers = _uiLayer.GetComponentsInChildren<ItemInfoUIController>(true);
				if (_controllers.Length == 0)
					throw new Exception("ItemInfoUIController can not find");
				this._baseController = _controllers[0];
				_baseController.EventOnCloseButtonClick += OnCloseButtonClick;
	
			}
			UpdateDynamicDataToView(string.Empty);
			UnblockUIInput();
		}

		protected override void UpdateDynamicDataToViewImpl(string param = "")
		{

				SpriteInfo icon;
				// If the icon is missing or its sprite isn't in _spriteDict, the count passed is 0
				// whatever _itemNum holds.
				if (!string.IsNullOrEmpty(_itemInfo.Icon) && _spriteDict.TryGetValue(_itemInfo.Icon, out icon))
				{
					_baseController.InitWithItemConfig(_itemInfo, icon, this._itemNum);
				}
				else
				{
					_baseController.InitWithItemConfig(_itemInfo, null, 0);
				}
			
			
		}

		protected override bool IsNeedReloadDynamicRes()
		{
			return true;
		}

		protected override bool IsNeedUpdateDynamicDataCache()
		{
			return true;
		}

		private void OnCloseButtonClick()
		{
			// Clicks are ignored while UI input is blocked.
			if(_blockUIInput) return;
			PMCommonUtility.PlaySoundWithID("CancelButton");
			Pause();
		}
		/// <summary>
		/// Typed view of the base _uiCtrl, which returns null if _uiCtrl holds another controller
		/// type.
		/// </summary>
		private ItemInfoUIController _baseController
		{
			get
			{
				return _uiCtrl as ItemInfoUIController;
			}
			set
			{
				_uiCtrl = value;
			}
		}
	}
}
