/*
 * Drives one card screen that runs in several modes held in _mode: the card list, the fragment
 * list, picking a card to swap into a battle team, selling, and picking cards to decompose or
 * reborn. A SetupForStart variant sets the mode before the task shows. The base loading flow then
 * calls the overrides here. They check snapshot times against GameClient.instance.playerContext,
 * copy the card or fragment list, collect each LongPicRes sprite, keep loaded sprites per family,
 * and push the list into CardListUIController. Button handlers share one guard on _blockUIInput
 * and Running state, end any user guide step, then run a net task or pause and start another UI
 * task. Many pass a closure that restarts CardListUITask with the saved mode settings.
 */
using System;
using System.Collections.Generic;
using Quaterex;
using Quaterex.ProjectM;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using UnityEngine;
using DateTime = System.DateTime;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// One class covers every list mode; _mode picks the cached list, the sprite family, the
	/// per-item button name and the item filter handed to InitWithList.
	/// </summary>
	internal class CardListUITask : UITaskBaseWithLoading
	{
		
		#region 成员变量
		
		/// <summary>
		/// Holds one of "CardList", "ChangeCard", "CardSell", "CardDecomposeSelect",
		/// "CardRebornSelect" or "FragmentList". Any other value reaches the default branches:
		/// reload and cache checks return true, but nothing is cached or shown.
		/// </summary>
		private string _mode;
		/// <summary>
		/// Card to be replaced in ChangeCard mode, passed to CheckBattleTeamCardChange and
		/// BattleTeamCardChangeNetTask; the decompose and reborn setups set it to 0.
		/// </summary>
		private ulong _changeCardSrcInstanceId;
		/// <summary>
		/// Battle team slot index paired with _changeCardSrcInstanceId; zero in the decompose and
		/// reborn modes.
		/// </summary>
		private int _changeCardSrcBattleTeamIndx;
		/// <summary>
		/// Snapshot times; MinValue means no snapshot, so any real context time compares later and
		/// IsNeedUpdateDynamicDataCache reports true.
		/// </summary>
		private DateTime _lastBattleTeamInfoUpdateTime = DateTime.MinValue;
		private DateTime _lastCardPackageUpdateTime = DateTime.MinValue;
		/// <summary>
		/// Sort overlay loaded beside the main layer; CheckLoadResComplete waits for it too, and
		/// OnStop destroys it.
		/// </summary>
		private QuaterexScreenLayer _sortUILayer;
		/// <summary>
		/// Found once in OnLoadResComplete; OnStop dereferences it, so it must be set before the
		/// task can stop.
		/// </summary>
		private CardSortUIController _sortUIController;
		/// <summary>
		/// When set, the return button runs this instead of opening BattleTeamUITask.
		/// </summary>
		private System.Action _returnAction;
		/// <summary>
		/// Copy of playerContext.clientCardInfoList taken by UpdateDynamicDataCacheImpl; this copy,
		/// not the context's list, is handed to SortCard and InitWithList.
		/// </summary>
		private List<ClientCardInfo> _cachedCardList = new List<ClientCardInfo>();
		/// <summary>
		/// Card-mode sprites kept after a load so SetupForStart can refill _spriteDict when
		/// switching back from fragments; IsNeedReloadDynamicRes checks it for gaps.
		/// </summary>
		private Dictionary<string, SpriteInfo> _cardSpriteDict = new Dictionary<string, SpriteInfo>();
		/// <summary>
		/// Cards picked in CardSell or CardDecomposeSelect mode; the decompose mode caps it at six
		/// in OnUICardSelectButtonClick.
		/// </summary>
		private List<ClientCardInfo> _selectedList = new List<ClientCardInfo>();
		private DateTime _lastCardFragmentListUpdateTime = DateTime.MinValue;
		private List<ClientCardFragmentInfo> _cachedCardFragmentList = new List<ClientCardFragmentInfo>();
		/// <summary>
		/// Fragment counterpart of _cardSpriteDict, filled after a FragmentList load.
		/// </summary>
		private Dictionary<string, SpriteInfo> _cardFregmentSpriteDict = new Dictionary<string, SpriteInfo>();
		/// <summary>
		/// Sort chosen in the sort overlay; only CardList and ChangeCard use it, and
		/// ClearDynamicContext resets it to Default.
		/// </summary>
		private SortType _currCardSortType;
		
		/// <summary>
		/// Markers are found with string.Contains, so one param string can carry several of them.
		/// </summary>
		protected static string UVParam_ReinitBySetup = "[ReinitBySetup]";
		protected static string UVParam_NoInitList = "[NoInitList]";
		
		#endregion
		
		public CardListUITask()
			: base(typeof(CardListUITask).Name)
		{
		}
		
		#region 角色ui
		
		/// <summary>
		/// Typed view of the base _uiCtrl; the as-cast gives null until OnLoadResComplete assigns
		/// the controller.
		/// </summary>
		protected CardListUIController _cardListUICtrl
		{
			get
			{
				return _uiCtrl as CardListUIController;
			}
			set
			{
				_uiCtrl = value;
			}
		}
		
		#endregion
		
		/// <summary>
		/// Called from a StartUITask callback before the task shows. reinitList false keeps the
		/// selection and sort type, which the return closures from card info screens rely on.
		/// </summary>
		public void SetupForStart(string mode, ulong changeCardSrcInstanceId = 0, int changeCardSrcBattleTeamIndx = 0, bool reinitList = true, System.Action returnAction = null)
		{
			// Kept before _mode is overwritten so the re-entry check below can compare old and
			// new.
			string lastMode = _mode;
			_mode = mode;
			_changeCardSrcInstanceId = changeCardSrcInstanceId;
			_changeCardSrcBattleTeamIndx = changeCardSrcBattleTeamIndx;
			_returnAction = returnAction;
			// True only when both old and new mode are "CardList". It queues NoInitList so the
			// view refreshes item data instead of rebuilding, and returns before the reinit and
			// sprite copy.
			if (lastMode == "CardList" && lastMode == _mode)
			{
				AddStoredUpdateViewParam(UVParam_NoInitList);
				return;
			}
			// ReinitBySetup forces UpdateDynamicDataToViewImpl to rebuild the list.
			// ClearDynamicContext drops the selection and sort type.
			if (reinitList) // 首次显示/显示后跳转/切标签后再回来
			{
				AddStoredUpdateViewParam(UVParam_ReinitBySetup);
				ClearDynamicContext();
			}
			// Loads the family's kept sprites into the base _spriteDict so a card or fragment
			// switch starts with what was loaded before; IsNeedReloadDynamicRes then looks for any
			// missing picture.
			switch (_mode)
			{
				case "CardList":
				case "ChangeCard":
				case "CardSell":
				{
					// Clearing first is needed because Dictionary.Add throws on a key already
					// present.
					_spriteDict.Clear();
					foreach (var kv in _cardSpriteDict)
					{
						_spriteDict.Add(kv.Key, kv.Value);
					}
					break;
				}
				case "FragmentList":
				{
					_spriteDict.Clear();
					foreach (var kv in _cardFregmentSpriteDict)
					{
						_spriteDict.Add(kv.Key, kv.Value);
					}
					break;
				}
				// Other modes leave _spriteDict as it was.
				default:
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// A null selectedList keeps the current selection. The card-info return closure passes
		/// null with reinitList false to keep the picks. A non-null list replaces the selection
		/// after any reinit clear.
		/// </summary>
		public void SetupForStartForDecomposeSelect(List<ClientCardInfo> selectedList, bool reinitList = true, System.Action returnAction = null)
		{
			_mode = "CardDecomposeSelect";
			_changeCardSrcInstanceId = 0;
			_changeCardSrcBattleTeamIndx = 0;
			_returnAction = returnAction;
			if (reinitList)
			{
				AddStoredUpdateViewParam(UVParam_ReinitBySetup);
				ClearDynamicContext();
			}
			_spriteDict.Clear();
			foreach (var kv in _cardSpriteDict)
			{
				_spriteDict.Add(kv.Key, kv.Value);
			}
			if (selectedList != null)
			{
				// Copies the entries into this task's own list, so later adds and removes here do
				// not touch the caller's list object.
				_selectedList.Clear();
				_selectedList.AddRange(selectedList);
			}
		}
		
		/// <summary>
		/// Reborn mode keeps no selection; a select click goes straight to DecomposeUITask with
		/// that card.
		/// </summary>
		public void SetupForStartForRebornSelect(bool reinitList = true, System.Action returnAction = null)
		{
			_mode = "CardRebornSelect";
			_changeCardSrcInstanceId = 0;
			_changeCardSrcBattleTeamIndx = 0;
			_returnAction = returnAction;
			if (reinitList)
			{
				AddStoredUpdateViewParam(UVParam_ReinitBySetup);
				ClearDynamicContext();
			}
			_spriteDict.Clear();
			foreach (var kv in _cardSpriteDict)
			{
				_spriteDict.Add(kv.Key, kv.Value);
			}
		}
		
		protected override bool OnStart()
		{
			Debug.Log("CardListUITask::OnStart");
			return base.OnStart();
		}
		
		/// <summary>
		/// Stops item-list coroutines and tears down the sort overlay. It drops any pending guide
		/// callback so it cannot pause the guide after this task is gone.
		/// </summary>
		protected override void OnStop()
		{
			_cardListUICtrl.anyItemListPrefabUIController.StopAllCoroutines();
			Debug.Log("CardListUITask::OnStop");
			_sortUIController.ClearContext();
			SceneManager.instance.DestroyLayer(_sortUILayer);
			this.eventOnUserGuideEnd = null;
			base.OnStop();
		}
		
		protected override bool OnResume()
		{
			Debug.Log("CardListUITask::OnResume");
			return base.OnResume();
		}
		
		/// <summary>
		/// Like OnStop but keeps the sort layer and controller, since a resumed task reuses them.
		/// </summary>
		protected override void OnPause()
		{
			_cardListUICtrl.anyItemListPrefabUIController.StopAllCoroutines();
			Debug.Log("CardListUITask::OnPause");
			this.eventOnUserGuideEnd = null;
			base.OnPause();
		}
		
		/// <summary>
		/// Pushes the main layer, then wires controllers the first time. The null check means later
		/// loads of the same task do not subscribe the handlers twice. Throws if either prefab
		/// lacks its controller.
		/// </summary>
		protected override void OnLoadResComplete()
		{
			Debug.Log("CardListUITask::OnLoadResComplete");
			SceneManager.instance.PushStack(_uiLayer);
			if (_cardListUICtrl == null)
			{
				// includeInactive is true so a controller on an inactive object is still found.
				var listCtrl = _uiLayer.GetComponentsInChildren<CardListUIController>(true);
				if (listCtrl.Length == 0)
				{
					throw new System.Exception("CardListUIController can not find");
				}
				_cardListUICtrl = listCtrl[0];
				// The sort layer is loaded here because CheckLoadResComplete waited for it.
				var sortCtrl = _sortUILayer.GetComponentsInChildren<CardSortUIController>(true);
				if (sortCtrl.Length == 0)
				{
					throw new System.Exception("CardSortUIController can not find");
				}
				_sortUIController = sortCtrl[0];
				
				_cardListUICtrl.EventOnMainSceneButtonClick += OnUIMainUIButtonClick;
				_cardListUICtrl.EventOnReturnButtonClick += OnUIReturnButtonClick;
				_cardListUICtrl.EventOnSortButtonClick += OnUICardSortButtonClick;
				_cardListUICtrl.EventOnAutoEnhanceButtonClick += OnUICardAutoEnhanceButtonClick;
				_cardListUICtrl.EventOnSoldButtonClick += OnUICardSellButtonClick;
				_cardListUICtrl.EventOnFragmentLabelButtonClick += OnUIOnCardFragmentLabelButtonClick;
				_cardListUICtrl.EventOnCardLabelButtonClick += OnUICardLabelButtonClick;
				
				_cardListUICtrl.EventOnSelectAllButtonClick += OnUICardSelectAllButtonClick;
				_cardListUICtrl.EventOnSellCommitButtonClick += OnUISellCommitButtonClick;
				_cardListUICtrl.EventOnCardDecomposeConfirmButtonClick += OnUICardDecomposeConfirmButtonClick;
				
				_cardListUICtrl.EventOnCardDecomposeTabClick += OnUICardDecomposeTabClick;
				_cardListUICtrl.EventOnEquipDecomposeTabClick += OnUIEquipDecomposeTabClick;
				_cardListUICtrl.EventOnKongfuDecomposeTabClick += OnUIKongfuDecomposeTabClick;
				
				_cardListUICtrl.anyItemListPrefabUIController.EventOnCardPictureSpriteClick += OnUICardPictureSpriteClick;
				_cardListUICtrl.anyItemListPrefabUIController.EventOnCardJoinBattleTeamButtonClick += OnUICardJoinBattleTeamButtonClick;
				_cardListUICtrl.anyItemListPrefabUIController.EventOnCardSelectButtonClick += OnUICardSelectButtonClick;
				_cardListUICtrl.anyItemListPrefabUIController.EventOnCardTrainingButtonClick += OnUICardTrainingButtonClick;
				
				_cardListUICtrl.anyItemListPrefabUIController.EventOnCardFragmentPictureSpriteClick += OnUICardFragmentPictureSpriteClick;
				_cardListUICtrl.anyItemListPrefabUIController.EventOnCardFragmentCombineButtonClick += OnUICardFragmentCombineButtonClick;
				_cardListUICtrl.anyItemListPrefabUIController.EventOnCardFragmentLookForDropButtonClick += OnUICardFragmentLookForDropButtonClick;
			}
			// An empty param still rebuilds in UpdateDynamicDataToViewImpl, since updateView
			// starts true; then input blocked during loading is released.
			UpdateDynamicDataToView(string.Empty);
			UnblockUIInput();
		}
		
		/// <summary>
		/// Both layers report to the same OnLayerLoadFinished handler; the base decides when
		/// loading as a whole is done.
		/// </summary>
		protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
		{
			var layerManager = SceneManager.instance;
			_uiLayer = layerManager.FindOrCreateLayer("CardListUI", ScreenLayerType.UI,
							new string[] { ResourcePathHelper.GetResPath("CardListUI") });
			_uiLayer.events += OnLayerLoadFinished;
			// 单独加载，避免层级需要按一定先后顺序出现
			_sortUILayer = layerManager.FindOrCreateLayer("CardSortUI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("CardSortUI") });
			_sortUILayer.events += OnLayerLoadFinished;
		}
		
		/// <summary>
		/// After the sort layer's LoadOk, unless the task is stopped, this task stops listening to
		/// that layer; every event still goes on to the base handler.
		/// </summary>
		protected override void OnLayerLoadFinished (string layerName, string eventName, string param)
		{
			Debug.Log("CardListUITask::OnLayerLoadFinished");
			if (layerName == _sortUILayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
			{
				_sortUILayer.events -= OnLayerLoadFinished;
			}
			base.OnLayerLoadFinished(layerName, eventName, param);
		}
		
		/// <summary>
		/// True when any cached item's LongPicRes is missing from its family's sprite cache.
		/// Example: three cached cards whose pictures are A, B, C with only A and B cached gives
		/// true. An empty list gives false; an unknown mode gives true.
		/// </summary>
		protected override bool IsNeedReloadDynamicRes()
		{
			switch (_mode)
			{
				case "CardList":
				case "ChangeCard":
				case "CardSell":
				case "CardDecomposeSelect":
				case "CardRebornSelect":
				{
					foreach (var card in _cachedCardList)
					{
						if (!_cardSpriteDict.ContainsKey(card.confCardPictureInfo.LongPicRes))
						{
							return true;
						}
					}
					return false;
				}
				case "FragmentList":
				{
					foreach (var fragment in _cachedCardFragmentList)
					{
						if (!_cardFregmentSpriteDict.ContainsKey(fragment.confCardPictureInfo.LongPicRes))
						{
							return true;
						}
					}
					return false;
				}
				default:
				{
					break;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Card modes also watch the battle team time because the ChangeCard, sell and decompose
		/// filters use IsInBattleTeam, so a team change alone must refresh the snapshot. An unknown
		/// mode always reports true.
		/// </summary>
		protected override bool IsNeedUpdateDynamicDataCache()
		{
			switch (_mode)
			{
				case "CardList":
				case "ChangeCard":
				case "CardSell":
				case "CardDecomposeSelect":
				case "CardRebornSelect":
				{
					return _lastCardPackageUpdateTime < GameClient.instance.playerContext.LastCardPackageUpdateTime ||
						_lastBattleTeamInfoUpdateTime < GameClient.instance.playerContext.LastBattleTeamInfoUpdateTime;
				}
				case "FragmentList":
				{
					return _lastCardFragmentListUpdateTime < GameClient.instance.playerContext.LastCardFragmentListUpdateTime;
				}
				default:
				{
					break;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Loading is complete only when the sort layer has loaded as well as whatever the base
		/// checks.
		/// </summary>
		protected override bool CheckLoadResComplete()
		{
			return _sortUILayer.isLoaded && base.CheckLoadResComplete();
		}
		
		/// <summary>
		/// Resets all three times and both lists before refilling one family. Example: after a
		/// FragmentList snapshot the card time is MinValue, so returning to CardList reports an
		/// update is needed.
		/// </summary>
		protected override void UpdateDynamicDataCacheImpl()
		{
			_lastBattleTeamInfoUpdateTime = DateTime.MinValue;
			_lastCardPackageUpdateTime = DateTime.MinValue;
			_lastCardFragmentListUpdateTime = DateTime.MinValue;
			_cachedCardList.Clear();
			_cachedCardFragmentList.Clear();
			switch (_mode)
			{
				case "CardList":
				case "ChangeCard":
				case "CardSell":
				case "CardDecomposeSelect":
				case "CardRebornSelect":
				{
					_lastCardPackageUpdateTime = GameClient.instance.playerContext.LastCardPackageUpdateTime;
					_lastBattleTeamInfoUpdateTime = GameClient.instance.playerContext.LastBattleTeamInfoUpdateTime;
					_cachedCardList.AddRange(GameClient.instance.playerContext.clientCardInfoList);
					break;
				}
				case "FragmentList":
				{
					_lastCardFragmentListUpdateTime = GameClient.instance.playerContext.LastCardFragmentListUpdateTime;
					_cachedCardFragmentList.AddRange(GameClient.instance.playerContext.clientCardFragmentList);
					break;
				}
				default:
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// Adds one SpriteInfo per distinct LongPicRes. The ContainsKey check keeps Add from
		/// throwing when cards share a picture and leaves entries already present untouched.
		/// </summary>
		protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
		{
			switch (_mode)
			{
				case "CardList":
				case "ChangeCard":
				case "CardSell":
				case "CardDecomposeSelect":
				case "CardRebornSelect":
				{
					foreach (var card in _cachedCardList)
					{
						if (!spriteDict.ContainsKey(card.confCardPictureInfo.LongPicRes))
						{
							var spriteInfo = new SpriteInfo(card.confCardPictureInfo.LongPicRes);
							spriteDict.Add(card.confCardPictureInfo.LongPicRes, spriteInfo);
						}
					}
					break;
				}
				case "FragmentList":
				{
					foreach (var fragment in _cachedCardFragmentList)
					{
						if (!spriteDict.ContainsKey(fragment.confCardPictureInfo.LongPicRes))
						{
							var spriteInfo = new SpriteInfo(fragment.confCardPictureInfo.LongPicRes);
							spriteDict.Add(fragment.confCardPictureInfo.LongPicRes, spriteInfo);
						}
					}
					break;
				}
				default:
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// After the base finishes loading, copies the full _spriteDict into the family cache that
		/// SetupForStart later restores from.
		/// </summary>
		protected override void OnDynamicResLoadFinished(Task task)
		{
			base.OnDynamicResLoadFinished(task);
			switch (_mode)
			{
				case "CardList":
				case "ChangeCard":
				case "CardSell":
				case "CardDecomposeSelect":
				case "CardRebornSelect":
				{
					_cardSpriteDict.Clear();
					foreach (var kv in _spriteDict)
					{
						_cardSpriteDict.Add(kv.Key, kv.Value);
					}
					break;
				}
				case "FragmentList":
				{
					_cardFregmentSpriteDict.Clear();
					foreach (var kv in _spriteDict)
					{
						_cardFregmentSpriteDict.Add(kv.Key, kv.Value);
					}
					break;
				}
				default:
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// Decides between a full rebuild (sort and InitWithList) and a data refresh
		/// (UpdateListItemData). updateView starts true. NoInitList turns it off. DataCacheUpdated,
		/// DyResLoaded, ReinitBySetup or a mode change turn it back on. Example: "[NoInitList]"
		/// alone with an unchanged mode refreshes only item data.
		/// </summary>
		protected override void UpdateDynamicDataToViewImpl(string param = "")
		{
			Debug.Log("CardListUITask::UpdateDynamicDataToView");
			// Re-enabled on every update because the guide branch at the end may have disabled
			// them on an earlier update.
			this._cardListUICtrl.EnableAllScrollView();
			bool updateView = true;
			if (param.Contains(UVParam_NoInitList))
			{
				updateView = false;
			}
			if (param.Contains(UVParam_DataCacheUpdated) || param.Contains(UVParam_DyResLoaded) || param.Contains(UVParam_ReinitBySetup))
			{
				updateView = true;
			}
			// The controller tracks its own mode; when it differs, the layout switches and the
			// list must be rebuilt for the new item type.
			if (_cardListUICtrl.Mode != _mode)
			{
				_cardListUICtrl.SwitchMode(_mode);
				updateView = true;
			}
			var playerContext = GameClient.instance.playerContext;
            ConfUserGuideData userGuideData;
			switch (_mode)
			{
				case "CardList":
				{
					if (updateView)
					{
						// CardList sorts by the overlay's choice and gives each item a training
						// button.
						GameClient.instance.playerContext.SortCard(_cachedCardList, _currCardSortType);
						_cardListUICtrl.anyItemListPrefabUIController.InitWithList<ClientCardInfo>(_cachedCardList, _spriteDict, "TrainingButton");
					}
					else
					{
						_cardListUICtrl.anyItemListPrefabUIController.UpdateListItemData<ClientCardInfo>(_cachedCardList);
					}
					break;
				}
				case "FragmentList":
				{
					if (updateView)
					{
						// Fragments always use the default sort; the sort overlay does not apply
						// here.
						GameClient.instance.playerContext.SortCardFragment(_cachedCardFragmentList, SortType.Default);
						_cardListUICtrl.anyItemListPrefabUIController.InitWithList<ClientCardFragmentInfo>(_cachedCardFragmentList, _spriteDict, "CombineButton");
					}
					else
					{
						_cardListUICtrl.anyItemListPrefabUIController.UpdateListItemData<ClientCardFragmentInfo>(_cachedCardFragmentList);
					}
					break;
				}
				case "ChangeCard":
				{
					if (updateView)
					{
						GameClient.instance.playerContext.SortCard(_cachedCardList, _currCardSortType);
						// ChangeCard lists only cards not already in a battle team, each with a
						// join button.
						_cardListUICtrl.anyItemListPrefabUIController.InitWithList<ClientCardInfo>(_cachedCardList, _spriteDict, 
								"JoinBattleTeamButton", false, card => !card.IsInBattleTeam());
					}
					else
					{
						_cardListUICtrl.anyItemListPrefabUIController.UpdateListItemData<ClientCardInfo>(_cachedCardList);
					}
					break;
				}
				case "CardSell":
				{
					if (updateView)
					{
						// Sell lists cards outside any team, unlocked and under 3 stars. The count
						// and money labels update on every call, since select clicks pass
						// NoInitList and skip the rebuild.
						GameClient.instance.playerContext.SortCard(_cachedCardList, SortType.Default);
						_cardListUICtrl.anyItemListPrefabUIController.InitWithList<ClientCardInfo>(_cachedCardList, _spriteDict, 
								"SelectButton", false, card => !card.IsInBattleTeam() && !card.IsLock && card.Star < 3);
					}
					_cardListUICtrl.SetSellSelectedCount(_selectedList.Count);					
					_cardListUICtrl.SetCurrMoney(GameClient.instance.playerContext.gameMoney);
					_cardListUICtrl.SetTotalSellMoney(CalcTotalSellMoney());
					break;
				}
				case "CardDecomposeSelect":
				{
					if (updateView)
					{
						// Decompose lists unlocked cards outside a team with 3 or more stars.
						// After a rebuild each card in _selectedList is marked selected again.
						GameClient.instance.playerContext.SortCard(_cachedCardList, SortType.SubStarDec);
						_cardListUICtrl.anyItemListPrefabUIController.InitWithList<ClientCardInfo>(_cachedCardList, _spriteDict, 
								"SelectButton", false, card => !card.IsInBattleTeam() && !card.IsLock && card.Star >= 3);
						foreach (var card in _selectedList)
						{
							_cardListUICtrl.anyItemListPrefabUIController.SetSelected<ClientCardInfo>(card.CardInstanceId, true);
						}
					}
					_cardListUICtrl.SetDecomposeSelectCount(_selectedList.Count);
					break;
				}
				case "CardRebornSelect":
				{
					// Reborn rebuilds on every call whatever updateView says. It lists unlocked 3+
					// star cards outside a team with EvolutionLevel or OverFlyLevel at least 1.
					GameClient.instance.playerContext.SortCard(_cachedCardList, SortType.Default);
					_cardListUICtrl.anyItemListPrefabUIController.InitWithList<ClientCardInfo>(_cachedCardList, _spriteDict, 
								"SelectButton", false, card => !card.IsInBattleTeam() && !card.IsLock && card.Star >= 3 && (card.EvolutionLevel >= 1 || card.OverFlyLevel >= 1));
					break;
				}
				default:
				{
					break;
				}
			}
			// A guide step tied to this screen's loading disables scrolling and blocks input while
			// it runs. It queues a callback so the next OnUserGuideEnd pauses UserGuideUITask.
			userGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(CardListUITask).Name));
			if (userGuideData != null && userGuideData.IsActivateByUILoading)
			{
				this._cardListUICtrl.DisableAllScrollView();
				UserGuideUITask.LaunchUserGuide(userGuideData, null, delegate
				{
					BlockUIInput();
				}, delegate
				{
					UnblockUIInput();
				});
				eventOnUserGuideEnd += delegate
				{
					UITaskManager.Instance.PauseUITask("UserGuideUITask");
				};
			}
		}
		
		/// <summary>
		/// Sums SellMoney over the selection; for example, cards worth 100 and 250 give 350, and an
		/// empty selection gives 0.
		/// </summary>
		private int CalcTotalSellMoney()
		{
			int totalMoney = 0;
			foreach (var card in _selectedList)
			{
				totalMoney += card.SellMoney;
			}
			return totalMoney;
		}
		
		/// <summary>
		/// Resets the per-visit state that reinitList clears: sort type back to Default and no
		/// selection.
		/// </summary>
		protected void ClearDynamicContext()
		{
			_currCardSortType = SortType.Default;
			_selectedList.Clear();
		}
		
		#region UI消息监听
		
		/// <summary>
		/// Every handler begins with this guard, so clicks during a net task, guide step or
		/// non-running state are ignored. Pause runs before the next screen so this task is not
		/// left running.
		/// </summary>
		private void OnUIReturnButtonClick()
		{
			Debug.Log("CardListUITask::OnUIReturnButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CancelButton");
            OnUserGuideEnd();

            if (_returnAction != null)
			{
				Pause();
				_returnAction();
			}
			else
			{
				Pause();
				UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, null);
			}
		}
		
		/// <summary>
		/// Clicking the current tab does nothing. Otherwise a CardListUITask starts in plain
		/// CardList mode with a reinit and no return action.
		/// </summary>
		private void OnUICardLabelButtonClick()
		{
			Debug.Log("CardListUITask::OnUICardLabelButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			if (_mode == "CardList") // 重复选标签
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("PageButton");
            OnUserGuideEnd();

            string lastMode = _mode;
			ulong lastChangeCardInstanceId = _changeCardSrcInstanceId;
			int lastIndex = _changeCardSrcBattleTeamIndx;
			System.Action lastReturnAction = _returnAction;
			Pause();
			UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask task)
			{
				task.SetupForStart("CardList", 0, 0, true, null);
			});
		}
		
		/// <summary>
		/// Same flow as the card tab but opens the fragment list, again with a reinit and no return
		/// action.
		/// </summary>
		private void OnUIOnCardFragmentLabelButtonClick()
		{
			Debug.Log("CardListUITask::OnUIOnFragmentLabelButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			if (_mode == "FragmentList") // 重复选标签
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();

            string lastMode = _mode;
			ulong lastChangeCardInstanceId = _changeCardSrcInstanceId;
			int lastIndex = _changeCardSrcBattleTeamIndx;
			System.Action lastReturnAction = _returnAction;
			Pause();
			UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask task)
			{
				task.SetupForStart("FragmentList", 0, 0, true, null);
			});
		}
		
		/// <summary>
		/// Captures the current mode settings in locals before pausing. The sell screen's return
		/// action restarts CardListUITask with them, with a reinit, and keeps the original return
		/// action.
		/// </summary>
		private void OnUICardSellButtonClick()
		{
			Debug.Log("CardListUITask::OnUISellButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();

            string currMode = _mode;
			ulong currChangeCardSrcInstanceId = _changeCardSrcInstanceId;
			int currChangeCardSrcBattleTeamIndx = _changeCardSrcBattleTeamIndx;
			System.Action currReturnAction = _returnAction;
			Pause();
			UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask task)
			{
				System.Action returnAction = delegate
				{
					UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask thisTask)
					{
						thisTask.SetupForStart(currMode, currChangeCardSrcInstanceId, currChangeCardSrcBattleTeamIndx, true, currReturnAction);
					});
				};
				task.SetupForStart("CardSell", 0, 0, true, returnAction);
			});
		}
		
		/// <summary>
		/// Only plays the sound and ends any guide step; no enhance logic runs here.
		/// </summary>
		private void OnUICardAutoEnhanceButtonClick()
		{
			Debug.Log("CardListUITask::OnUIAutoEnhanceButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
			OnUserGuideEnd();
		}
		
		/// <summary>
		/// Toggles: if the selection count differs from the list's item count, adds every item not
		/// yet selected; otherwise deselects all. Example: 5 items with 2 picked adds the other 3.
		/// NoInitList then refreshes counts and money without a rebuild.
		/// </summary>
		private void OnUICardSelectAllButtonClick()
		{
			Debug.Log("CardListUITask::OnUISelectAllButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();

            if (_selectedList.Count != _cardListUICtrl.anyItemListPrefabUIController.DataItemList.Count)
			{
				foreach (var item in _cardListUICtrl.anyItemListPrefabUIController.DataItemList)
				{
					var card = item as ClientCardInfo;
					if (!_selectedList.Contains(card))
					{
						_selectedList.Add(card);
						_cardListUICtrl.anyItemListPrefabUIController.SetSelected<ClientCardInfo>(card.CardInstanceId, true);
					}
				}
			}
			else
			{
				foreach (var item in _cardListUICtrl.anyItemListPrefabUIController.DataItemList)
				{
					var card = item as ClientCardInfo;
					_cardListUICtrl.anyItemListPrefabUIController.SetSelected<ClientCardInfo>(card.CardInstanceId, false);
				}
				_selectedList.Clear();
			}
			UpdateDynamicDataToView(UVParam_NoInitList);
		}
		
		/// <summary>
		/// An empty selection is ignored. Input stays blocked until the net task stops. On success
		/// the selection is cleared, the snapshot and view are refreshed, and the response's
		/// ItemGet is shown. On failure a tip appears, chosen by isRelogin.
		/// </summary>
		private void OnUISellCommitButtonClick()
		{
			Debug.Log("CardListUITask::OnUISellCommitButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			if (_selectedList.Count == 0)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            List<ulong> selectedCardInstanceIdList = new List<ulong>();
			foreach (var card in _selectedList)
			{
				selectedCardInstanceIdList.Add(card.CardInstanceId);
			}
			BlockUIInput();
			var net = new CardSellNetTask(selectedCardInstanceIdList);
			net.onStop += delegate(Task task)
			{
				CardSellNetTask returnTask = task as CardSellNetTask;
				UnblockUIInput();
				if (returnTask.isSuccess)
				{
					_selectedList.Clear();
					UpdateDynamicDataCache();
					UpdateDynamicDataToView(string.Empty);
					UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate(GetItemUITask getItemTask)
					{
						getItemTask.SetupForStart(returnTask.Msg.ItemGet);
					});
				}
				else
				{
					if (returnTask.isRelogin)
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
							TipsBoxTask.EndTimeSelection.Medium);
					}
					else
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
							TipsBoxTask.EndTimeSelection.Medium);
					}
				}
			};
			net.Start();
		}
		
		/// <summary>
		/// Hands _selectedList to DecomposeUITask from the start callback, then empties this task's
		/// selection.
		/// </summary>
		private void OnUICardDecomposeConfirmButtonClick()
		{
			Debug.Log("CardListUITask::OnUICardDecomposeConfirmButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
			OnUserGuideEnd();
			Pause();

			UITaskManager.Instance.StartUITask<DecomposeUITask>(typeof(DecomposeUITask).Name, delegate(DecomposeUITask task)
			{
				task.SetDecomposeCardList(_selectedList);
			});
			_selectedList.Clear();
		}
		
		/// <summary>
		/// The card decompose tab is this screen, so only the sound and guide step run.
		/// </summary>
		private void OnUICardDecomposeTabClick()
		{
			Debug.Log("CardListUITask::OnUICardDecomposeTabClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			OnUserGuideEnd();
		}
		
		/// <summary>
		/// Forwards _returnAction so returning from the equipment decompose list goes back to the
		/// same place this screen would.
		/// </summary>
		private void OnUIEquipDecomposeTabClick()
		{
			Debug.Log("CardListUITask::OnUIEquipDecomposeTabClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			OnUserGuideEnd();
			Pause();
			UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name, delegate(EquipListUITask listTask)
			{
				listTask.SetupForStartForDecomposeSelect(null, true, _returnAction);
			});
		}
		
		/// <summary>
		/// Kongfu counterpart of the equipment tab, forwarding _returnAction the same way.
		/// </summary>
		private void OnUIKongfuDecomposeTabClick()
		{
			Debug.Log("CardListUITask::OnUIKongfuDecomposeTabClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			OnUserGuideEnd();
			Pause();
			UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name, delegate(KongfuListUITask listTask)
			{
				listTask.SetupForStartForDecomposeSelect(null, true, _returnAction);
			});
		}
		
		# region 排序
		
		/// <summary>
		/// Shows the overlay on top, loads it with the current sort type and subscribes the close
		/// handler that applies the choice.
		/// </summary>
		private void OnUICardSortButtonClick()
		{
			Debug.Log("CardListUITask::OnUICardSortButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
			OnUserGuideEnd();

			SceneManager.instance.PushStack(_sortUILayer);
			_sortUIController.ClearContext();
			_sortUIController.SwitchMode("Card");
			_sortUIController.SetCurrentSortType(_currCardSortType);
			_sortUIController.eventOnButtonCloseClick += OnCardSortUIButtonCloseClick;
		}
		
		/// <summary>
		/// Closing with an unchanged sort only removes the overlay. A new sort is stored and the
		/// view refreshed with an empty param, which rebuilds and re-sorts since updateView starts
		/// true.
		/// </summary>
		private void OnCardSortUIButtonCloseClick()
		{
			Debug.Log("CardListUITask::OnCardSortUIButtonCloseClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CancelButton");
			OnUserGuideEnd();

			SceneManager.instance.RemoveFromStack(_sortUILayer);
			if (_currCardSortType == _sortUIController.currSortType)
			{
				return;
			}
			_currCardSortType = _sortUIController.currSortType;
			_sortUIController.ClearContext();
			UpdateDynamicDataToView(string.Empty);
		}
		
		#endregion
		
		/// <summary>
		/// Opens CardInfoUITask with buttons that depend on the mode. Each return closure restarts
		/// this screen in the same mode with reinitList false, keeping selection and sort.
		/// </summary>
		private void OnUICardPictureSpriteClick(CardListItemUIController cardCtrl)
		{
			Debug.Log("CardListUITask::OnCardPictureSpriteClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();

            switch (_mode)
			{
				case "CardList":
				{
					Pause();
					UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate(CardInfoUITask task)
					{
						var cardInfo = GameClient.instance.playerContext.GetClientCardInfoById(cardCtrl.CardInstanceId);
						// Button list is a comma-joined string; the lock button shown depends on
						// the card's current IsLock.
						task.SetupOnStart(cardInfo, "CultivationButton," + ( cardInfo.IsLock ? "UnlockButton" : "LockButton" ),
									delegate()
									{
										UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask returnTask)
										{
											returnTask.SetupForStart(_mode, _changeCardSrcInstanceId, _changeCardSrcBattleTeamIndx, false, _returnAction);
										});
									},
									"DetailInfo");
					});
					break;
				}
				case "ChangeCard":
				{
					Pause();
					UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate(CardInfoUITask task)
					{
						task.SetupOnStart(GameClient.instance.playerContext.GetClientCardInfoById(cardCtrl.CardInstanceId),
								"IntoBattleButton", delegate()
								{
									UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask returnTask)
									{
										returnTask.SetupForStart(_mode, _changeCardSrcInstanceId, _changeCardSrcBattleTeamIndx, false, _returnAction);
									});
								},
								"DetailInfo");
						// Gives the info screen the slot and source card so it can perform the
						// same join as the list's join button.
						task.SetupJoinBattleInfo(_changeCardSrcBattleTeamIndx, _changeCardSrcInstanceId);
					});
					break;
				}
				case "CardSell":
				{
					Pause();
					UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate(CardInfoUITask task)
					{
						task.SetupOnStart(GameClient.instance.playerContext.GetClientCardInfoById(cardCtrl.CardInstanceId), string.Empty,
								delegate()
								{
									UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask returnTask)
									{
										returnTask.SetupForStart(_mode, _changeCardSrcInstanceId, _changeCardSrcBattleTeamIndx, false, _returnAction);
									});
								},
								"DetailInfo");
					});
					break;
				}
				case "CardDecomposeSelect":
				{
					Pause();
					UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate(CardInfoUITask task)
					{
						task.SetupOnStart(GameClient.instance.playerContext.GetClientCardInfoById(cardCtrl.CardInstanceId), string.Empty,
								delegate()
								{
									UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask returnTask)
									{
										returnTask.SetupForStartForDecomposeSelect(null, false, _returnAction);
									});
								},
								"DetailInfo");
					});
					break;
				}
				case "CardRebornSelect":
				{
					Pause();
					UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate(CardInfoUITask task)
					{
						task.SetupOnStart(GameClient.instance.playerContext.GetClientCardInfoById(cardCtrl.CardInstanceId), string.Empty,
								delegate()
								{
									UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask returnTask)
									{
										returnTask.SetupForStartForRebornSelect(false, _returnAction);
									});
								},
								"DetailInfo");
					});
					break;
				}
				default:
					break;
			}
		}
		
		/// <summary>
		/// Looks up the card by its config CardId, not an instance, since fragments have no card
		/// instance; this handler has no input guard.
		/// </summary>
		private void OnUICardFragmentPictureSpriteClick(CardFragmentListItemUIController ctrl)
		{
			OnUserGuideEnd();
			PMCommonUtility.PlaySoundWithID("CommonButton");
			Pause();
			UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate(CardInfoUITask task)
			{
				task.SetupOnStart(LogicDataHelper.ConfigDataLoader.GetCardInfo(ctrl.CardId),
								string.Empty, delegate()
								{
									UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask returnTask)
									{
										returnTask.SetupForStart(_mode, _changeCardSrcInstanceId, _changeCardSrcBattleTeamIndx, false, _returnAction);
									});
								}, (System.Action)null);
			});
		}
		
		/// <summary>
		/// Rejects swapping a card with itself, a card missing from the context, or a nonzero
		/// CheckBattleTeamCardChange code, which is shown as a tip. Only after these checks does
		/// the net task run. On success the battle team screen opens focused on the new card.
		/// </summary>
		private void OnUICardJoinBattleTeamButtonClick(CardListItemUIController cardCtrl)
		{
			Debug.Log("CardListUITask::OnUIJoinBattleTeamButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			OnUserGuideEnd();
            PMCommonUtility.PlaySoundWithID("CommonButton");
			if (_changeCardSrcInstanceId == cardCtrl.CardInstanceId)
			{
				Debug.LogError("_srcCardInstanceId == instanceid");
				return;
			}
			var joinCardInfo = GameClient.instance.playerContext.GetClientCardInfoById(cardCtrl.CardInstanceId);
			if (joinCardInfo == null)
			{
				Debug.LogError("GetClientCardInfoById null");
				return;
			}
			int checkCode = GameClient.instance.playerContext.CheckBattleTeamCardChange(_changeCardSrcBattleTeamIndx, 
						_changeCardSrcInstanceId, cardCtrl.CardInstanceId);
			if (checkCode != 0)
			{
				TipsBoxTask.Show(GameClient.instance.playerContext.GetReasonForCheckBattleTeamCardChange(checkCode));
				return;
			}
			BlockUIInput();
			var net = new BattleTeamCardChangeNetTask(_changeCardSrcBattleTeamIndx, _changeCardSrcInstanceId, cardCtrl.CardInstanceId);
			net.onStop += (Task task) =>
			{
				BattleTeamCardChangeNetTask changeTask = task as BattleTeamCardChangeNetTask;
				UnblockUIInput();
				if (changeTask.isSuccess)
				{
					Pause();
					UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, delegate(BattleTeamUITask btTask)
					{
						btTask.SetupForStartBySelfTeam(cardCtrl.CardInstanceId);
					});
				}
				else
				{
					if (changeTask.isRelogin)
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
							TipsBoxTask.EndTimeSelection.Medium);
					}
					else
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
							TipsBoxTask.EndTimeSelection.Medium);
					}
				}
			};
			net.Start();
		}
		
		/// <summary>
		/// Reborn mode hands off at once. Other modes toggle the card in _selectedList and its
		/// selected mark, then refresh counts with NoInitList.
		/// </summary>
		private void OnUICardSelectButtonClick(CardListItemUIController cardCtrl)
		{
			Debug.Log("CardListUITask::OnUICardSelectButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
			OnUserGuideEnd();
			if (_mode == "CardRebornSelect")
			{
				OnUICardSelectButtonClickForRebornSelect(cardCtrl);
				return;
			}
			ClientCardInfo clickCard = GameClient.instance.playerContext.GetClientCardInfoById(cardCtrl.CardInstanceId);
			if (_selectedList.Contains(clickCard))
			{
				_selectedList.Remove(clickCard);
				_cardListUICtrl.anyItemListPrefabUIController.SetSelected<ClientCardInfo>(clickCard.CardInstanceId, false);
			}
			else
			{
                //添加合成选择的最多卡牌数判断
                if (_mode == "CardDecomposeSelect" && _selectedList.Count >= 6)
                {
                    return;
                }
				_selectedList.Add(clickCard);
				_cardListUICtrl.anyItemListPrefabUIController.SetSelected<ClientCardInfo>(clickCard.CardInstanceId, true);
			}
			UpdateDynamicDataToView(UVParam_NoInitList);
		}
		
		/// <summary>
		/// Called only from the guarded select handler, so it repeats no guard; DecomposeUITask
		/// opens in "Reborn" mode with the clicked card.
		/// </summary>
		private void OnUICardSelectButtonClickForRebornSelect(CardListItemUIController cardCtrl)
		{
			Pause();
			PMCommonUtility.PlaySoundWithID("CommonButton");
			UITaskManager.Instance.StartUITask<DecomposeUITask>(typeof(DecomposeUITask).Name, delegate(DecomposeUITask decomposeTask)
			{
				decomposeTask.SetupForStart(false, "Reborn");
				decomposeTask.SetRebornCard(GameClient.instance.playerContext.GetClientCardInfoById(cardCtrl.CardInstanceId));
			});
		}
		
		/// <summary>
		/// Gated by the Cultivation level requirement: for example, bjLevel 9 against NeedLevel 10
		/// shows LowerLevelInfo and stays here. Its return closure restarts with reinitList true.
		/// </summary>
		private void OnUICardTrainingButtonClick(CardListItemUIController cardCtrl)
		{
			Debug.Log("CardListUITask::OnUICardTrainingButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			OnUserGuideEnd();
			PMCommonUtility.PlaySoundWithID("CommonButton");
			ConfMainSceneUIFunctionLevelRequirement tipInfo;
			tipInfo = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.Cultivation);
			if (GameClient.instance.playerContext.bjLevel < tipInfo.NeedLevel)
			{
				TipsBoxTask.Show(tipInfo.LowerLevelInfo);
				return;
			}
			Pause();
			UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate(CardInfoUITask task)
			{
				task.SetupOnStart(GameClient.instance.playerContext.GetClientCardInfoById(cardCtrl.CardInstanceId), "CultivationButton,LockButton",
							delegate()
							{
								UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask returnTask)
								{
									returnTask.SetupForStart(_mode, _changeCardSrcInstanceId, _changeCardSrcBattleTeamIndx, true, _returnAction);
								});
							},
							"Enhance");
			});
		}
		
		/// <summary>
		/// Does not pause this task; it passes itself to LookForDropUITask, and the return closure
		/// restarts this screen with a reinit.
		/// </summary>
		private void OnUICardFragmentLookForDropButtonClick(CardFragmentListItemUIController cardCtrl)
		{
			Debug.Log("CardListUITask::OnUICardLookForDropButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
			OnUserGuideEnd();
			UITaskManager.Instance.StartUITask<LookForDropUITask>(typeof(LookForDropUITask).Name, delegate(LookForDropUITask task)
			{
				task.SetupForStart(GameClient.instance.playerContext.GetClientCardFragmentInfoById(cardCtrl.CardId),
							this, delegate()
							{
								UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate(CardListUITask returnTask)
								{
									returnTask.SetupForStart(_mode, _changeCardSrcInstanceId, _changeCardSrcBattleTeamIndx, true, _returnAction);
								});
							});
			});
		}
		
		/// <summary>
		/// On success refreshes the snapshot and view, then shows one CARD item of the combined
		/// cardId with count 1. cardId is read before the net task so the callback uses the value
		/// from the click.
		/// </summary>
		private void OnUICardFragmentCombineButtonClick(CardFragmentListItemUIController cardCtrl)
		{
			Debug.Log("CardListUITask::OnUICardCombineButtonClick");
			if (_blockUIInput || state != TaskState.Running)
			{
				return;
			}
			PMCommonUtility.PlaySoundWithID("CommonButton");
			OnUserGuideEnd();
			BlockUIInput();
			int cardId = cardCtrl.CardId;
			var net = new CardFragmentCombineNetTask(cardId);
			net.onStop += (Task task) =>
			{
				CardFragmentCombineNetTask combineTask = task as CardFragmentCombineNetTask;
				UnblockUIInput();
				if (combineTask.isSuccess)
				{
					UpdateDynamicDataCache();
					UpdateDynamicDataToView(string.Empty);
					var dropItemInfoList = new List<ProDropItemInfo>();
					ProDropItemInfo dropItemInfo = new ProDropItemInfo();
					dropItemInfo.Id = cardId;
					dropItemInfo.Type = (int)ItemType.CARD;
					dropItemInfo.Num = 1;
					dropItemInfoList.Add(dropItemInfo);
					UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate(GetItemUITask getItemTask)
					{
						getItemTask.SetupForStart(dropItemInfoList);
					});
				}
				else
				{
					if (combineTask.isRelogin)
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
							TipsBoxTask.EndTimeSelection.Medium);
					}
					else
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
							TipsBoxTask.EndTimeSelection.Medium);
					}
				}
			};
			net.Start();
		}
		#endregion
		
		#region 用户引导
		
		/// <summary>
		/// Holds at most the callbacks queued since the last OnUserGuideEnd; it is cleared when
		/// fired, on pause and on stop.
		/// </summary>
		private event System.Action eventOnUserGuideEnd;
		
		/// <summary>
		/// Every handler calls this, so one click fires and clears the pending callback that pauses
		/// the guide task. It then launches any guide step set to start on a click at this screen's
		/// location.
		/// </summary>
		protected override void OnUserGuideEnd()
		{
			if (eventOnUserGuideEnd != null)
			{
				eventOnUserGuideEnd();
				eventOnUserGuideEnd = null;
			}
			var userGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(CardListUITask).Name));
			if (userGuideData != null && userGuideData.IsActivateByUIClicked)
			{
				UserGuideUITask.LaunchUserGuide(userGuideData, null, delegate
				{
					BlockUIInput();
				}, delegate
				{
					UnblockUIInput();
				});
				eventOnUserGuideEnd += delegate
				{
					UITaskManager.Instance.PauseUITask("UserGuideUITask");
				};
			}
		}
		
		#endregion
	}
}
