/*
 * Runs the activity screen. It loads the GameActivityUI layer, finds its GameActivityUIController,
 * subscribes handlers to the controller's events and pushes the layer onto the scene stack before
 * showing the view. Each handler returns early while input is blocked or the task is not Running,
 * then shows a tip, opens another UI task, or sends a request net task whose onStop callback
 * unblocks input and updates the view. The gacha path chains a request, an atlas load that fills
 * shared fields (_spriteInfoDic, the getOne fields, tenGetCardInfoList) and a finish handler that
 * shows a one-card or ten-card result. Sprite atlases for first-recharge gifts, time-limited gacha
 * cards and month VIP bonuses are collected before the view is first shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Config;
using System.Linq;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// Activity screen task built on the loading-aware UI task base, with its own layer, controller
	/// bindings and request handlers.
	/// </summary>
	public class GameActivityUITask : UITaskBaseWithLoading
	{
		/// <summary>
		/// Casts the base _uiCtrl. It yields null until a GameActivityUIController has been
		/// assigned, which is how OnLoadResComplete tells a first load from a later one.
		/// </summary>
		protected GameActivityUIController _gameActivityUiCtrl
		{
			get { return _uiCtrl as GameActivityUIController; }
			set { _uiCtrl = value; }
		}
		
		/// <summary>
		/// The task name is the class name. The restart callbacks in OnSuperCardSpriteClick and
		/// CheckGold use the same name to reopen this task.
		/// </summary>
		public GameActivityUITask() : base(typeof(GameActivityUITask).Name) {}

		/// <summary>
		/// Sprite infos for a ten-draw result, keyed by atlas path so each atlas appears once. The
		/// dictionary is cleared on every successful gacha response and its atlases are filled in
		/// OnGetTenFinished.
		/// </summary>
		private Dictionary<string, SpriteInfo> _spriteInfoDic = new Dictionary<string, SpriteInfo>();
		/// <summary>
		/// Normal-picture and cut-in sprite infos for a single draw. They are set in the gacha
		/// response callback and given their atlases in OnGetOneFinished.
		/// </summary>
		private SpriteInfo getOneNormalSpriteInfo = null;
		private SpriteInfo getOneCutInSpriteInfo = null;
		/// <summary>
		/// The card from the last single draw, shown by OnGetOneFinished.
		/// </summary>
		private ClientCardInfo getOneCardInfo;
		/// <summary>
		/// Cards of the last ten-draw, in the order of the response's id list.
		/// </summary>
		private List<ClientCardInfo> tenGetCardInfoList = new List<ClientCardInfo>();
		
		// flags
		private bool isAgain = false;
		
		/// <summary>
		/// Requests a tab for the next view update only. UpdateDynamicDataToViewImpl consumes it
		/// and resets it to Invalid, so it must be called before the view is shown.
		/// </summary>
		public void SetupForStartByCustomTabType(GameActivityUIController.ActivityTabType tabType)
		{
			_defaultTabType = tabType;
		}
		
		protected override bool OnStart()
		{
			Debug.Log("GameActivityUITask::OnStart");
			return base.OnStart();
		}
		
		protected override void OnStop()
		{
			Debug.Log("GameActivityUITask::OnStop");
			base.OnStop();
		}
		
		protected override bool OnResume()
		{
			Debug.Log("GameActivityUITask::OnResume");
			
			// Clears the again flag, so the first single draw after a resume uses the full
			// presentation and not the quick one.
			isAgain = false;
			
			return base.OnResume();
		}

		protected override void OnPause()
		{
			Debug.Log("GameActivityUITask::OnPause");
			base.OnPause();
		}

		/// <summary>
		/// Invalid means no tab was requested. The value is passed unchanged to ShowGameActivityUI.
		/// </summary>
		protected GameActivityUIController.ActivityTabType _defaultTabType = GameActivityUIController.ActivityTabType.Invalid;
		
		protected override void OnLoadResComplete()
		{
			Debug.Log("GameActivityUITask::OnLoadResComplete");
					
			// Lookup and event binding run only while no controller is set, so later loads reuse
			// the controller without subscribing the handlers twice.
			if (_gameActivityUiCtrl == null)
			{
				// Passing true also finds controllers on inactive objects. Only the first
				// controller found is used.
				var finders = _uiLayer.GetComponentsInChildren<GameActivityUIController>(true);
				if (finders.Length == 0)
				{
					throw new System.Exception("GameActivityUIController can not find");
				}
				
				_gameActivityUiCtrl = finders[0];

				// Bind controller events
				_gameActivityUiCtrl.EventOnButtonMainSceneClick += OnUIMainUIButtonClick;
				_gameActivityUiCtrl.EventOnButtonHaveLunchClick += OnHaveLunchButtonClick;
				_gameActivityUiCtrl.EventOnButtonHaveSupperClick += OnHaveSupperButtonClick;
				_gameActivityUiCtrl.EventOnButtonGoToRechargeClick += OnGoToRechargeButtonClick;
				_gameActivityUiCtrl.EventOnFirstRechargeBonusItemClick += OnFirstRechargeBonusItemClick;
				_gameActivityUiCtrl.EventOnSuperRareGachaOneGetButtonClick += EventOnSuperRareGachaOneGetButtonClick;
				_gameActivityUiCtrl.EventOnSuperRareGachaTenGetButtonClick += EventOnSuperRareGachaTenGetButtonClick;
				_gameActivityUiCtrl.EventOnOneGetAgainButtonClick += EventOnSuperRareGachaGetAgainButtonClick;
				_gameActivityUiCtrl.EventOnMonthVIPGetBonus += EventOnMonthVIPGetBonus;
				// This is a plain assignment, not a subscription, so it replaces any earlier
				// handler on that action.
				_gameActivityUiCtrl.OnBiaoJuProfitGetItemAction = OnProfitGetItemButtonClick;
				_gameActivityUiCtrl.EventOnSuperCardSpriteClick += OnSuperCardSpriteClick;

				_gameActivityUiCtrl.RegScoreBonusBoxItemClickEvent(OnTLGScoreRewardBoxItemClick);
				_gameActivityUiCtrl.RegRechargeBonusBoxClickEvent(OnPreviewRechargeBonusClick, OnGetRechargeBonusButtonClick);
			}
			
			// A depth of -1 means the layer is not on the stack. Pushing only in that case keeps a
			// reload from adding a second entry.
			if (SceneManager.instance.GetDepthInStack(_uiLayer) == -1)
			{
				SceneManager.instance.PushStack(_uiLayer);
				
			}
			
			// The view is filled before input is unblocked, so the first clicks reach a populated
			// screen.
			UpdateDynamicDataToView();
			UnblockUIInput();

			PMCommonUtility.PlaySoundWithID("TakeFood");
		}
		
		protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
		{	
			var sceneMgr = SceneManager.instance;

			// Reuses the layer with this name if one exists, otherwise creates it from the single
			// resource path.
			_uiLayer = sceneMgr.FindOrCreateLayer(
				"GameActivityUI",
				ScreenLayerType.UI,
				new string[] { ResourcePathHelper.GetResPath("GameActivityUI"), });

			// Subscribes the supplied callback to the layer's events, which is how the loading
			// base class learns the layer has finished loading.
			_uiLayer.events += OnLayerLoadFinished;
		}

		protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
		{
			Debug.Log("GameActivityUITask::OnLayerLoadFinished");
			base.OnLayerLoadFinished(layerName, eventName, param);
		}

		/// <summary>
		/// Returns true only while TotalRechargeNum is exactly 0; any other count returns false.
		/// </summary>
		protected override bool IsNeedReloadDynamicRes()
		{
			var playerContext = GameClient.instance.playerContext;
			//already recharged, don't need to show first recharge bonus
			if (playerContext.TotalRechargeNum != 0)
				return false;
			return true;
		}
		
		protected override bool IsNeedUpdateDynamicDataCache()
		{
			// Always false, whatever the player state.
			return false;
		}
		
		protected virtual void UpdateDynamicDataCacheImpl()
		{
		}
		
		/// <summary>
		/// Adds atlases, keyed by atlas path, from three sources: first-recharge gift items (only
		/// while nothing has been recharged), time-limited gacha card pictures (only while that
		/// gacha is open), and the month VIP daily bonus list. A ContainsKey check keeps every key
		/// unique, and null or empty atlas names are skipped.
		/// </summary>
		protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
		{
			var playerContext = GameClient.instance.playerContext;
			if (playerContext.TotalRechargeNum == 0)
			{
				var fRDic = LogicDataHelper.ConfigDataLoader.GetFirstRechargeGfitBoxMap();
				foreach(KeyValuePair<int, ConfFirstRechargeGiftBox> pair in fRDic)
				{
					string spriteAtlasName = null;
					string spriteName = null;
					bool existed = false;
					// Resolves the atlas and sprite for an item type and id. Only the atlas name
					// is used here; the sprite name and existed flag are ignored.
					PlayerContext.GetDetailFromItemIdAndType(pair.Value.ItemType, pair.Value.ItemId, out spriteAtlasName, out spriteName, ref existed);
					if (!string.IsNullOrEmpty(spriteAtlasName) && !spriteDict.ContainsKey(spriteAtlasName))
					{
						spriteDict.Add(spriteAtlasName, new SpriteInfo(spriteAtlasName));
					}
				}
			}
			if (playerContext.IsTimeLimitedGachaOpen)
			{
				var cardIdList = playerContext.TimeLimitedGachaCardList;
				foreach(int cardId in cardIdList)
				{
					var card = LogicDataHelper.ConfigDataLoader.GetCardInfo(cardId);
					var cardPicInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(card.CardPictureId);
					// The key here is the card's NormalPicRes itself. A SpriteInfo is built for
					// every card but is added only when that key is new.
					var tempSpiteInfo = new SpriteInfo(cardPicInfo.NormalPicRes);
					if (!spriteDict.ContainsKey(cardPicInfo.NormalPicRes))
					{
						spriteDict.Add(cardPicInfo.NormalPicRes, tempSpiteInfo);
					}
				}
			}
			
			// Read whether or not the player holds a month card. An empty bonus list adds nothing.
			var dailyBonus = playerContext.MonthVIPDailyBonus;
			foreach(ProDropItemInfo dropInfo in dailyBonus)
			{
				string spriteAtlasName = null;
				string spriteName = null;
				bool existed = false;
				PlayerContext.GetDetailFromDropItemInfo(dropInfo, out spriteAtlasName, out spriteName, ref existed);
				if (!string.IsNullOrEmpty(spriteAtlasName) && !spriteDict.ContainsKey(spriteAtlasName))
				{
					spriteDict.Add(spriteAtlasName, new SpriteInfo(spriteAtlasName));
				}
			}
		}

		protected override void UpdateDynamicDataToViewImpl(string param = "")
		{
			if (_gameActivityUiCtrl != null)
			{
				// Passes the sprites collected for the dynamic load and any pending tab request.
				_gameActivityUiCtrl.ShowGameActivityUI(true, _spriteDict, _defaultTabType);
				
				// Reset right after use, so later view updates (for example after a gacha load) do
				// not force the tab again.
				_defaultTabType = GameActivityUIController.ActivityTabType.Invalid;
			}
		}

		protected override void OnUIMainUIButtonClick()
		{
			if (_blockUIInput || state != TaskState.Running)
				return;
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			// This task is stopped before the main scene task starts. No setup callback is given.
			Stop();
			UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, null);
		}
		
		protected void OnHaveLunchButtonClick()
		{
			if (_blockUIInput || state != TaskState.Running)
				return;
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			// Arrive and Packed both send a meal request, and the response's IsPacked picks the
			// tip to show. NonArrival and Eated only show a tip. Any other state does nothing.
			switch (_gameActivityUiCtrl.LunchState)
			{
			case GameActivityUIController.MealState.Arrive:
			case GameActivityUIController.MealState.Packed:
				{
					// Input is blocked before the request. Every outcome of onStop unblocks it
					// before it updates the view or shows a tip.
					BlockUIInput();
					var netTask = new MesshallMealReqNetTask();
					netTask.onStop += delegate(Task task)
					{
						UnblockUIInput();
						var returnTask = task as MesshallMealReqNetTask;
						if (netTask.isSuccess)
						{
							_gameActivityUiCtrl.UpdateLunchState();
							if (returnTask.Msg.IsPacked)
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_PackedStrengthAdd").Value);
							else
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_NormalStrengthAdd").Value);
						}
						else 
						{
							// A failed request shows the relogin message when isRelogin is set,
							// otherwise the generic failure message.
							if (returnTask.isRelogin){
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value);
							}else{
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value);
							}
						}
					};
					// One net task type serves both meals; IsLunch true selects lunch, and the
					// supper handler sets it false.
					netTask.IsLunch = true;
					netTask.Start();
				}
				break;
			case GameActivityUIController.MealState.NonArrival:
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_NonArrival").Value);
				break;
			case GameActivityUIController.MealState.Eated:
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Eated").Value);
				break;
			}
		}

		protected void OnHaveSupperButtonClick()
		{
			if (_blockUIInput || state != TaskState.Running)
				return;
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			// Same flow as the lunch handler, but it reads SupperState and refreshes it through
			// UpdateSupperState.
			switch (_gameActivityUiCtrl.SupperState)
			{
			case GameActivityUIController.MealState.Arrive:
			case GameActivityUIController.MealState.Packed:
				{
					BlockUIInput();
					var netTask = new MesshallMealReqNetTask();
					netTask.onStop += delegate(Task task)
					{
						UnblockUIInput();
						var returnTask = task as MesshallMealReqNetTask;
						if (returnTask.isSuccess)
						{
							_gameActivityUiCtrl.UpdateSupperState();
							if (returnTask.Msg.IsPacked)
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_PackedStrengthAdd").Value);
							else
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_NormalStrengthAdd").Value);
						}
						else 
						{
							if (returnTask.isRelogin){
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value);
							}else{
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value);
							}
						}
					};
					netTask.IsLunch = false;
					netTask.Start();
				}
				break;
			case GameActivityUIController.MealState.NonArrival:
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_NonArrival").Value);
				break;
			case GameActivityUIController.MealState.Eated:
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Eated").Value);
				break;
			}
		}

		protected void OnGoToRechargeButtonClick()
		{
			if (_blockUIInput || state != TaskState.Running)
				return;
			
			PMCommonUtility.PlaySoundWithID("CommonButton");

			// This task is stopped before the recharge task opens, and the recharge task is set up
			// with the "Recharge" argument.
			Stop();
			UITaskManager.Instance.StartUITask<RechargeUITask>(typeof(RechargeUITask).Name, delegate(RechargeUITask uiTask) {
				
				var arg = uiTask;
				
				arg.SetupForStart("Recharge"); 
			});
		}
		
		
		/// <summary>
		/// _idx is a position in the gift box map's enumeration order, not a map key. For example,
		/// _idx 2 picks the third pair enumerated.
		/// </summary>
		protected void OnFirstRechargeBonusItemClick(int _idx)
		{
			if (_blockUIInput || state != TaskState.Running)
				return;
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			var fRDic = LogicDataHelper.ConfigDataLoader.GetFirstRechargeGfitBoxMap();
			int i = 0;
			ConfFirstRechargeGiftBox bonusBox = null;
			foreach(KeyValuePair<int, ConfFirstRechargeGiftBox> pair in fRDic)
			{
				if (i == _idx)
				{
					bonusBox = pair.Value;
					break;
				}
				i++;
			}
			// Equip and EquipFragment open the detail task with equip config, and Kongfu and
			// KongfuFragment open it with kongfu config. Item opens the item info task. Other item
			// types open nothing.
			switch(bonusBox.ItemType)
			{
			case ItemType.Equip:
			case ItemType.EquipFragment:
				{
					UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, delegate(EquipKongfuDetailUITask task) {
						
						task.SetupForStart(LogicDataHelper.ConfigDataLoader.GetEquipInfo(bonusBox.ItemId)); 
					});
				}
				break;
			case ItemType.Kongfu:
			case ItemType.KongfuFragment:
				{
					UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, delegate(EquipKongfuDetailUITask task) {
						
						task.SetupForStart(LogicDataHelper.ConfigDataLoader.GetKongfuInfo(bonusBox.ItemId)); 
					});
				}
				break;
			case ItemType.Item:
				{
					// The item config is looked up before the task starts and captured by the
					// callback. The equip and kongfu branches look it up inside the callback.
					var itemInfo = LogicDataHelper.ConfigDataLoader.GetItemInfo(bonusBox.ItemId);
					UITaskManager.Instance.StartUITask<ItemInfoUITask>(typeof(ItemInfoUITask).Name, delegate(ItemInfoUITask task) {
						task.SetupForStart(itemInfo);
					});
				}
				break;
			}
		}
		
		protected void OnPreviewRechargeBonusClick(RechargeBonusItemController _ctrl)
		{
			if (_blockUIInput || state != TaskState.Running)
				return;
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			UITaskManager.Instance.StartUITask<GiftPreviewUITask>(typeof(GiftPreviewUITask).Name, delegate(GiftPreviewUITask task) {
				// BoxIndex indexes ActiveGiftBoxInfoList. The content is read when the preview
				// task's setup callback runs.
				task.SetupForStart(GameClient.instance.playerContext.ActiveGiftBoxInfoList[_ctrl.BoxIndex].BoxContent);
			});
		}
		
		protected void OnGetRechargeBonusButtonClick(RechargeBonusItemController _ctrl)
		{
			if (_blockUIInput || state != TaskState.Running)
				return;

			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			// Input is blocked before the switch. NotReady and Opened unblock right after their
			// tip, and Ready unblocks in the request's onStop.
			BlockUIInput();
			switch(_ctrl.BoxState)
			{
			case RechargeBonusItemController.BonusBoxState.NotReady:
				{
					TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_NotEnoughRecharge").Value);
					UnblockUIInput();
				}
				break;
			case RechargeBonusItemController.BonusBoxState.Opened:
				{
					TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_AlreadyGotBonus").Value);
					UnblockUIInput();
				}
				break;
			case RechargeBonusItemController.BonusBoxState.Ready:
				{
					var netTask = new RechargeBonusOpenReqNetTask();
					netTask.onStop += delegate(Task task)
					{
						UnblockUIInput();
						var returnTask = task as RechargeBonusOpenReqNetTask;
						if (returnTask.isSuccess)
						{
							// Recharge info is refreshed before the reward screen opens, so the
							// box no longer shows as ready.
							_gameActivityUiCtrl.UpdateRechargeInfo();
							UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate(GetItemUITask getitemTask) {
								getitemTask.SetupForStart(returnTask.Msg.BoxContent);
							});
						}
						else 
						{
							if (returnTask.isRelogin)
							{
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value);
							}
							else
							{
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value);
							}
						}
					};
					// The request carries the box's AchieveNum, not its index in the list.
					netTask.AchieveNum = GameClient.instance.playerContext.ActiveGiftBoxInfoList[_ctrl.BoxIndex].AchieveNum;
					netTask.Start();
				}
				break;
			}
		}

		protected void OnProfitGetItemButtonClick(GameActivityBiaoJuProfitItemController sender)
		{
			if (_blockUIInput || state != TaskState.Running)
				return;
			
			PMCommonUtility.PlaySoundWithID("CommonButton");

			// The level and claimed checks run on the client and skip the request. The server's -1
			// and -2 results below map to the same two tips.
			if (sender.ProfitData.NeedLevel > GameClient.instance.playerContext.bjLevel)
			{
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BiaoJuProfitGetLevelNotEnough").Value);
				return;
			}
			
			if (sender.isGotReward)
			{
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BiaoJuProfitGetFinished").Value);
				return;
			}

			BlockUIInput();
			var getNetTask = new PlayerLevelProfitGetReqNetTask(sender.ProfitData.Index);
			getNetTask.onStop += delegate(Task task)
			{
				UnblockUIInput();
				var returnTask = task as PlayerLevelProfitGetReqNetTask;
				if (returnTask.isSuccess)
				{
					// Marks the item claimed locally with state 1 and refreshes the tab's
					// new-event tag from the player context.
					sender.SetRewardGetState(1);
					_gameActivityUiCtrl.BiaoJuProfitTabItem.ShowNewEventTag(GameClient.instance.playerContext.HasNewTag_BiaoJuProfit());
					// The reward list shown is built locally from the profit data, with
					// GoldMoneyNum as its amount, not taken from the response.
					var itemInfo = new ProDropItemInfo();
					itemInfo.Type = 2;
					itemInfo.Num = sender.ProfitData.GoldMoneyNum;
					UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate(GetItemUITask getItemTask){
						var itemInfoList = new List<ProDropItemInfo>();
						itemInfoList.Add(itemInfo);
						getItemTask.SetupForStart(itemInfoList);
					});
				}
				else
				{
					if (returnTask.isRelogin)
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value);
						return;
					}
			
					// Msg is checked for null before Result is read.
					if (returnTask.Msg == null)
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value);
						return;
					}
					
					// -1 shows the already-claimed tip and -2 shows the level tip. Any other code
					// shows the generic failure message.
					if (returnTask.Msg.Result == -1)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BiaoJuProfitGetFinished").Value);
					else if(returnTask.Msg.Result == -2)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BiaoJuProfitGetLevelNotEnough").Value);
					else
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value);
				}
			};
			getNetTask.Start();
		}
		
		protected void OnSuperCardSpriteClick(ConfCardInfo cardInfo)
		{
			if (_blockUIInput || state != TaskState.Running)
				return;
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			// Opens card info. Its first callback starts this task again, and its second pauses
			// this task by its name.
			UITaskManager.Instance.StartUITask<Quaterex.ProjectM.Tasks.CardInfoUITask>(typeof(Quaterex.ProjectM.Tasks.CardInfoUITask).Name, delegate(Quaterex.ProjectM.Tasks.CardInfoUITask task) {
				task.SetupOnStart(cardInfo, string.Empty, delegate() {
					UITaskManager.Instance.StartUITask<GameActivityUITask>(typeof(GameActivityUITask).Name, null);
				}, 
				delegate (){
					UITaskManager.Instance.PauseUITask(name);
				});
			});
		}
		
		private void EventOnSuperRareGachaOneGetButtonClick()
		{
			OnGachaClick();
		}
		
		private void EventOnSuperRareGachaTenGetButtonClick() 
		{
			OnGachaClick(true);
		}
		
		private void EventOnSuperRareGachaGetAgainButtonClick() 
		{
			// Set before the click is checked. It is cleared only in OnGetOneFinished and
			// OnResume, so a rejected click leaves it set.
			isAgain = true;

			OnGachaClick();
		}

		/// <summary>
		/// isContinuousGacha true means the ten-draw. The order is: input guard, end-time check,
		/// gold check, request, atlas load, then the finish handler.
		/// </summary>
		private void OnGachaClick(bool isContinuousGacha = false)
		{
			Debug.Log("GameActivity::OnGachaClick");
			if (_blockUIInput || state != TaskState.Running)
				return;
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			var game = GameClient.instance;
			var ctx = game.playerContext;

			// Check time
			var endTime = new System.DateTime(ctx.TimeLimitedGachaEndTime);
			if (ctx.CurrentServerTime > endTime)
			{
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_AcitivityIsOver").Value);
				return;
			}

			// Check gold
			if(!CheckGachaGold(isContinuousGacha))
				return;

			// Get card!
			BlockUIInput();
			var netTask = new TimeLimitedSRGachaReqNetTask();
			netTask.IsContinuousGacha = isContinuousGacha;
			// Runs when the request ends. It unblocks input, then on success builds the atlas set
			// and load task, and on failure shows a tip.
			netTask.onStop += delegate(Task task)
			{
				UnblockUIInput();
				var returnTask = task as TimeLimitedSRGachaReqNetTask;
				if (returnTask.isSuccess)
				{
					var keyList = new Dictionary<string, UnityEngine.Object>();
					var cardAtlasSet = new HashSet<string>();
					// Cleared on every successful response, so atlases from the previous draw are
					// not reused.
					_spriteInfoDic.Clear();
					tenGetCardInfoList.Clear();

					// Ten or more ids take the ten-draw path. Fewer ids take the single path,
					// which reads only the first id.
					if (returnTask.Msg.CardInsIdList.Count >= 10)
					{
						foreach (var cardInsId in returnTask.Msg.CardInsIdList)
						{
							// Ids arrive as strings and are parsed as ulong. The cards are then
							// looked up in the player context, so the context must already hold
							// them when onStop runs.
							var cardInfo = ctx.GetClientCardInfoById(ulong.Parse(cardInsId)) as ClientCardInfo;
							tenGetCardInfoList.Add(cardInfo);
							var normalInfo = new SpriteInfo(cardInfo.confCardPictureInfo.NormalPicRes);
							var cutInInfo = new SpriteInfo(cardInfo.confCardPictureInfo.BattleCutInRes);
							// Each card adds its normal and cut-in atlas at most once. For
							// example, ten cards that share one normal atlas and one cut-in atlas
							// give a set of two paths.
							if (!_spriteInfoDic.ContainsKey(normalInfo.atlasPath))
							{
								_spriteInfoDic.Add(normalInfo.atlasPath, normalInfo);
								cardAtlasSet.Add(normalInfo.atlasPath);
							}
							if (!_spriteInfoDic.ContainsKey(cutInInfo.atlasPath))
							{
								_spriteInfoDic.Add(cutInInfo.atlasPath, cutInInfo);
								cardAtlasSet.Add(cutInInfo.atlasPath);
							}
						}
						
						// The finish handlers read the loaded assets through loadedAssets, using
						// the same atlas paths that went into cardAtlasSet.
						var loadTask = new LoadAssetsTask(null, cardAtlasSet, keyList);
						loadTask.onStop += OnGetTenFinished;
					}
					else 
					{
						var cardId = returnTask.Msg.CardInsIdList[0];
						// one
						var instanceId = ulong.Parse(cardId);
						var cardInfo = ctx.GetClientCardInfoById(instanceId) as ClientCardInfo;
						getOneCardInfo = cardInfo;
						getOneNormalSpriteInfo = new SpriteInfo(cardInfo.confCardPictureInfo.NormalPicRes);
						cardAtlasSet.Add(getOneNormalSpriteInfo.atlasPath);
						getOneCutInSpriteInfo = new SpriteInfo(cardInfo.confCardPictureInfo.BattleCutInRes);
						cardAtlasSet.Add(getOneCutInSpriteInfo.atlasPath);
						var loadTask = new LoadAssetsTask(null, cardAtlasSet, keyList);
						loadTask.onStop += OnGetOneFinished;
					}
					
					// Blocks input again after the unblock at the top of this callback, so input
					// stays blocked during the atlas load until a finish handler unblocks it.
					BlockUIInput();
				}
				else 
				{
					if (returnTask.isRelogin){
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value);
					}else{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value);
					}
				}
			};
			netTask.Start();
		}
		
		/// <summary>
		/// Unblocks input and refreshes the view, then attaches the loaded atlases to both
		/// single-draw sprite infos and shows the card.
		/// </summary>
		private void OnGetOneFinished(Task task)
		{
			UnblockUIInput();
			UpdateDynamicDataToView();
			
			var loadTask = task as LoadAssetsTask;
			if (loadTask == null)
			{
				Debug.LogError("Unexpected task.");
				return;
			}
			
			UnityEngine.Object _atlasContainer = null;
			// Looks up by atlas path, the same key that went into cardAtlasSet.
			bool found = loadTask.loadedAssets.TryGetValue(getOneNormalSpriteInfo.atlasPath, out _atlasContainer);
			if (!found)
			{
				Debug.LogError("loadedAssets.TryGetValue fail", getOneNormalSpriteInfo.atlasPath);
			}
			var atlasCon = _atlasContainer as GameObject;
			if (atlasCon == null)
			{
				Debug.LogError("Can't get gameobject from asset ", getOneNormalSpriteInfo.atlasPath);
			}
			
			var atlas = atlasCon.GetComponent<UIAtlas>() as UIAtlas;
			if (atlas == null)
			{
				Debug.LogError("Can't get UIAtlas from gameobject ", getOneNormalSpriteInfo.atlasPath);
			}
			getOneNormalSpriteInfo.atlas = atlas;
			
			found = loadTask.loadedAssets.TryGetValue(getOneCutInSpriteInfo.atlasPath, out _atlasContainer);
			if (!found)
			{
				Debug.LogError("loadedAssets.TryGetValue fail", getOneCutInSpriteInfo.atlasPath);
			}
			
			atlasCon = _atlasContainer as GameObject;
			if (atlasCon == null)
			{
				Debug.LogError("Can't get gameobject from asset ", getOneCutInSpriteInfo.atlasPath);
			}
			
			atlas = atlasCon.GetComponent<UIAtlas>() as UIAtlas;
			if (atlas == null)
			{
				Debug.LogError("Can't get UIAtlas from gameobject ", getOneCutInSpriteInfo.atlasPath);
			}
			getOneCutInSpriteInfo.atlas = atlas;
			
			// The again flag selects the quick presentation. It is reset so the next draw uses the
			// full one unless the again button is pressed again.
			if (isAgain)
			{
				isAgain = false;
				_gameActivityUiCtrl.ShowOneGetQuick(getOneCardInfo, getOneNormalSpriteInfo, getOneCutInSpriteInfo);
			}
			else
			{
				_gameActivityUiCtrl.ShowOneGet(getOneCardInfo, getOneNormalSpriteInfo, getOneCutInSpriteInfo);
			}
			// The mode string comes from CheckOneGetMode, and the gold shown is the single-draw
			// NeedGold from the gacha config.
			_gameActivityUiCtrl.CutSceneCtrl.OneGachaGetCtrl.SwitchMode(CheckOneGetMode());
			_gameActivityUiCtrl.CutSceneCtrl.OneGachaGetCtrl.SetNeedGold(GameClient.instance.configLoader.GetGachaInfo((int)GachaType.SuperRareGacha).NeedGold);
		}

		private void OnGetTenFinished(Task task)
		{
			UnblockUIInput();
			UpdateDynamicDataToView();
			
			var loadTask = task as LoadAssetsTask;
			if (loadTask == null)
			{
				Debug.LogError("Unexpected task.");
				return;
			}

			// Unlike the single path, each failed step logs and continues, so that entry keeps no
			// atlas and the loop goes on to the next one.
			foreach(var kv in _spriteInfoDic)
			{
				UnityEngine.Object _atlasContainer = null;
				bool found = loadTask.loadedAssets.TryGetValue(kv.Value.atlasPath, out _atlasContainer);
				if (!found)
				{
					Debug.LogError("loadedAssets.TryGetValue fail", kv.Key);
					continue;
				}
				var atlasCon = _atlasContainer as GameObject;
				if (atlasCon == null)
				{
					Debug.LogError("Can't get gameobject from asset ", kv.Key);
					continue;
				}
				
				var atlas = atlasCon.GetComponent<UIAtlas>() as UIAtlas;
				if (atlas == null)
				{
					Debug.LogError("Can't get UIAtlas from gameobject ", kv.Key);
					continue;
				}
				
				kv.Value.atlas = atlas;
			}

			_gameActivityUiCtrl.ShowTenGet(tenGetCardInfoList, _spriteInfoDic);
		}

		/// <summary>
		/// A ten-draw costs the SRGachaTenDrawGoldCost constant and always needs gold. A single
		/// draw costs the gacha's NeedGold but is free while TimeLimitedGachaCountLeft is above 0.
		/// For example, with 1 free draw left a single draw passes without a gold check, but a
		/// ten-draw still checks gold.
		/// </summary>
		private bool CheckGachaGold(bool isContinuousGacha)
		{
			var ctx = GameClient.instance.playerContext;
			var gachaInfo = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
			var needGold = isContinuousGacha? LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.SRGachaTenDrawGoldCost).Value: gachaInfo.NeedGold;
			if (isContinuousGacha)
				return CheckGold(needGold);

			if (ctx.TimeLimitedGachaCountLeft > 0)
				return true;
			
			return CheckGold(needGold);
		}
		
		/// <summary>
		/// Gold equal to the cost passes. When gold is short it opens the lack-money box, whose
		/// callbacks restart or pause this task, and returns false so the caller stops.
		/// </summary>
		private bool CheckGold(int needGold)
		{
			if (GameClient.instance.playerContext.goldMoney < needGold)
			{
				UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, delegate(LackMoneyMsgBoxUITask task) {
					task.SetupForStart(delegate() {
						UITaskManager.Instance.StartUITask<GameActivityUITask>(typeof(GameActivityUITask).Name, null);
					},
					delegate (){
						Pause();
					});
				});
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Returns "Free" while free single draws remain, otherwise "Gold". The string is passed to
		/// the one-draw control's SwitchMode.
		/// </summary>
		public string CheckOneGetMode()
		{
			if (GameClient.instance.playerContext.TimeLimitedGachaCountLeft > 0)
				return "Free";
			return "Gold";
		}
		
		/// <summary>
		/// Opens the score reward task with the box index, the box state cast to byte, and the
		/// sender itself.
		/// </summary>
		private void OnTLGScoreRewardBoxItemClick(PveInstanceLevelsBoxItemController sender)
		{
			if (state != TaskState.Running || _blockUIInput)
				return;

			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			UITaskManager.Instance.StartUITask<TimeLimitedGachaScoreRewardUITask>(typeof(TimeLimitedGachaScoreRewardUITask).Name, delegate(TimeLimitedGachaScoreRewardUITask task) {
				task.SetupForStart(sender.BoxIndex, (byte)sender.BoxState, sender);
			});
		}


		/// <summary>
		/// Checks in order: no month card (0 expire days), then already taken today. Only then does
		/// it send the request, show the returned bonus and refresh the month card info.
		/// </summary>
		public void EventOnMonthVIPGetBonus()
		{
			if (state != TaskState.Running || _blockUIInput)
				return;

			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			var vipInfo = GameClient.instance.playerContext;
			if (vipInfo.MonthVIPExpireDayNum == 0)
			{
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_PurchaseMonthCard").Value);
				return;
			}
			if (vipInfo.IsTodayMonthVIPBonusTaken)
			{
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_AlreadyGotToday").Value);
				return;
			}
			
			BlockUIInput();
			var bonusNetTask = new MonthVIPDailyBonusReqNetTask();
			bonusNetTask.onStop += delegate(Task bonusTask)
			{
				UnblockUIInput();
				MonthVIPDailyBonusReqNetTask returnTask = bonusTask as MonthVIPDailyBonusReqNetTask;
				if (returnTask.isSuccess)
				{
					UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate (GetItemUITask getitemTask) {
						getitemTask.SetupForStart(returnTask.Msg.Bonus);
					});
					_gameActivityUiCtrl.UpdateMonthCardInfo();
				}
				else 
				{
					if (returnTask.isRelogin){
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value);
					}else{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value);
					}
				}
			};
			bonusNetTask.Start();
		}
	}
}
