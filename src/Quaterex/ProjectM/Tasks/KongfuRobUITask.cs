/*
 * Drives the kongfu fragment rob screen: it loads the UI layer and icon sprites, draws the sorted
 * fragment list, keeps the avoid-battle countdown current, and turns controller events into
 * network tasks or other UI tasks. A caller must run one of the two setup methods before start,
 * since they supply the list and end time the load path reads. When resources load,
 * OnLoadResComplete wires the controller, draws the view and fires the one-shot finished event.
 * Button handlers return early unless the task is Running and input is unblocked, and network
 * requests keep input blocked until their onStop callback runs.
 */
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaterex.ProjectM.Tasks
{
	public class KongfuRobUITask : UITaskBaseWithLoading
	{
		private List<ClientKongfuFragmentInfo> _kongfuFragmentInfoList;
		/// <summary>
		/// End of the avoid-battle period in DateTime ticks, compared with the server clock's
		/// Ticks.
		/// </summary>
		private long _avoidFightEndTime;
		private Action _returnAction;
		/// <summary>
		/// Time.time of the last countdown redraw, so OnTick redraws at most once per second.
		/// </summary>
		private float _lastUpdateAvoidFightInfoTime;
		/// <summary>
		/// True while the countdown is shown, so OnTick hides it only once after expiry.
		/// </summary>
		private bool _isAvoidFightInfoVisible;
		/// <summary>
		/// Pending selection that the next view update applies once and then clears.
		/// </summary>
		private int? _needResetSelectedKongfuId;

		public KongfuRobUITask() : base (typeof(KongfuRobUITask).Name) { }
		
		#region Action & Event

		/// <summary>
		/// One-shot hook raised after the first full draw in OnLoadResComplete and then cleared,
		/// letting a starter act on the ready screen.
		/// </summary>
		public event Action<KongfuRobUITask> eventOnDynamicDataToViewFinished;
		/// <summary>
		/// Holds the action that pauses the running user guide; it is armed when a guide launches
		/// and consumed by OnUserGuideEnd.
		/// </summary>
		private event Action eventOnUserGuideEnd;
		protected override void OnStop()
		{
			// Clears the pending guide handler so it does not carry past this run of the screen.
			eventOnUserGuideEnd = null;
			base.OnStop();
		}

		protected override void OnPause()
		{
			eventOnUserGuideEnd = null;
			base.OnPause();
		}

		/// <summary>
		/// Also sets a return action that replaces the default return to the kongfu list; the list
		/// is sorted in place, so the caller's list object is reordered too.
		/// </summary>
		public void SetupForStartWithNewReturnAction(List<ClientKongfuFragmentInfo> clientKongfuFragmentInfoList
			, long avoidFightEndTime, Action returnAction, int? selectedKongfuId = null)
		{
			_kongfuFragmentInfoList = clientKongfuFragmentInfoList;
			_avoidFightEndTime = avoidFightEndTime;
			_returnAction = returnAction;
			_needResetSelectedKongfuId = selectedKongfuId;
			SortFragmentInfoList(_kongfuFragmentInfoList);
		}

		/// <summary>
		/// Leaves _returnAction as this instance already holds it, null if it was never set.
		/// </summary>
		public void SetupForStartWithOldReturnAction(List<ClientKongfuFragmentInfo> clientKongfuFragmentInfoList
			, long avoidFightEndTime, int? selectedKongfuId = null)
		{
            _kongfuFragmentInfoList = clientKongfuFragmentInfoList;
			_avoidFightEndTime = avoidFightEndTime;
			_needResetSelectedKongfuId = selectedKongfuId;
            SortFragmentInfoList(_kongfuFragmentInfoList);
		}

		/// <summary>
		/// Sorts by SubStar and then by KongfuId, both ascending: (SubStar 2, id 5), (1, 9), (1, 3)
		/// becomes (1, 3), (1, 9), (2, 5).
		/// </summary>
		private void SortFragmentInfoList(List<ClientKongfuFragmentInfo> clientKongfuFragmentInfoList)
		{
			clientKongfuFragmentInfoList.Sort((ClientKongfuFragmentInfo elem1, ClientKongfuFragmentInfo elem2) =>
			{
				if (elem1.SubStar < elem2.SubStar)
				{
					return -1;
				}
				else if (elem1.SubStar > elem2.SubStar)
				{
					return 1;
				}
				else
				{
					if (elem1.KongfuId < elem2.KongfuId)
					{
						return -1;
					}
					else if (elem1.KongfuId > elem2.KongfuId)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});
		}

		#endregion

		protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
		{
			var sceneMgr = SceneManager.instance;
			_uiLayer = sceneMgr.FindOrCreateLayer("KongfuRobUIPrefab", ScreenLayerType.UI,
				ResourcePathHelper.GetResPath("KongfuRobUIPrefab"));
			_uiLayer.events += OnLayerLoadFinished;
		}

		/// <summary>
		/// Collects icon names from the player context's fragment list, skipping empty names and
		/// adding each name once.
		/// </summary>
		protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
		{
			var clientKongfuFragmentList = GameClient.instance.playerContext.clientKongfuFragmentList;
			foreach (var kongfuInfo in clientKongfuFragmentList)
			{
				string iconAssetName = kongfuInfo.ConfKongfuInfo.IconRes;
				if (string.IsNullOrEmpty(iconAssetName))
				{
					continue;
				}
				if (!spriteDict.ContainsKey(iconAssetName))
				{
					spriteDict.Add(iconAssetName, new SpriteInfo(iconAssetName));
				}
			}
		}

		protected override void OnLoadResComplete()
		{
			Debug.Log("KongfuRobUITask::OnLoadResComplete");
			var sceneMgr = SceneManager.instance;
			sceneMgr.PushStack(_uiLayer);
			
			// The controller is looked up and subscribed only while unset, so later loads of this
			// instance do not attach the handlers twice.
			if (_robController == null)
			{
				var ctrls = _uiLayer.GetComponentsInChildren<KongfuRobUIController>(true);
				if (ctrls.Length == 0)
				{
					throw new Exception("KongfuRobUIController can not find");
				}
				_robController = ctrls[0];
				_robController.eventOnAvoidBattleButtonClick += OnAvoidBattleButtonClick;
				_robController.eventOnCheckRecordButtonClick += OnCheckRecordButtonClick;
				_robController.eventOnCombineButtonClick += OnCombineButtonClick;
				_robController.eventOnMainUIButtonClick += OnUIMainUIButtonClick;
				_robController.eventOnReturnButtonClick += OnReturnButtonClick;
				_robController.eventOnFragmentItemClick += OnFragmentItemClick;
				_robController.eventOnFragmentPartClick += OnFragmentPartClick;
                _robController.eventOnKongfuSpriteClick += OnKongfuSpriteClick;
			}
		
			UpdateDynamicDataToView();
			UnblockUIInput();

			if (eventOnDynamicDataToViewFinished != null)
			{
				eventOnDynamicDataToViewFinished(this);
				eventOnDynamicDataToViewFinished = null;
			}

		}


		protected override void UpdateDynamicDataToViewImpl(string param = "")
		{
			// An empty param means a full redraw: resources cleared, controller reset and header
			// data refreshed. Any other value, such as the one sent after a combine, redraws only
			// the list and the selection.
			if (param == string.Empty)
			{
				ClearDynamicRes();
				
				_robController.SetToInitState();

				// AvoidBattleTime
				SetAvoidBattleTime(IsAvoidBattleTimeExist());

                _robController.SetKongfuRobNewEventTag(GameClient.instance.playerContext.IsExistNewKongfuRobRecord);

				_robController.SetCurrEnergy(GameClient.instance.playerContext.energy, GameClient.instance.playerContext.energyMax);
			}
		
			// Builds a sprite list parallel to the fragment list, adding null where an icon is
			// empty or not loaded, so entry i still matches fragment i.
			List<SpriteInfo> kongfuSpriteInfoList = new List<SpriteInfo>();
			foreach (var kongfuInfo in _kongfuFragmentInfoList)
			{
				SpriteInfo spriteInfo;
				if (!string.IsNullOrEmpty(kongfuInfo.ConfKongfuInfo.IconRes) &&
					_spriteDict.TryGetValue(kongfuInfo.ConfKongfuInfo.IconRes, out spriteInfo))
				{
					kongfuSpriteInfoList.Add(spriteInfo);
				}
				else
				{
					kongfuSpriteInfoList.Add(null);
				}
			}
			_robController.UpdateKongfuFragmentList(_kongfuFragmentInfoList, kongfuSpriteInfoList);
			
			// A requested kongfu id is applied once and then cleared; otherwise the first fragment
			// is selected, or none when the list is empty.
			if (_needResetSelectedKongfuId != null)
			{
				_robController.SetSelectedFragmentByKongfuId(_needResetSelectedKongfuId.Value);
				_needResetSelectedKongfuId = null;
			}
			else
			{
				if (_kongfuFragmentInfoList.Count > 0)
				{
					_robController.SetSelectedFragmentByIndex(0);
				}
				else
				{
					_robController.SetSelectedFragmentByIndex(null);
				}
			}

			// Launches this screen's guide if it starts on UI loading, with callbacks that block
			// and then unblock input, and arms eventOnUserGuideEnd to pause it on the next click.
			ConfUserGuideData data = UserGuideUITask.QueryUserGuide(
				UserGuideUITask.GetLocationByUITaskName(typeof(KongfuRobUITask).Name));
			if (data != null && data.IsActivateByUILoading)
			{
				UserGuideUITask.LaunchUserGuide(data,
					null,
					() => { BlockUIInput(); },
					() =>
					{
						UnblockUIInput();
					});
				eventOnUserGuideEnd += () => 
				{
					UITaskManager.Instance.PauseUITask("UserGuideUITask");
				};
			}
		}
		
		private bool IsAvoidBattleTimeExist()
		{
			// Compares raw ticks, so an end time of zero or any past time means no avoid period.
			return GameClient.instance.playerContext.CurrentServerTime.Ticks < _avoidFightEndTime;
		}

		private void SetAvoidBattleTime(bool isExist)
		{
			if (_robController == null)
			{
				return;
			}
			if (!isExist)
			{
				_robController.SetAvoidBattleTimeExist(false);
			}
			else
			{
				_robController.SetAvoidBattleTimeExist(true);
				// Formats the remaining time as total hours, minutes and seconds: 1 day 2 h 5 min
				// 7 s gives 26:05:07, and 3 h 4 min 9 s gives 3:04:09, since hours are not padded.
				System.DateTime endTime = new System.DateTime(_avoidFightEndTime);
				System.TimeSpan ts = endTime - GameClient.instance.playerContext.CurrentServerTime;
				_robController.SetAvoidBattleTimeInfo(String.Format("{0}:{1:D2}:{2:D2}", (ts.Days * 24 + ts.Hours).ToString(), ts.Minutes, ts.Seconds));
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

		/// <summary>
		/// Redraws the countdown at most once per second of Time.time while the period lasts, and
		/// hides it a single time after it ends.
		/// </summary>
		protected override bool OnTick()
		{
			if (IsAvoidBattleTimeExist())
			{
				if (Time.time - _lastUpdateAvoidFightInfoTime >= 1)
				{
					SetAvoidBattleTime(true);
					_isAvoidFightInfoVisible = true;
					_lastUpdateAvoidFightInfoTime = Time.time;
				}
			}
			else
			{
				if (_isAvoidFightInfoVisible)
				{
					SetAvoidBattleTime(false);
					_isAvoidFightInfoVisible = false;
				}
			}
			return true;
		}

		private void OnReturnButtonClick()
		{
			if (state != TaskState.Running)
			{
				return;
			}

			if (_blockUIInput)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CancelButton");

			OnUserGuideEnd();
			
			// Both branches pause this screen; a supplied return action takes over, otherwise the
			// kongfu list screen opens with fixed arguments.
			if (_returnAction != null)
			{
				Pause();
				_returnAction();
			}
			else
			{
				Pause();
				UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name,
				(task) =>
				{
					var sfsTask = task as KongfuListUITask;
					sfsTask.SetupForStart(
						"KongfuList",
						null,
						KongfuSubType.Invalid,
						null,
						false ,
						true
						);
				});
			}
		}

		private void OnFragmentItemClick(KongfuRobFragmentItemUIController sender)
		{
			if (state != TaskState.Running)
			{
				return;
			}

			if (_blockUIInput)
			{
				return;
			}

			OnUserGuideEnd();
			
			_robController.SetSelectedFragmentByIndex(sender.fragmentIndex);
		}

		private void OnFragmentPartClick(KongfuRobFragmentPartUIController sender)
		{
			if (state != TaskState.Running)
			{
				return;
			}

			if (_blockUIInput)
			{
				return;
			}

			OnUserGuideEnd();

			// An owned part needs no rob, so only a tip is shown and no request is sent.
			if (sender.IsFragmentPartExist)
			{
				TipsBoxTask.Show(LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuRob_AlreadyHasFragmentPart").Value, TipsBoxTask.TipsType.Reminder);
				return;
			}
			
			BlockUIInput();
			// The part index is sent reduced by one, so part 3 goes out as 2.
			var task = new KongfuRobPlayerListReqNetTask(sender.KongfuId, sender.KongfuFragmentIndex - 1);
			task.onStop += (Task t) =>
			{
				var returnTask = t as KongfuRobPlayerListReqNetTask;
				UnblockUIInput();
				// On success this screen pauses and opponent selection opens with the player list,
				// bonus flag and winning streak; its return callback opens the rob screen again
				// from the player context's current list and end time.
				if (returnTask.isSuccess)
				{
					Pause();
					UITaskManager.Instance.StartUITask<KongfuRobOpponentSelectTask>(typeof(KongfuRobOpponentSelectTask).Name,
						(newTask) =>
						{
							newTask.SetupForStart(returnTask.Msg.PlayerList, returnTask.Msg.BonusTaken, returnTask.Msg.WinningStreakCount,
								() =>
								{
									UITaskManager.Instance.StartUITask<KongfuRobUITask>(typeof(KongfuRobUITask).Name,
										(returnUITask) =>
										{
											returnUITask.SetupForStartWithOldReturnAction(GameClient.instance.playerContext.clientKongfuFragmentList
											, GameClient.instance.playerContext.avoidBattleEndTime);
										});
								});
						});
				}
				else
				{
					// A relogin tip appears when the task reports relogin, otherwise a general
					// failure tip; the other network handlers here follow the same pattern.
					if (returnTask.isRelogin)
					{
						TipsBoxTask.Show(LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, TipsBoxTask.TipsType.Reminder);
					}
					else
					{
						TipsBoxTask.Show(LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, TipsBoxTask.TipsType.Reminder);
					}
				}
			};
			task.Start();
		}

        private void OnKongfuSpriteClick(ClientKongfuFragmentInfo fragmentInfo)
        {
            if (state != TaskState.Running) 
			{
                return;
			}

			if (_blockUIInput)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("CommonButton");

			OnUserGuideEnd();
            UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(
                typeof(EquipKongfuDetailUITask).Name,
                task => 
				{
                    task.SetupForStart(fragmentInfo.ConfKongfuInfo, string.Empty);
                });
        }

		private void OnAvoidBattleButtonClick()
		{
			if (state != TaskState.Running)
			{
				return;
			}
			
			if (_blockUIInput)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("CommonButton");

			OnUserGuideEnd();
			
			UITaskManager.Instance.StartUITask<KongfuRobAvoidBattleMsgBoxTask>(typeof(KongfuRobAvoidBattleMsgBoxTask).Name,
				(task) =>
				{
					string costKind = null;
                    // Costs by item when the player holds any of the item whose id is the
                    // KongfuRobAvoidFightItemCost constant, otherwise by gold.
                    if (GameClient.instance.playerContext.GetItemCountById((int)LogicData.LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.KongfuRobAvoidFightItemCost).Value) != 0)
					{
						costKind = "CostByItem";
					}
					else
					{
						costKind = "CostByGold";
					}
					task.SetupForStart(costKind,
						() =>
						{
							// After a purchase, the end time is re-read from the player context
							// and the countdown is shown or hidden to match.
							_avoidFightEndTime = GameClient.instance.playerContext.avoidBattleEndTime;
							SetAvoidBattleTime(IsAvoidBattleTimeExist());
						});
				});
		}

		private void OnCombineButtonClick()
		{
			if (state != TaskState.Running)
			{
				return;
			}

			if (_blockUIInput)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("CommonButton");

			OnUserGuideEnd();

			// Needs a selected fragment with at least CombineCount pieces; for example, holding 4
			// of 5 only shows the not-enough tip.
			var fragmentInfo = _robController.GetCurrentSelectedFragmentInfo();

			if (fragmentInfo == null)
			{
				TipsBoxTask.Show(LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuRob_NoneOfAnyFragment").Value, TipsBoxTask.TipsType.Reminder);
				return;
			}

			if (fragmentInfo.CurrCount < fragmentInfo.CombineCount)
			{
				TipsBoxTask.Show(LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuRob_NotEnoughFragmentCount").Value, TipsBoxTask.TipsType.Reminder);
				return;
			}

			// fragmentInfo is captured before the request, so the reward and the redraw choice use
			// the state at click time.
			BlockUIInput();
			var task = new KongfuFragmentCombineReqNetTask(fragmentInfo.KongfuId);
			task.onStop += (Task t) =>
				{
					UnblockUIInput();
					var returnTask = t as KongfuFragmentCombineReqNetTask;
					if (returnTask.isSuccess)
					{
						// Builds a one-item reward list, holding one of the combined kongfu, for
						// the item-received screen.
						List<ProDropItemInfo> itemList = new List<ProDropItemInfo>();
						ProDropItemInfo dropItem = new ProDropItemInfo();
						dropItem.Id = fragmentInfo.KongfuId;
						dropItem.Num = 1;
						dropItem.Type = (int)ItemType.Kongfu;
						itemList.Add(dropItem);
					
						if (fragmentInfo.ConfKongfuInfo.IsFragmentKeepExsit)
						{
							// 单纯数量上的变化
							_robController.UpdateCurrentSelectedFragmentParts();
						}
						else
						{
							// Takes the fragment list fresh from the player context; the non-empty
							// param skips the full reset and redraws only the list and selection.
							_kongfuFragmentInfoList = GameClient.instance.playerContext.clientKongfuFragmentList;
							UpdateDynamicDataToView("onlyUpdateFragmentInfo");
						}

						UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name,
							(getItemTask) =>
							{
								getItemTask.SetupForStart(itemList);
							});
					}
					else
					{
						if (returnTask.isRelogin)
						{
							TipsBoxTask.Show(LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, TipsBoxTask.TipsType.Reminder);
						}
						else
						{
							TipsBoxTask.Show(LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, TipsBoxTask.TipsType.Reminder);
						}
					}
				};
			task.Start();
		}

		/// <summary>
		/// Public so the replay result screen can open the record list once the view is ready; the
		/// same Running and unblocked checks still apply.
		/// </summary>
		public void OnCheckRecordButtonClick()
		{
			if (state != TaskState.Running)
			{
				return;
			}

			if (_blockUIInput)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("CommonButton");

			OnUserGuideEnd();
			
			BlockUIInput();
			var task = new PVPRecordListReqNetTask(PVPFightType.KongfuRob);
			task.onStop += (Task t) =>
			{
				UnblockUIInput();
				// Refreshed from the player context after every response, success or not.
				_robController.SetKongfuRobNewEventTag(GameClient.instance.playerContext.IsExistNewKongfuRobRecord);
				var returnTask = t as PVPRecordListReqNetTask;
				if (returnTask.isSuccess)
				{
					UITaskManager.Instance.StartUITask<KongfuRobDlgReplayListUITask>(typeof(KongfuRobDlgReplayListUITask).Name,
						(newTask) =>
						{
							newTask.SetupForStart(returnTask.Msg.RecordList);
						});
				}
				else
				{
					if (returnTask.isRelogin)
					{
						TipsBoxTask.Show(LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, TipsBoxTask.TipsType.Reminder);
					}
					else
					{
						TipsBoxTask.Show(LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, TipsBoxTask.TipsType.Reminder);
					}
				}
			};
			task.Start();
		}

		/// <summary>
		/// Pauses any guide this screen launched, then launches the next guide if it starts on UI
		/// clicks and re-arms the handler; the click handlers here call this before acting.
		/// </summary>
		protected override void OnUserGuideEnd()
		{
			if (eventOnUserGuideEnd != null)
			{
				eventOnUserGuideEnd();
				eventOnUserGuideEnd = null;
			}

			ConfUserGuideData data = UserGuideUITask.QueryUserGuide(
				UserGuideUITask.GetLocationByUITaskName(typeof(KongfuRobUITask).Name));
			if (data != null && data.IsActivateByUIClicked)
			{
				UserGuideUITask.LaunchUserGuide(data,
					null,
					() => { BlockUIInput(); },
					() =>
					{
						UnblockUIInput();
					});
				eventOnUserGuideEnd += () =>
				{
					UITaskManager.Instance.PauseUITask("UserGuideUITask");
				};
			}
		}

		/// <summary>
		/// Typed view of the base _uiCtrl; it reads as null when the stored controller is another
		/// type.
		/// </summary>
		private KongfuRobUIController _robController
		{
			get { return _uiCtrl as KongfuRobUIController; }
			set { _uiCtrl = value; }
		}

	}
}
