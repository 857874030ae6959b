using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.SDK;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;
using ProtoBuf;


namespace Quaterex.ProjectM.Tasks
{
	public class MainSceneUITask : Task
	{
		private const int _storyBoardIdBeforeCreateName = 301;
		private const int _storyBoardIdAfterCreateName  = 401;

		// 推送下一个待播报的时间间隔
		private float lastTimeInfoUpdateTime;
		private float lastCharacterChangeAnimationUpdateTime;
		private float nextBroadcastDelayUpdateTime;
		private float broadcastUpdateDateTime;
		
		// 人物闲聊的概率和触发的时间
		private int characterTalkProbability;
		private float characterTalkPeriod;
		private float characterTalkDurationTime;
		private float NextBroadcastDelayUpdateTime;
		private bool _cardSpriteLoadFinished;

		private List<int> RewardIndexListCache = new List<int>();
		
		private DateTime _lastBattleTeamInfoUpdateTime;

		private Dictionary<int, SpriteInfo> _iconSprites = new Dictionary<int, SpriteInfo>();
		private Dictionary<int, SpriteInfo> _longSprites = new Dictionary<int, SpriteInfo>();
		private Dictionary<string, GameObject> _cardModles = new Dictionary<string, GameObject>();
		private Dictionary<string, SpriteInfo> _taskIconSprites = new Dictionary<string, SpriteInfo>();
		
		private Dictionary<int, List<ProDropItemInfo>> _dailyTaskBonusBoxItems = new Dictionary<int, List<ProDropItemInfo>>();            // key == bonus_box_index, value == drop_items_list
		private Dictionary<int, List<ProDropItemInfo>> _dailyTaskSingleTaskItems = new Dictionary<int, List<ProDropItemInfo>>();          // key == DailyTaskType, value == drop_items_list

		private ClientCardInfo CurrentClientCardInfo;

		private LavaScreenLayer                           _bgLayer;
		private LavaScreenLayer                           _characterShowLayer;
		private LavaScreenLayer                           _mainSceneUILayer;
		private LavaScreenLayer 						  _playerInfoUILayer;
		private LavaScreenLayer                           _dailyTaskUILayer;
		private LavaScreenLayer                           _renameUILayer;

		private CharacterShowController                   _charShowCtrl;
		private MainSceneUIController                     _mainSceneUICtrl;
		private PlayerInfoUIController                    _playerInfoUICtrl;
		private DailyTaskListUIController                 _dailyTaskUICtrl;
		private RenameUIController                       _reNameTaskUICtrl;

		public MainSceneUITask()
			: base(typeof(MainSceneUITask).Name, 2)
		{
		}

        private event System.Action eventOnUserGuideEnd; //引导结束后调用委托

		public void SetupForStart(bool isFromLogin=false)
		{
			_isFromLogIn = isFromLogin;
			_isForGettingFirstRechargeGift = false;
		}

		public void SetupForStartFromGettingFirstRechargeMail()
		{
			_isFromLogIn = false;
			_isForGettingFirstRechargeGift = true;
		}

		private bool _isFromLogIn;
		private bool _isForGettingFirstRechargeGift;
		private bool _blockUIInput;

		public static bool ReturnToLoginNow { get; set; }

		protected override bool OnStart()
		{
			Debug.Log("MainSceneUITask::OnStart");

			if (ReturnToLoginNow)
			{
				Debug.Log("MainSceneUITask::OnStart    ReturnToLoginNow");
				ReturnToLoginNow = false;
				LoginTask.ReturnToLogin();
				return false;
			}

			UITaskManager.Instance.ShowLoading(true);

			nextBroadcastDelayUpdateTime = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.TitleAdvertiseTextDelayTime).Value;
			characterTalkProbability = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.CharacterTalkProbability).Value;
			characterTalkPeriod = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.CharacterTalkDelayTime).Value / 1000.0f;
			characterTalkDurationTime = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.CharacterTalkDurationTime).Value / 1000.0f;

			_blockUIInput = true;

			StartLoadRes();
			ResetTalkRangTimeToDelayTime();
			
			SDKManager.instance.ShowSDKToolbar(true);
			return true;
		}

		protected override void OnStop()
		{
			Debug.Log("MainSceneUITask::OnStop");
			AudioManager.Instance.StopBackGroundMusic();

			if (GameClient.instance.playerContext != null)
			{
				GameClient.instance.playerContext.EventOnDailyTaskInfoAck        -= OnPlayerContextDailyTaskInfoAck;
				GameClient.instance.playerContext.EventOnDailyTaskBonusBoxAck    -= OnDailyTaskBonusBoxAck;
				GameClient.instance.playerContext.EventOnTimeRewardNumberNtf -= OnTimeRewardNumberNtf;
				GameClient.instance.playerContext.EventOnPlayerInfoUpdate        -= UpdatePlayerInfo;
				GameClient.instance.playerContext.EventOnNewMailReceiveNtf       -= UpdateNewEventTagForMail;
				GameClient.instance.playerContext.EventOnMailStateUpdate         -= UpdateNewEventTagForMail;
			}
			

			if (_mainSceneUICtrl != null)
			{
				_mainSceneUICtrl.ClearContext();
				_mainSceneUICtrl = null;
			}

			if (_dailyTaskUICtrl != null)
			{
				_dailyTaskUICtrl.ClearContext();
				_dailyTaskUICtrl = null;
			}

			var sceneMgr = SceneManager.instance;

			if (_bgLayer != null)
			{
				sceneMgr.DestroyLayer(_bgLayer);
				sceneMgr.DestroyLayer(_characterShowLayer);
				sceneMgr.DestroyLayer(_mainSceneUILayer);
				sceneMgr.DestroyLayer(_playerInfoUILayer);
				sceneMgr.DestroyLayer(_dailyTaskUILayer);
				sceneMgr.DestroyLayer(_renameUILayer);
			}

            eventOnUserGuideEnd = null;
		}
		
		protected override bool OnResume()
		{
			Debug.Log("MainSceneUITask::OnResume");
			ResetTalkRangTimeToDelayTime();
			NextBroadcastDelayUpdateTime = 0.0f;
			
			// 播放背景音乐
			PMCommonUtility.PlayBackgroundMusicWithID("MainBG");

			if (NeedReloadDynamicRes())
            {
                _blockUIInput = true;
				StartLoadDynamicRes();
				return true;
			}
		
			SceneManager.instance.PushStack(_bgLayer);
			SceneManager.instance.PushStack(_characterShowLayer);
			SceneManager.instance.PushStack(_mainSceneUILayer);
			SceneManager.instance.PushStack(_dailyTaskUILayer);
			
			UpdateDynamicDataToView();
			return true;
		}

		protected override void OnPause()
		{
			Debug.Log("MainSceneUITask::OnPause");

			_mainSceneUICtrl.ActiveCharacterTalkText(false);

			SceneManager.instance.RemoveFromStack(_bgLayer);
			SceneManager.instance.RemoveFromStack(_characterShowLayer);
			SceneManager.instance.RemoveFromStack(_mainSceneUILayer);
			SceneManager.instance.RemoveFromStack(_playerInfoUILayer);
			SceneManager.instance.RemoveFromStack(_dailyTaskUILayer);
			SceneManager.instance.RemoveFromStack(_renameUILayer);

            eventOnUserGuideEnd = null;
		}

		private void OnLoadResComplete()
		{
			Debug.Log("MainSceneUITask::OnLoadResComplete");
			UITaskManager.Instance.ShowLoading(false);

			var sceneMgr = SceneManager.instance;
			sceneMgr.PushStack(_bgLayer);
			sceneMgr.PushStack(_characterShowLayer);
			sceneMgr.PushStack(_mainSceneUILayer);
			sceneMgr.PushStack(_dailyTaskUILayer);

			if (_charShowCtrl == null || _mainSceneUICtrl == null)
			{
				var characterShowCtrls = _characterShowLayer.GetComponentsInChildren<CharacterShowController>(true);
				if (characterShowCtrls.Length == 0)
				{
					throw new System.Exception("CharacterShowController can not find");
				}

				_charShowCtrl = characterShowCtrls[0];

				var mainSceneUICtrls = _mainSceneUILayer.GetComponentsInChildren<MainSceneUIController>(true);
				if (mainSceneUICtrls.Length == 0)
				{
					throw new System.Exception("MainSceneUIController can not find");
				}
				_mainSceneUICtrl = mainSceneUICtrls[0];

				var playerInfoUICtrls = _playerInfoUILayer.GetComponentsInChildren<PlayerInfoUIController>(true);
				if (playerInfoUICtrls.Length == 0)
				{
					Debug.LogError("PlayerInfoUIController can not find");
					throw new System.Exception("PlayerInfoUIController can not find");
				}
				_playerInfoUICtrl = playerInfoUICtrls[0];

				var dailyTaskUICtrls = _dailyTaskUILayer.GetComponentsInChildren<DailyTaskListUIController>(true);
				if (dailyTaskUICtrls.Length == 0)
				{
					Debug.LogError("DailyTaskListUIController can not find");
					throw new System.Exception("DailyTaskListUIController can not find");
				}
				_dailyTaskUICtrl = dailyTaskUICtrls[0];
				_dailyTaskUICtrl.ShowDailyTaskListUI(false);

				var reNameTaskUICtrl = _renameUILayer.GetComponentsInChildren<RenameUIController>(true);
				if(reNameTaskUICtrl.Length == 0)
				{
					Debug.LogError("DailyTaskListUIController can not find");
					throw new System.Exception("DailyTaskListUIController can not find");
				}
				_reNameTaskUICtrl = reNameTaskUICtrl[0];

				_mainSceneUICtrl.EventOnPVEButtonClick               += OnPVEButtonClick;
				_mainSceneUICtrl.EventOnSettingsButtonClick          += OnSettingsButtonClick;
				_mainSceneUICtrl.EventOnPlayerInfoButtonClick        += OnPlayerInfoButtonClick;
				_mainSceneUICtrl.EventOnGoldMoneyButtonClick         += OnGoldMoneyButtonClick;
				_mainSceneUICtrl.EventOnPVPButtonClick               += OnPVPButtonClick;
				_mainSceneUICtrl.EventOnPVEExButtonClick             += OnPVEExButtonClick;
				_mainSceneUICtrl.EventOnPackageButtonClick           += OnPackageButtonClick;
				_mainSceneUICtrl.EventOnMallButtonClick              += OnMallButtonClick;
				_mainSceneUICtrl.EventOnMailButtonClick              += OnMailButtonClick;
				_mainSceneUICtrl.EventOnKongfuButtonClick            += OnKongfuButtonClick;
				_mainSceneUICtrl.EventOnExplodeButtonClick           += OnDecomposeButtonClick;
				_mainSceneUICtrl.EventOnEquipmentButtonClick         += OnEquipmentButtonClick;
				_mainSceneUICtrl.EventOnDailyButtonClick             += OnDailyButtonClick;
				_mainSceneUICtrl.EventOnCharacterButtonClick         += OnCardListButtonClick;
				
				_mainSceneUICtrl.EventOnCharacterShowDrag            += _charShowCtrl.OnCharacterDrag;
				_mainSceneUICtrl.EventOnCharacterShowPress           += _charShowCtrl.OnCharacterShowPress;
				_mainSceneUICtrl.EventOnCardClick                    += OnCardSpriteClick;
				_mainSceneUICtrl.EventOnCharacterShowClick           += OnCharacterShowClick;
				_mainSceneUICtrl.EventOnCharacterRewardButtonClick   += OnCharacterRewardButtonClick;
				_mainSceneUICtrl.EventOnActivityButtonClick          += OnActivityButtonClick;
				_mainSceneUICtrl.EventOnFormationButtonClick         += OnFormationButtonClick;
				_mainSceneUICtrl.EventOnSignInyButtonClick           += OnSignInButtonClick;
				_mainSceneUICtrl.EventOnFirstRechargeButtonClick     += OnFirstRechargeButtonClick;
				_mainSceneUICtrl.EventOnTreasureHuntButtonClick      += OnTreasureHuntButtonClick;
				
				
				_dailyTaskUICtrl.EventOnButtonCloseClick             += OnDailyTaskUICloseButtonClick;
				_dailyTaskUICtrl.EventOnBonusBoxClick                += OnDailyTaskUIBonusBoxButtonClick;

				GameClient.instance.playerContext.EventOnDailyTaskInfoAck        += OnPlayerContextDailyTaskInfoAck;
				GameClient.instance.playerContext.EventOnDailyTaskBonusBoxAck    += OnDailyTaskBonusBoxAck;
				GameClient.instance.playerContext.EventOnTimeRewardNumberNtf += OnTimeRewardNumberNtf;
				GameClient.instance.playerContext.EventOnPlayerInfoUpdate        += UpdatePlayerInfo;
				GameClient.instance.playerContext.EventOnNewMailReceiveNtf       += UpdateNewEventTagForMail;
				GameClient.instance.playerContext.EventOnMailStateUpdate         += UpdateNewEventTagForMail;
			}

            UpdateDynamicDataToView();
            
            // 播放背景音乐
            PMCommonUtility.PlayBackgroundMusicWithID("MainBG");

            if (_isFromLogIn) {
                List<string> vos = new List<string> {
                    "WelcomeVoice1",
                    "WelcomeVoice2",
                    "WelcomeVoice3",
                    "WelcomeVoice4",
                };
                string vo = vos [ThreadSafeRandom.ThisThreadsRandom.Next (vos.Count)];
                PMCommonUtility.PlaySoundWithID (vo);
            }
		}


		private bool CheckLoadResComplete()
		{
			var complete = _bgLayer.isLoaded
				&& _mainSceneUILayer.isLoaded
				&& _characterShowLayer.isLoaded
				&& _cardSpriteLoadFinished
				&& _playerInfoUILayer.isLoaded
				&& _dailyTaskUILayer.isLoaded
				&& _renameUILayer.isLoaded;
			return complete;
		}

		private void UpdateDynamicDataToView()
		{
			var playerCtx = GameClient.instance.playerContext;

			_mainSceneUICtrl.HideRewardTip();
			_mainSceneUICtrl.ActiveRewardButton(false);
			
			if (RewardIndexListCache.Count <= 0)
			{
				RewardIndexListCache = GetRewardList();
			}
			var indexList = RewardIndexListCache;
			GameClient.instance.playerContext.TimeRewardIndexList = indexList;

			_mainSceneUICtrl.SetVIPLevel(GameClient.instance.playerContext.VIPLevel);
			_mainSceneUICtrl.SetMoney(GameClient.instance.playerContext.gameMoney, GameClient.instance.playerContext.goldMoney);

			var dsrclist = new List<int>();

			var battleTeamCard = playerCtx.GetCardInfoByBattleTeamIndex(0);
			UIAtlas atlas = _longSprites[battleTeamCard.CardId].atlas;
			
			_mainSceneUICtrl.SetCardSprite(0, atlas, _longSprites[battleTeamCard.CardId].spriteName);
			_mainSceneUICtrl.SetEvolution(0, battleTeamCard.EvolutionLevel);
			_mainSceneUICtrl.SetOverflyLevel(0, battleTeamCard.OverFlyLevel);
			if (indexList.Contains(0))
			{
				_mainSceneUICtrl.ActiveRewardTip(0);
			}
			dsrclist.Add((int)battleTeamCard.EvolutionLevel);
			for (var index = 1; index < ConstDefine.BattleTeamFightingCount; index++)
			{
				var card = playerCtx.GetCardInfoByBattleTeamIndex(index);
				if (card != null)
				{
					_mainSceneUICtrl.SetCardSprite(index, _iconSprites[card.CardId].atlas, _iconSprites[card.CardId].spriteName);
					_mainSceneUICtrl.SetEvolution(index, card.EvolutionLevel);
					_mainSceneUICtrl.SetOverflyLevel(index, card.OverFlyLevel);
					if (indexList.Contains(index))
					{
						_mainSceneUICtrl.ActiveRewardTip(index);
					}
					dsrclist.Add((int)card.EvolutionLevel);
				}
				else
				{
					_mainSceneUICtrl.cardIcons[index].gameObject.SetActive(false);
				}
			}
			
			_charShowCtrl.Init(_cardModles);
			_charShowCtrl.ShowCharacter(playerCtx.GetCardInfoByBattleTeamIndex(playerCtx.CurrentSelectCardIndex).ConfAvatarInfo.BodyModelRes);
			
			_charShowCtrl.CurrentClientCardInfo = playerCtx.GetCardInfoByBattleTeamIndex(playerCtx.CurrentSelectCardIndex);

			_mainSceneUICtrl.SetCardSelected(playerCtx.CurrentSelectCardIndex, false);
			
			_mainSceneUICtrl.SetLevel(GameClient.instance.playerContext.bjLevel);
			_mainSceneUICtrl.SetBJName(GameClient.instance.playerContext.bjName);
			
			_mainSceneUICtrl.SetEnergy(playerCtx.energy, playerCtx.energyMax);
            _mainSceneUICtrl.SetStrangth(playerCtx.strength, playerCtx.strengthMax);
			
			_mainSceneUICtrl.SetExp(GameClient.instance.playerContext.bjExp, GameClient.instance.playerContext.bjLevelUpExp);

			playerCtx.RecalcFightPower();
			_mainSceneUICtrl.SetFightPower(GameClient.instance.playerContext.fightPower);

            _dailyTaskUICtrl.UpdateDailyTaskListUI(_taskIconSprites);
            foreach (DailyTaskListItemController itemCtrl in _dailyTaskUICtrl.itemList)
            {
                itemCtrl.EventOnTaskItemGetAwardButtonClick += OnDailyTaskListItemGetAwardButtonClick;
                itemCtrl.EventOnTaskItemGoToButtonClick += OnDailyTaskListItemGoToButtonClick;
            }

			bool bBeforeFirstCreateName = GameClient.instance.playerContext.UserGuideStep == 0
				&& GameClient.instance.playerContext.bjLevel == 1
				&& GameClient.instance.playerContext.bjExp == 0;
				
			if (bBeforeFirstCreateName)
			{
				_blockUIInput = true;
				var storyBoardTask = UITaskManager.Instance.StartUITask<StoryBoardTask>(typeof(StoryBoardTask).Name, (StoryBoardTask newTask) => {
					newTask.SetupForStart(_storyBoardIdBeforeCreateName);
				});

				storyBoardTask.OnStoryEndEvent += () => {
					SceneManager.instance.PushStack(_playerInfoUILayer);
					SceneManager.instance.PushStack(_renameUILayer);
					_reNameTaskUICtrl.SetMode("UserGuide");
					_reNameTaskUICtrl.EventOnConfirmButtonClick += OnRenameUIConfirmButtonClick;
					_reNameTaskUICtrl.EventOnRandomReNameButtonClick += OnRandomReNameButtonClick;

					_blockUIInput = false;
				};
			}

            ConfUserGuideData ugcData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(MainSceneUITask).Name));
            if (ugcData != null && ugcData.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(ugcData, null, () => {
                    _blockUIInput = true;
                }, () => {
                    _blockUIInput = false;
                });
                eventOnUserGuideEnd += () => {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
            else if (!bBeforeFirstCreateName && GameClient.instance.playerContext.canShowAnnouncement)
            {
                _blockUIInput = true;
                UITaskManager.Instance.StartUITask<AnnouncementUITask>(typeof(AnnouncementUITask).Name, task => {
                    task.SetupForStart(() => {
                        GameClient.instance.playerContext.canShowAnnouncement = false;
                        _blockUIInput = false;
                    });
                });
            }

			
			UpdateNewEventTag();
			_mainSceneUICtrl.SetFirstRechargeButtonValid(GameClient.instance.playerContext.IsNextRechargeFirstRecharge);

			if (_isForGettingFirstRechargeGift)
			{
				_isForGettingFirstRechargeGift = false;
				var getMailListReq = new MailBriefInfoListReqNetTask();
				getMailListReq.onStop += (task) => { 
					_blockUIInput = false;
					var briefInfoListReq = task as MailBriefInfoListReqNetTask;
						if (briefInfoListReq.isSuccess)
					{
						UITaskManager.Instance.StartUITask<MailListUITask>(typeof(MailListUITask).Name);
					}
					else
					{
						if (briefInfoListReq.isRelogin)
							TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
						else
							TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
					}
				};
				getMailListReq.Start();
			}
            else if (!bBeforeFirstCreateName && !GameClient.instance.playerContext.canShowAnnouncement)
            {
                _blockUIInput = false;
            }
			
		}

		private void UpdatePlayerInfo()
		{
			var playerCtx = GameClient.instance.playerContext;
			
			_mainSceneUICtrl.SetVIPLevel(GameClient.instance.playerContext.VIPLevel);
			_mainSceneUICtrl.SetMoney(GameClient.instance.playerContext.gameMoney, GameClient.instance.playerContext.goldMoney);
			_mainSceneUICtrl.SetLevel(GameClient.instance.playerContext.bjLevel);
			_mainSceneUICtrl.SetBJName(GameClient.instance.playerContext.bjName);
			_mainSceneUICtrl.SetEnergy(playerCtx.energy, playerCtx.energyMax);
            _mainSceneUICtrl.SetStrangth(playerCtx.strength, playerCtx.strengthMax);
			_mainSceneUICtrl.SetExp(GameClient.instance.playerContext.bjExp, GameClient.instance.playerContext.bjLevelUpExp);
			playerCtx.RecalcFightPower();
			_mainSceneUICtrl.SetFightPower(GameClient.instance.playerContext.fightPower);
		}

		private void UpdateNewEventTag() {
			ActiveNewEventTag(
				_mainSceneUICtrl.SignInyButton.transform
				, GameClient.instance.playerContext.HasNewTag_Sigin());

			ActiveNewEventTag(
				_mainSceneUICtrl.DailyButton.transform
				, GameClient.instance.playerContext.HasNewTag_dailyTask());

			ActiveNewEventTag(
				_mainSceneUICtrl.MallButton.transform
				, GameClient.instance.playerContext.HasNewTag_Mall());

			ActiveNewEventTag(
				_mainSceneUICtrl.ActivityButton.transform
				, GameClient.instance.playerContext.HasNewTag_GameActivity());
            
			ActiveNewEventTag
				( _mainSceneUICtrl.ExplodeButton.transform
                , GameClient.instance.playerContext.HasNewTag_Decompose());

            ActiveNewEventTag
                (_mainSceneUICtrl.PVPButton.transform
                , GameClient.instance.playerContext.HasNewTag_PVP());

            ActiveNewEventTag
                (_mainSceneUICtrl.PVEExButton.transform
                , GameClient.instance.playerContext.HasNewTag_PVEEvent());

            UpdateNewEventTagForMail();
		}

        private void UpdateNewEventTagForMail()
        {
            ActiveNewEventTag
                (_mainSceneUICtrl.MailButton.transform
                , GameClient.instance.playerContext.HasNewTag_Mail());
        }

		private void ActiveNewEventTag(Transform transform, bool isActive)
		{
			Transform newTagTran = transform.Find("NewEventTag");
			if (newTagTran != null)
			{ 
				newTagTran.gameObject.SetActive(isActive); 
			}
		}

		private List<int> GetRewardList()
		{
			var list = new List<int>();
			
			while (list.Count < GameClient.instance.playerContext.TimeRewardCount
              && list.Count < GameClient.instance.playerContext.GetBattleTeamFightingCurrCount())
			{
				var index = UnityEngine.Random.Range
				    (0, GameClient.instance.playerContext.GetBattleTeamFightingCurrCount());
				if (!list.Contains(index))
					list.Add(index);
			}
			
			return list;
		}

		protected void UpdatePlayerInfoUIDynamicDataToView(string param = "")
		{
			var playerCtx = GameClient.instance.playerContext;

			UpdatePlayerInfoUIStrengthEnergy(playerCtx);

			var atlas = _iconSprites[GameClient.instance.playerContext.GetCardInfoByBattleTeamIndex(0).CardId];
			_playerInfoUICtrl.SetCharacterHead(atlas);
			_playerInfoUICtrl.SetEXPValueLabel(playerCtx.bjExp, playerCtx.bjLevelUpExp);
			_playerInfoUICtrl.SetGoldValueLabel(playerCtx.goldMoney);
			_playerInfoUICtrl.SetLevelValueLabel(playerCtx.bjLevel);
			_playerInfoUICtrl.SetMoneyValueLabel(playerCtx.gameMoney);
			_playerInfoUICtrl.SetNameValueLabel(playerCtx.bjName);
			_playerInfoUICtrl.SetVipValueLabel(playerCtx.VIPLevel);
		}

		private void UpdatePlayerInfoUIStrengthEnergy(PlayerContext playerCtx)
		{
			if (_playerInfoUICtrl == null)
			{
				return;
			}

			_playerInfoUICtrl.SetEnergyNextIncTime(playerCtx.GetEnergyIncTimeDateTime());
			_playerInfoUICtrl.SetEnergyFullTimeLabel(playerCtx.GetEnergyFullTime());
			_playerInfoUICtrl.SetEnergyValueLabel(playerCtx.energy, playerCtx.energyMax);

			_playerInfoUICtrl.SetStrengthNextIncTimeLabel(playerCtx.GetStrengthIncTimeDateTime());
			_playerInfoUICtrl.SetStrengthFullTimeLabel(playerCtx.GetStrengthFullTime());
            _playerInfoUICtrl.SetStrengthValueLabel(playerCtx.strength, playerCtx.strengthMax);

			_mainSceneUICtrl.SetEnergy(playerCtx.energy, playerCtx.energyMax);
			_mainSceneUICtrl.SetStrangth(playerCtx.strength, playerCtx.strengthMax);
		}

		protected override bool OnTick()
		{
			if (Time.time - lastTimeInfoUpdateTime > 1.0f)
			{
				lastTimeInfoUpdateTime = Time.time;
				UpdatePlayerInfoUIStrengthEnergy(GameClient.instance.playerContext);
			}
			
			lastCharacterChangeAnimationUpdateTime += Time.deltaTime;

			if (lastCharacterChangeAnimationUpdateTime > characterTalkPeriod + characterTalkDurationTime
                && _charShowCtrl != null)
			{
				lastCharacterChangeAnimationUpdateTime = 0;
				int random = UnityEngine.Random.Range(0, 10000);
				if (random > characterTalkProbability)
				{
					if (CurrentClientCardInfo != null)
					{
						var text = PlayerContext.GetCardTalkText(CurrentClientCardInfo);

						if (!string.IsNullOrEmpty(text) && _mainSceneUICtrl != null)
						{
							_mainSceneUICtrl.SetCharacterTalk(text, characterTalkDurationTime);
						}
					}
				}
				else
				{
					ResetTalkRangTimeToDelayTime();
                }
            }

			broadcastUpdateDateTime += Time.deltaTime;

			if(broadcastUpdateDateTime > NextBroadcastDelayUpdateTime + nextBroadcastDelayUpdateTime)
			{
				broadcastUpdateDateTime = 0.0f;
				if(_mainSceneUICtrl != null)
				{
					NextBroadcastDelayUpdateTime = _mainSceneUICtrl.SetTitleAdvertiseText(GameClient.instance.playerContext.GetPlayerAnnouncement());
				}
			}

			return true;
		}

		private void ResetTalkRangTimeToDelayTime()
		{
			lastCharacterChangeAnimationUpdateTime = characterTalkDurationTime;
		}

		private void StartLoadRes()
		{
			var sceneMgr = SceneManager.instance;

			_bgLayer = sceneMgr.FindOrCreateLayer("MainSceneUIBG", ScreenLayerType.UI, ResourcePathHelper.GetResPath("MainSceneUIBG"));
			_bgLayer.events += OnLayerLoadFinished;

			_mainSceneUILayer = sceneMgr.FindOrCreateLayer("MainSceneUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("MainSceneUI"));
			_mainSceneUILayer.events += OnLayerLoadFinished;

			_characterShowLayer = sceneMgr.FindOrCreateLayer("MainSceneCharacterShow", ScreenLayerType.Scene, ResourcePathHelper.GetResPath("MainSceneCharacterShow"));
			_characterShowLayer.events += OnLayerLoadFinished;

			_playerInfoUILayer = sceneMgr.FindOrCreateLayer("PlayerInfoUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("PlayerInfoUI"));
			_playerInfoUILayer.events += OnLayerLoadFinished;

			_renameUILayer = sceneMgr.FindOrCreateLayer("PlayerNameChange", ScreenLayerType.UI, ResourcePathHelper.GetResPath("PlayerNameChange"));
			_renameUILayer.events += OnLayerLoadFinished;

			_dailyTaskUILayer = sceneMgr.FindOrCreateLayer("DailyTaskUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("DailyTaskUI"));
			_dailyTaskUILayer.events += OnLayerLoadFinished;

			StartLoadDynamicRes();
		}
		
		private void OnLayerLoadFinished(string layerName, string eventName, string param)
		{
			if (state != TaskState.Running)
			{
				return;
			}

			var sceneMgr = SceneManager.instance;

			if (layerName == _bgLayer.name)
			{
                if (eventName != ScreenLayerEvent.LoadOk)
				{
					throw new Exception("_bgLayer load fail");
				}
				_bgLayer.events -= OnLayerLoadFinished;
			}
			else if (layerName == _mainSceneUILayer.name)
			{
                if (eventName == ScreenLayerEvent.LoadOk)
				{
					if (eventName != ScreenLayerEvent.LoadOk)
					{
						throw new Exception("_mainSceneUILayer load fail");
					}
					_mainSceneUILayer.events -= OnLayerLoadFinished;
				}
			}
			else if (layerName == _characterShowLayer.name)
			{
                if (eventName == ScreenLayerEvent.LoadOk)
				{					
					if (eventName != ScreenLayerEvent.LoadOk)
					{
						throw new Exception("_characterShowLayer load fail");
					}
					_characterShowLayer.events -= OnLayerLoadFinished;
				}
			}
			else if (layerName == _playerInfoUILayer.name)
			{
				if (eventName == ScreenLayerEvent.LoadOk)
				{
					if (eventName != ScreenLayerEvent.LoadOk) {
						throw new Exception("_characterShowLayer load fail");
					}
					_playerInfoUILayer.events -= OnLayerLoadFinished;
				}
			}
			else if (layerName == _dailyTaskUILayer.name)
			{
				if (eventName == ScreenLayerEvent.LoadOk)
				{
					if (eventName != ScreenLayerEvent.LoadOk)
					{
						throw new Exception("_dailyTaskUIlayer load fail");
					}
					_dailyTaskUILayer.events -= OnLayerLoadFinished;
				}
			}
			else if (layerName == _renameUILayer.name)
			{
				if (eventName == ScreenLayerEvent.LoadOk)
				{
					if(eventName != ScreenLayerEvent.LoadOk)
						throw new Exception("_reNameTaskUILayer load fail");
					_renameUILayer.events -= OnLayerLoadFinished;
				}
			}
            
			if (CheckLoadResComplete())
			{
				OnLoadResComplete();
			}
		}

		private void StartLoadDynamicRes()
		{
			_cardSpriteLoadFinished = false;

			var playerContext = GameClient.instance.playerContext;
			_lastBattleTeamInfoUpdateTime = playerContext.LastBattleTeamInfoUpdateTime;

			_iconSprites.Clear();
			_longSprites.Clear();
			foreach (var kvp in _cardModles)
			{
				UnityEngine.Object.Destroy(kvp.Value);
			}
			_cardModles.Clear();
			_taskIconSprites.Clear();
			
			var assetPathSet = new HashSet<string>();
			for (int i = 0; i < playerContext.battleTeamCardList.Count; i++)
			{
				ClientCardInfo ccInfo = playerContext.battleTeamCardList[i];

				var cardPictureCfg = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(ccInfo.ConfCardInfo.CardPictureId);
				var iconSpriteInfo = new SpriteInfo(cardPictureCfg.IconRes);
				_iconSprites[ccInfo.CardId] = iconSpriteInfo;

				assetPathSet.Add(iconSpriteInfo.atlasPath);
				
				var longSpriteInfo = new SpriteInfo(cardPictureCfg.LongPicRes);
				_longSprites[ccInfo.CardId] = longSpriteInfo;
				assetPathSet.Add(longSpriteInfo.atlasPath);

				assetPathSet.Add(ccInfo.ConfAvatarInfo.BodyModelRes);
			}
			
			for (int i = 0; i < GameClient.instance.playerContext.DailyTaskInfoList.Count; i++)
			{
				DailyTaskType taskType = (DailyTaskType)GameClient.instance.playerContext.DailyTaskInfoList[i].Type;
				ConfDailyTaskInfo taskCfg = LogicDataHelper.ConfigDataLoader.GetDailyTaskInfo(taskType);
				var spriteInfo = new SpriteInfo(taskCfg.SpriteIcon);
				_taskIconSprites[taskCfg.SpriteIcon] = spriteInfo;
				if(!assetPathSet.Contains(spriteInfo.atlasPath))
					assetPathSet.Add(spriteInfo.atlasPath);
			}

			Dictionary<string, UnityEngine.Object> loadedAssetList = new Dictionary<string, UnityEngine.Object>();
			var loadSprite = new LoadAssetsTask("LoadMainSceneCardRes", assetPathSet, loadedAssetList);
			loadSprite.onStop += OnDynamicResLoadFinished;
		}

		void OnDynamicResLoadFinished(Quaterex.ProjectM.Core.Task task)
		{
			var loadTask = task as LoadAssetsTask;
			if (loadTask == null)
			{
				Debug.LogError("Unexpected task.");
				return;
			}

			foreach (var kvp in _iconSprites)
			{
				UnityEngine.Object asset;
				bool loadSucc = loadTask.loadedAssets.TryGetValue(kvp.Value.atlasPath, out asset);
				if (!loadSucc)
				{
					Debug.LogError("loadedAssets.TryGetValue fail" + kvp.Key);
					continue;
				}

				var gameObject = asset as UnityEngine.GameObject;
				if (gameObject == null)
				{
					Debug.LogError("Can't get gameobject from asset " + kvp.Key);
					continue;
				}

				var atlas = gameObject.GetComponent<UIAtlas>();
				if (atlas == null)
				{
					Debug.LogError("Can't get UIAtlas from gameobject " + kvp.Key);
					continue;
				}

				kvp.Value.atlas = atlas;
			}

			foreach (var kvp in _longSprites)
			{
				UnityEngine.Object asset;
				bool loadSucc = loadTask.loadedAssets.TryGetValue(kvp.Value.atlasPath, out asset);
				if (!loadSucc)
				{
					Debug.LogError("loadedAssets.TryGetValue fail" + kvp.Key);
					continue;
				}
			
				var gameObject = asset as UnityEngine.GameObject;
				if (gameObject == null)
				{
					Debug.LogError("Can't get gameobject from asset " + kvp.Key);
					continue;
				}
			
				var atlas = gameObject.GetComponent<UIAtlas>();
				if (atlas == null)
				{
					Debug.LogError("Can't get UIAtlas from gameobject " + kvp.Key);
					continue;
				}
			
				kvp.Value.atlas = atlas;
			}

			foreach (var ccInfo in GameClient.instance.playerContext.battleTeamCardList)
			{
				if (!loadTask.loadedAssets.ContainsKey(ccInfo.ConfAvatarInfo.BodyModelRes))
				{
					Debug.LogError("Can't get asset from loadtask" + ccInfo.ConfAvatarInfo.BodyModelRes);
					continue;
				}

				var gameObject = loadTask.loadedAssets[ccInfo.ConfAvatarInfo.BodyModelRes] as UnityEngine.GameObject;
				if (gameObject == null)
				{
					Debug.LogError("Can't get gameobject from asset" + ccInfo.ConfAvatarInfo.BodyModelRes);
					continue;
				}
				
				if (_cardModles.ContainsKey(ccInfo.ConfAvatarInfo.BodyModelRes))
					continue;

				gameObject = UnityEngine.Object.Instantiate(gameObject) as GameObject;
				_cardModles[ccInfo.ConfAvatarInfo.BodyModelRes] = gameObject;
			}

			Debug.Log("Load character model finished."+_cardModles);
			foreach (var kvp in _taskIconSprites)
			{
				UnityEngine.Object asset;
				bool loadSucc = loadTask.loadedAssets.TryGetValue(kvp.Value.atlasPath, out asset);
				if (!loadSucc)
				{
					Debug.LogError("loadedAssets.TryGetValue fail" + kvp.Key);
					continue;
				}
				
				var gameObject = asset as UnityEngine.GameObject;
				if (gameObject == null)
				{
					Debug.LogError("Can't get gameobject from asset " + kvp.Key);
					continue;
				}
				
				var atlas = gameObject.GetComponent<UIAtlas>();
				if (atlas == null)
				{
					Debug.LogError("Can't get UIAtlas from gameobject " + kvp.Key);
					continue;
				}
				
				kvp.Value.atlas = atlas;
			}

			_cardSpriteLoadFinished = true;
			if (CheckLoadResComplete())
			{
				OnLoadResComplete();
			}
		}

		private bool NeedReloadDynamicRes()
		{
			var playerContext = GameClient.instance.playerContext;
			return playerContext.LastBattleTeamInfoUpdateTime > _lastBattleTeamInfoUpdateTime;
		}

		public void OnCardSpriteClick(int index)
		{
			if (state != TaskState.Running)
			{
				return;
			}

			if (_blockUIInput)
			{
				return;
			}

			PlayerContext playerContext = GameClient.instance.playerContext;

            OnUserGuideEnd();

			// 切换卡牌
            playerContext.CurrentSelectCardIndex = index;
			_charShowCtrl.ShowCharacter(GameClient.instance.playerContext.GetCardInfoByBattleTeamIndex(index).ConfAvatarInfo.BodyModelRes);
			if (_charShowCtrl.CurrentClientCardInfo != GameClient.instance.playerContext.GetCardInfoByBattleTeamIndex(index))
			{
				_charShowCtrl.CurrentClientCardInfo = GameClient.instance.playerContext.GetCardInfoByBattleTeamIndex(index);
				_mainSceneUICtrl.ActiveCharacterTalkText(false);
			}

			_charShowCtrl.CurrentClientCardInfo = GameClient.instance.playerContext.GetCardInfoByBattleTeamIndex(index);
            _mainSceneUICtrl.SetCardSelected(index, true);
		}

		public void OnPVEButtonClick()
		{
			Debug.Log("MainSceneUITask::OnPVEButtonClick");
			if (_blockUIInput)
			{
				return;
			}
			
			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("FunctionButton");
			
			OnUserGuideEnd();
			
			EnterPveIntanceUI();
		}
		
		/// <summary>
		/// 进入关卡UI
		/// </summary>
		private void EnterPveIntanceUI()
		{
			var musFunLevelQuire = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.PveInstance);
			
			if (GameClient.instance.playerContext.bjLevel < musFunLevelQuire.NeedLevel)
			{
				TipsBoxTask.Show(musFunLevelQuire.LowerLevelInfo);
				return; 
			}

			Pause();
			var pveInstancdUITask = UITaskManager.Instance.StartUITask<PveInstanceTask>(typeof(PveInstanceTask).Name);
		}
		
		private void OnPlayerInfoButtonClick()
		{
			Debug.Log("MainSceneUITask::OnPlayerInfoButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

			SceneManager.instance.PushStack(_playerInfoUILayer);
			_playerInfoUICtrl.ClearContext();
			UpdatePlayerInfoUIDynamicDataToView();

			_playerInfoUICtrl.EventOnCloseButtonClick += OnPlayerInfoUICloseButtonClick;
			_playerInfoUICtrl.EventOnGalleryButtonClick += OnGalleryButtonClick;
			_playerInfoUICtrl.EventOnNameChangeButtonClick += OnNameChangeButtonClick;
			_playerInfoUICtrl.EventOnPrivilegeButtonClick += OnPrivilegeButtonClick;
			_playerInfoUICtrl.EventOnAntiAddictionButtonClick += OnAntiAddictionButtonClick;	// 防沉迷
			_playerInfoUICtrl.EventOnRealNameRegisterButtonClick += OnRealNameRegisterButtonClick;	// 实名注册
		}

		private void OnGoldMoneyButtonClick()
		{
			Debug.Log("MainSceneUITask::OnGoldMoneyButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			Pause();
			UITaskManager.Instance.StartUITask<RechargeUITask>(typeof(RechargeUITask).Name, (RechargeUITask uiTask) => {
				var task = uiTask as RechargeUITask;
				task.SetupForStart("Recharge");
			});
		}

		private void OnNameChangeButtonClick()
		{
			Debug.Log("MainSceneUITask::OnNameChangeButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}

            SceneManager.instance.PushStack(_renameUILayer);
            _reNameTaskUICtrl.SetMode("Normal");
			
			PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            _reNameTaskUICtrl.EventOnCloseButtonClick += OnReNameClose;
            _reNameTaskUICtrl.EventOnConfirmButtonClick += OnRenameUIConfirmButtonClick;
            _reNameTaskUICtrl.EventOnRandomReNameButtonClick += OnRandomReNameButtonClick;
		}

		private void OnFormationButtonClick()
		{
			Debug.Log("MainSceneUITask::OnFormationButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

			Pause();
			UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, (BattleTeamUITask task) => {
				task.SetupForStartBySelfTeam();
			});
		}

		private void OnSignInButtonClick()
		{
			Debug.Log("MainSceneUITask::OnSignInyButtonClick");
			
			if (_blockUIInput)
			{
				return;
			}
			
			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			var signInCfg = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.SignIn);
			
			if (GameClient.instance.playerContext.bjLevel < signInCfg.NeedLevel)
			{
				 TipsBoxTask.Show(signInCfg.LowerLevelInfo);
				return;
			}
			
			_blockUIInput = true;
			var playerSignInfoReq = new PlayerSignInfoReqNetTask();
			playerSignInfoReq.onStop += (task) => { 
				_blockUIInput = false;
				var taskIsSuccess = (task as PlayerSignInfoReqNetTask).isSuccess;
				if (taskIsSuccess)
				{
					UITaskManager.Instance.StartUITask<SignInUITask>(typeof(SignInUITask).Name, signInUITask => {
						signInUITask.EventOnSignInStateUpdate -= UpdateNewEventTag;
						signInUITask.EventOnSignInStateUpdate += UpdateNewEventTag;
					});
				}
				else
				{
					var taskFailed = (task as PlayerSignInfoReqNetTask);
					if (taskFailed.isRelogin)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
					else
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
				}
			};
			playerSignInfoReq.Start();
		}

		private void OnCharacterShowClick()
		{
			Debug.Log("MainSceneUiTask::OnCharacterShowClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			// 重置闲聊时间
			ResetTalkRangTimeToDelayTime();
            
            CurrentClientCardInfo = GameClient.instance.playerContext.GetCardInfoByBattleTeamIndex
                (GameClient.instance.playerContext.CurrentSelectCardIndex);

            if (GameClient.instance.playerContext.CheckTimeReward)
			{
				_charShowCtrl.ShowCelebrateAnimation();
				_mainSceneUICtrl.ActiveRewardButton(true);
			}
			else
			{			
				_mainSceneUICtrl.ActiveRewardButton(false);
				_charShowCtrl.CharacterShowAnimation(PlayerContext.GetCardFightProcessType(CurrentClientCardInfo, -1));
			}

            AudioManager.Instance.StopSound();
			AudioManager.Instance.PlaySound(PlayerContext.GetCardTalkSound(CurrentClientCardInfo));
		}

		private void OnCharacterRewardButtonClick()
		{
			Debug.Log("MainSceneUiTask::OnCharacterRewardButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}

            OnUserGuideEnd();

			_blockUIInput = true;
			var timeRewardReq = new TimeRewardReqNetTask();
			timeRewardReq.onStop += (task) => { 
				_blockUIInput = false;
				TimeRewardReqNetTask returnTask = task as TimeRewardReqNetTask;
				if (returnTask.isSuccess)
				{
					UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, getitemTask => {
						var gameMoneyAddedTask = getitemTask as GetItemUITask;
						gameMoneyAddedTask.SetupForStart(returnTask.ItemList);
					});
					
					GameClient.instance.playerContext.TimeRewardCount--;
					RewardIndexListCache.Remove(GameClient.instance.playerContext.CurrentSelectCardIndex);

					UpdateDynamicDataToView();
				}
				else
				{
					if (returnTask.isRelogin)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
					else
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
				}
			};
			timeRewardReq.Start();
		}

		private void OnActivityButtonClick()
		{
			Debug.Log("MainSceneUiTask::OnActivityButtonClick");
			
			if (_blockUIInput)
			{
				return;
			}
			
			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			_blockUIInput = true;
			var gameActivityReq = new GameActivityInfoReqNetTask();
			gameActivityReq.onStop += (task) => { 
				_blockUIInput = false;
				var queryTask = task as GameActivityInfoReqNetTask;
				if (!queryTask.isSuccess)
				{
					if (queryTask.isRelogin)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
					else
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
					
					return;
				}
				
				Pause();
				UITaskManager.Instance.StartUITask<GameActivityUITask>(typeof(GameActivityUITask).Name);
			};
			gameActivityReq.Start();
		}

		/// <summary>
		/// Opens the treasure hunt on its whole board when its brief says a hunt is open and its
		/// detail has come.
		/// </summary>
		private void OnTreasureHuntButtonClick()
		{
			if (_blockUIInput || state != TaskState.Running)
				return;

			PMCommonUtility.PlaySoundWithID("CommonButton");

			OnUserGuideEnd();

			_blockUIInput = true;
			var briefReq = new OnTreasureHuntBriefInfoNetTask();
			var detailReq = new OnTreasureHuntDetailInfoNetTask();
			briefReq.onStop += task => {
				if (briefReq.isSuccess && GameClient.instance.playerContext.treasureHuntContext.EndTime > GameClient.instance.playerContext.CurrentServerTime)
				{
					detailReq.Start();
					return;
				}
				_blockUIInput = false;
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo(briefReq.isSuccess ? "GameActivityUI_AcitivityIsOver" : briefReq.isRelogin ? "NetTaskFailRelogin" : "NetTaskFail", string.Empty).Value);
			};
			detailReq.onStop += task => {
				_blockUIInput = false;
				if (!detailReq.isSuccess)
				{
					TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo(detailReq.isRelogin ? "NetTaskFailRelogin" : "NetTaskFail", string.Empty).Value);
					return;
				}
				Pause();
				UITaskManager.Instance.StartUITask<TreasureHuntUITask>(typeof(TreasureHuntUITask).Name, t => t.SetupForStart(true));
			};
			briefReq.Start();
		}

		private void OnCardListButtonClick()
		{
			Debug.Log("MainSceneUiTask::OnCardListButtonClick");
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

			Pause();
			UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, (CardListUITask task) => {
				var startTask = task as CardListUITask;
				startTask.SetupForStart("CardList");
			});
		}

		private void OnDailyTaskUICloseButtonClick()
		{
			Debug.Log("MainSceneUiTask::OnDailyTaskUICloseButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CancelButton");

            OnUserGuideEnd();

			_dailyTaskUICtrl.ShowDailyTaskListUI(false);
			
			ActiveNewEventTag(_mainSceneUICtrl.DailyButton.transform, GameClient.instance.playerContext.HasNewTag_dailyTask());
		}

		private void OnDailyTaskUIBonusBoxButtonClick(int _idx)
		{
			Debug.Log("MainSceneUiTask::OnDailyTaskUIBonusBoxButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}

            OnUserGuideEnd();

			UITaskManager.Instance.StartUITask<DailyTaskBonusBoxRewardUITask>(typeof(DailyTaskBonusBoxRewardUITask).Name, (DailyTaskBonusBoxRewardUITask task) => {
				task.SetupForStart(_idx, (byte)_dailyTaskUICtrl.BonusBoxCtrls[_idx].BoxState);
			});

		}
		
		private void OnDailyTaskListItemGetAwardButtonClick(DailyTaskListItemController ctrl)
		{
			Debug.Log("MainSceneUiTask::OnDailyTaskListItemGetAwardButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			_blockUIInput = true;
			var taskReq = new DailyTaskSingleRewardReqNetTask((int)ctrl.TaskType);
			taskReq.onStop += (task) => { 
				_blockUIInput = false;
				DailyTaskSingleRewardReqNetTask returnTask = task as DailyTaskSingleRewardReqNetTask;
				if (returnTask.isSuccess)
				{
					UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, getitemTask => {
						getitemTask.SetupForStart(returnTask.Msg.DropItem);
					});
					
				}
				else
				{
					if (returnTask.isRelogin)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
					else
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
				}
			};
			taskReq.Start();
		}
		
		private void OnDailyTaskListItemGoToButtonClick(DailyTaskListItemController ctrl)
		{
			Debug.Log("MainSceneUiTask::OnDailyTaskListItemGoToButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			switch(ctrl.TaskType)
            {
                case DailyTaskType.PVEInstance:
					OnPVEButtonClick();
                    break;
                case DailyTaskType.KongfuRob:
					Pause();
					UITaskManager.Instance.StartUITask<KongfuRobUITask>(typeof(KongfuRobUITask).Name, (KongfuRobUITask newTask) =>
                    {
                        newTask.SetupForStartWithNewReturnAction(
                            GameClient.instance.playerContext.clientKongfuFragmentList
                            , GameClient.instance.playerContext.avoidBattleEndTime
                            , () =>
                            {
                                UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name);
                            }
                            );
                    });
                    break;
                case DailyTaskType.ArenaFight:
                    EnterArenaUI();
                    break;
                case DailyTaskType.EquipReform:
					Pause();
					UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name, (EquipListUITask task) => {
						task.SetupForStart("EquipList");
					});
                    break;
                case DailyTaskType.CompleteOtherDailyTask:
                    Debug.LogError("task not implemented, type: " + ctrl.TaskType);
                    break;
                case DailyTaskType.ActiveInstance:
                	_blockUIInput = true;
	                var activeInstanceReq = new ActiveInstanceReqNetTask();
					activeInstanceReq.onStop += (task) => { 
						_blockUIInput = false;
						ActiveInstanceReqNetTask returnTask = task as ActiveInstanceReqNetTask;
						if (returnTask.isSuccess)
						{
							Pause();
							UITaskManager.Instance.StartUITask<ChuangWangBaoZangUITask>(typeof(ChuangWangBaoZangUITask).Name, uiTask => {
								var task2 = uiTask as ChuangWangBaoZangUITask;
								task2.SetupForStart(returnTask.Msg);
							});
						}
						else
						{
							if (returnTask.isRelogin)
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
							else
								TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
						}
					};
					activeInstanceReq.Start();	             	                 
                    break;
                case DailyTaskType.Gacha:
               		OnMallButtonClick();
                    break;
                case DailyTaskType.JuxianzhuangTask:
               		OnPVEExButtonClick();
                    break;
                case DailyTaskType.MessHall:
               		OnActivityButtonClick();
                    break;
                case DailyTaskType.MoJiaoRuQinTask:
               		Debug.LogError("task not implemented, type: " + ctrl.TaskType);
                    break;
                case DailyTaskType.Invalid:
                    Debug.LogError("invalid task type");
                    break;

            }
		}

		// 1. 当界面首次打开(显示日常任务列表界面), 向服务器请求一次任务信息
		// 2. 在界面领取完成日常任务奖励之后, 向服务器请求一次任务信息
		// 在收到服务器后, 更新任务信息
		private void OnPlayerContextDailyTaskInfoAck()
		{
            OnUserGuideEnd();

			if (_dailyTaskUICtrl != null && _taskIconSprites != null)
			{
				_dailyTaskUICtrl.UpdateDailyTaskListUI(_taskIconSprites);
			}

            foreach (DailyTaskListItemController itemCtrl in _dailyTaskUICtrl.itemList)
            {
                itemCtrl.EventOnTaskItemGetAwardButtonClick += OnDailyTaskListItemGetAwardButtonClick;
                itemCtrl.EventOnTaskItemGoToButtonClick += OnDailyTaskListItemGoToButtonClick;
            }
			
			if (_dailyTaskBonusBoxItems.Count == 0)
			{
				// 第0项数据
				ConfDailyTaskBonusBox bonusBoxCfg = LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(0);
				List<ProDropItemInfo> dropItems = GetDropItemsFromRewardList(bonusBoxCfg.Reward);
				_dailyTaskBonusBoxItems[0] = dropItems;
				
				// 第1项数据
				bonusBoxCfg = LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(1);
				dropItems = GetDropItemsFromRewardList(bonusBoxCfg.Reward);
				_dailyTaskBonusBoxItems[1] = dropItems;
				
				// 第2项数据
				bonusBoxCfg = LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(2);
				dropItems = GetDropItemsFromRewardList(bonusBoxCfg.Reward);
				_dailyTaskBonusBoxItems[2] = dropItems;
			}
			
			if (_dailyTaskSingleTaskItems.Count == 0)
			{
				// 其他任务的数据
				PlayerContext playerCtx = GameClient.instance.playerContext;
				for (int i = 0; i < playerCtx.DailyTaskInfoList.Count; i++)
				{
					DailyTaskType taskType = (DailyTaskType)GameClient.instance.playerContext.DailyTaskInfoList[i].Type;
					ConfDailyTaskInfo taskCfg = LogicDataHelper.ConfigDataLoader.GetDailyTaskInfo(taskType);
					if (taskCfg == null)
						continue;
					
					List<ProDropItemInfo> dropItems = GetDropItemsFromRewardList(taskCfg.Reward);
					_dailyTaskSingleTaskItems[(int)taskType] = dropItems;
				}
			}
		}

		private void OnDailyTaskBonusBoxAck(DailyTaskBonusBoxAck msg)
		{
			if (msg.Result == 0)
			{
				_dailyTaskUICtrl.UpdateBonusBoxState();
			}
		}

		private void OnTimeRewardNumberNtf(int timeRewardNumber)
		{
			Debug.Log("MainSceneUITask::OnTimeRewardNumberNtf");

			if (state != TaskState.Running)
			{
				return;
			}

			UpdateDynamicDataToView();
		}
		
		private List<ProDropItemInfo> GetDropItemsFromRewardList(List<DailyTaskBonusBoxReward> _bonusRewards)
		{
			var dropItems = new List<ProDropItemInfo>();
			foreach(DailyTaskBonusBoxReward drop in _bonusRewards)
			{
				var pDropInfo = new ProDropItemInfo();
				pDropInfo.Id = (int)drop.Id;
				pDropInfo.Type = (int)drop.Type;
				pDropInfo.Num = drop.Num;
				dropItems.Add(pDropInfo);
			}
			return dropItems;
		}

		private List<ProDropItemInfo> GetDropItemsFromRewardList(List<DailyTaskInfoReward> _taskRewards)
		{
			var dropItems = new List<ProDropItemInfo>();
			foreach(DailyTaskInfoReward drop in _taskRewards)
			{
				var pDropInfo = new ProDropItemInfo();
				pDropInfo.Id = (int)drop.Id;
				pDropInfo.Type = (int)drop.Type;
				pDropInfo.Num = drop.Num;
				dropItems.Add(pDropInfo);
			}
			return dropItems;
		}
		
		private void OnPlayerContextDailyTaskSingleRewardAck(DailyTaskSingleRewardAck _msg)
		{
			if (_msg.Result == 0)
			{
				UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, getitemTask => {
					getitemTask.SetupForStart(_msg.DropItem);
				});
			}
			else
			{
				Debug.LogError("DailyTaskSingleRewardAck result error");
			}
		}

		private void OnDailyButtonClick()
		{
			Debug.Log("MainSceneUITask::OnDailyButtonClick");
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			var dailyTaskCfg = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.DailyTask);
			
			if (GameClient.instance.playerContext.bjLevel < dailyTaskCfg.NeedLevel)
			{
				TipsBoxTask.Show(dailyTaskCfg.LowerLevelInfo);
				return;
			}
			
			_dailyTaskUICtrl.ShowDailyTaskListUI(true);

            // 日常任务
            ConfUserGuideData ugcData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName("DailyTaskUI"));
            if (ugcData != null && ugcData.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(ugcData, null, () => {
                    _blockUIInput = true;
                }, () => {
                    _blockUIInput = false;
                });
                eventOnUserGuideEnd += () => {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
		}
		
		private void OnEquipmentButtonClick()
		{
			Debug.Log("MainSceneUITask::OnEquipmentButtonClick");
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			Pause();
			UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name, task => {
				var startTask = task as EquipListUITask;
				startTask.SetupForStart("EquipList");
			});
		}
		
		private void OnDecomposeButtonClick()
		{
			Debug.Log("MainSceneUITask::OnDecomposeButtonClick");
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");

			OnUserGuideEnd();

			var decomposeCfg = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.Decompose);
			
			if (GameClient.instance.playerContext.bjLevel < decomposeCfg.NeedLevel)
			{
				TipsBoxTask.Show(decomposeCfg.LowerLevelInfo);
				return; 
			}
			
			Pause();
			UITaskManager.Instance.StartUITask<DecomposeUITask>(typeof(DecomposeUITask).Name, task => {
				task.SetupForStart(true, "Decompose");
			});
		}
		
		private void OnPlayerInfoUICloseButtonClick()
		{
			Debug.Log("MainSceneUITask::OnPlayerInfoUICloseButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("CancelButton");

			OnUserGuideEnd();

			_playerInfoUICtrl.ClearContext();
			
			SceneManager.instance.RemoveFromStack(_playerInfoUILayer);
		}
		
		private void OnReNameClose()
		{
			Debug.Log("MainSceneUITask::OnReNameClose");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CancelButton");

			OnUserGuideEnd();

			SceneManager.instance.RemoveFromStack(_renameUILayer);
		}
		
		
		private void OnRenameUIConfirmButtonClick(string newName)
		{
			Debug.Log("MainSceneUITask::OnRenameUIConfirmButtonClick");

			if (_blockUIInput)
			{
				return;
			}
			
			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			int playerNameChangeId = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.NameChangeItemId).Value;
			uint itemCount = GameClient.instance.playerContext.GetItemCountById(playerNameChangeId);

			//用户没有输入数据，不做处理
			if (string.IsNullOrEmpty(newName))
				return;

			if(itemCount <= 0 && _reNameTaskUICtrl.GetMode() != "UserGuide")
			{
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NeedReNameItem", "NeedReNameItem").Value);
				return;
			}

			if(!LogicDataHelper.ConfigDataLoader.NameCharacterValidCheck(newName))
			{
				TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("IllegalName", "IllegalName").Value);
				return;
			}

			_blockUIInput = true;

			var playerNameChangeReq = new PlayerNameChangeReqNetTask(newName, _reNameTaskUICtrl.GetMode() != "UserGuide");
			playerNameChangeReq.onStop += (task) => { 
				_blockUIInput = false;
				PlayerNameChangeReqNetTask playerNameChangeTask = task as PlayerNameChangeReqNetTask;
				if (playerNameChangeTask.isSuccess)
				{
					if (_reNameTaskUICtrl.GetMode() != "UserGuide")
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ReNameSucceed", "ReNameSucceed").Value);
					}
					SceneManager.instance.RemoveFromStack(_renameUILayer);

					if (_reNameTaskUICtrl.GetMode() == "UserGuide")
					{
						SceneManager.instance.RemoveFromStack(_playerInfoUILayer);
						OnUserGuideChangeNameEnd();
						_reNameTaskUICtrl.EventOnRandomReNameButtonClick -= OnRandomReNameButtonClick;
					}
						
					_reNameTaskUICtrl.EventOnCloseButtonClick -= OnReNameClose;
					_reNameTaskUICtrl.EventOnConfirmButtonClick -= OnRenameUIConfirmButtonClick;

					GameClient.instance.playerContext.SetBjName(playerNameChangeTask.NewName);
					_mainSceneUICtrl.SetBJName(playerNameChangeTask.NewName);
					UpdatePlayerInfoUIDynamicDataToView();
				}
				else
				{
					if (playerNameChangeTask.isRelogin)
					{
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
					}
					else
					{
						switch (playerNameChangeTask.result)
						{
						case -1:
							// 昵称不合法
							TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("IllegalName", "IllegalName").Value);
							break;
						case -2:
							// 昵称重复
							TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Repetitive", "Repetitive").Value);
							break;
						case -3:
							// 没有改名卡
							TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NeedReNameItem", "NeedReNameItem").Value);
							break;
						case -4:
							//昵称太长
							TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TooLong", "TooLong").Value);
							break;
						default:
							TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
							break;
						}
					}
				}
			};
			playerNameChangeReq.Start();
		}

        void OnUserGuideChangeNameEnd()
        {
            Debug.Log("MainSceneUITask::OnUserGuideChangeNameEnd");
            if (_blockUIInput || state != TaskState.Running)
                return;

            var userGuideReq = new UserGuideReqNetTask((int)UserGuideReqNetTask.Step.ChangeName);
            userGuideReq.onStop += (task) => {
                var returnTask = task as UserGuideReqNetTask;
                if (returnTask.isSuccess)
                {
                    #if UNITY_IOS || UNITY_ANDROID
                    DataEyeManger.instance.OnEvent("UserGuide", "CreatePlayerName");
                    #endif

                    var storyBoardtask = UITaskManager.Instance.StartUITask<StoryBoardTask>(typeof(StoryBoardTask).Name, (StoryBoardTask newTask) => {
                        newTask.SetupForStart(_storyBoardIdAfterCreateName);
                    });

                    storyBoardtask.OnStoryEndEvent += () => {
                        UserGuideUITask.TriggerUserGuide(UserGuideUITask.CreateTriggerCondByChangeNameFinished());
                        ConfUserGuideData ugcData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(MainSceneUITask).Name));
                        if (ugcData != null && ugcData.IsActivateByUILoading)
                        {
                            UserGuideUITask.LaunchUserGuide(ugcData, null, () => {
                                _blockUIInput = true;
                            }, () => {
                                _blockUIInput = false;
                            });
                            eventOnUserGuideEnd += () => {
                                UITaskManager.Instance.PauseUITask("UserGuideUITask");
                            };
                        }
                        _blockUIInput = false;
                    };
                }
                else
                {
                    if (returnTask.isRelogin)
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
                    else
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
                }
            };
            userGuideReq.Start();

        }
		
		private void OnRandomReNameButtonClick()
		{
			Debug.Log("MainSceneUITask::OnRandomReNameButtonClick");

			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}

			string newName = string.Empty;

			newName = LogicDataHelper.ConfigDataLoader.GetRandomName();
			
			_reNameTaskUICtrl.SetRandomName(newName);
		}
		
		
		private void OnGalleryButtonClick()
		{
			Debug.Log("MainSceneUITask::OnGalleryButtonClick");
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			_blockUIInput = true;
			var galleryReq = new GalleryInfoReqNetTask();
			galleryReq.onStop += (task) => { 
				_blockUIInput = false;
				GalleryInfoReqNetTask returnTask = task as GalleryInfoReqNetTask;
				if (returnTask.isSuccess)
				{
					Pause();
					UITaskManager.Instance.StartUITask<BookUITask>(typeof(BookUITask).Name, (BookUITask bookUITask) => {
						var task2 = bookUITask as BookUITask;
						task2.SetupForStartForOldUIState(returnTask.Msg.Cards, returnTask.Msg.Kongfu, returnTask.Msg.Equips);
					});
				}
				else
				{
					if (returnTask.isRelogin)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
					else
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
				}
			};
			galleryReq.Start();
		}


		private void OnPrivilegeButtonClick()
		{
			Debug.Log("MainSceneUITask::OnPrivilegeButtonClick");
			
			if (_blockUIInput)
			{
				return;
			}
			
			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();

			Pause();

			UITaskManager.Instance.StartUITask<RechargeUITask>(typeof(RechargeUITask).Name, (RechargeUITask task) => {
				var startTask = task as RechargeUITask;
				startTask.SetupForStart("VIPPrivilege");
			});
		}
		// 防沉迷
		public void OnAntiAddictionButtonClick()
		{
			SDKManager.instance.AntiAddictionQuery();
		}

		public void OnRealNameRegisterButtonClick()
		{
			SDKManager.instance.RealNameRegister();
		}

		private void OnKongfuButtonClick()
		{
			Debug.Log("MainSceneUITask::OnKongfuButtonClick");
			if (_blockUIInput)
			{
				return;
			}
			
			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			Pause();
			UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name, task => {
				var startTask = task as KongfuListUITask;
				startTask.SetupForStart("KongfuList");
			});
		}

		private void OnFirstRechargeButtonClick()
		{
			Debug.Log("MainSceneUITask::OnFirstRechargeButtonClick");
			if (_blockUIInput)
			{
				return;
			}
			
			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			Pause();
			UITaskManager.Instance.StartUITask<GameActivityUITask>(typeof(GameActivityUITask).Name,gameActivity => {
				var startTask = gameActivity as GameActivityUITask;
				startTask.SetupForStartByCustomTabType(GameActivityUIController.ActivityTabType.FirstRecharge);
			});
		}

		private void OnMailButtonClick()
		{
			Debug.Log("MainSceneUITask::OnMailButtonClick");
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();

			_blockUIInput = true;
			var getMailListReq = new MailBriefInfoListReqNetTask();
			getMailListReq.onStop += (task) => { 
				_blockUIInput = false;
				var briefInfoListReq = task as MailBriefInfoListReqNetTask;
				if (briefInfoListReq.isSuccess)
				{
					UITaskManager.Instance.StartUITask<MailListUITask>(typeof(MailListUITask).Name);
				}
				else
				{
					if (briefInfoListReq.isRelogin)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
					else
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
				}
			};
			getMailListReq.Start();
		}

		private void OnMallButtonClick()
		{
			Debug.Log("MainSceneUITask::OnMallButtonClick");
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			var playerCtx = GameClient.instance.playerContext;
			var musFunLevelQuire = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.MallItem);
			if (playerCtx.bjLevel < musFunLevelQuire.NeedLevel)
			{
				TipsBoxTask.Show(musFunLevelQuire.LowerLevelInfo);
				return; 
			}

			if (playerCtx.MallInfo == null)
			{
				_blockUIInput = true;
				var reqMallInfoTask = new MallInfoReqNetTask();
				reqMallInfoTask.onStop += (taskInfoGetted) => {
					_blockUIInput = false;
					MallInfoReqNetTask infoGetted = taskInfoGetted as MallInfoReqNetTask;
					if (infoGetted.isSuccess)
					{
						Pause();
						UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name, uiTask => {
							var task =  uiTask as MallUITask;
							task.SetupForStart("GambleCharacter");
						});
					}
					else
					{
						if (infoGetted.isRelogin)
							TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
						else
							TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
					}
				};
				reqMallInfoTask.Start();
			}
			else
			{
				Pause();
				UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name, uiTask => {
					var task =  uiTask as MallUITask;
					task.SetupForStart("GambleCharacter");
				});
			}
		}
		
		private void OnPackageButtonClick()
		{
			Debug.Log("MainSceneUITask::OnPackageButtonClick");
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");
			
			OnUserGuideEnd();
			
			Pause();
			UITaskManager.Instance.StartUITask<ItemListUITask>(typeof(ItemListUITask).Name, task => {
				var startTask = task as ItemListUITask;
				startTask.SetupForStart(true);
			});
		}

		private void OnPVEExButtonClick()
		{
			Debug.Log("MainSceneUITask::OnPVEExButtonClick");
			if (_blockUIInput)
			{
				return;
			}
			
			if (state != TaskState.Running)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("FunctionButton");

			OnUserGuideEnd();

			var juxianzhuangFunLevelQuire = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.GameEvent);
			
			if (GameClient.instance.playerContext.bjLevel < juxianzhuangFunLevelQuire.NeedLevel)
			{
				TipsBoxTask.Show(juxianzhuangFunLevelQuire.LowerLevelInfo);
				return; 
			}
			
			_blockUIInput = true;
			var activieReq = new JuxianzhuangActiveInfoReqNetTask();
			activieReq.onStop += (taskInfoGetted) => {
				var infoGetted = taskInfoGetted as JuxianzhuangActiveInfoReqNetTask;
				_blockUIInput = false;
				if (infoGetted.isSuccess)
				{
					Pause();
					UITaskManager.Instance.StartUITask<PVEEventUITask>(typeof(PVEEventUITask).Name, startTask => {
						var task = startTask as PVEEventUITask;
						task.SetupForStart(infoGetted.Msg);
					});
				}
				else
				{
					if (infoGetted.isRelogin)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
					else
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
				}
			};
			activieReq.Start();
		}

		private void OnPVPButtonClick()
		{
			Debug.Log("MainSceneUITask::OnPVPButtonClick");
			
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}

			PMCommonUtility.PlaySoundWithID("FunctionButton");

			OnUserGuideEnd();

			EnterArenaUI();
		}

		private void EnterArenaUI()
		{
			Debug.Log("MainSceneUITask::EnterArenaUI");
			
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}

			var arenaFunLevelQuire = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.Arena);
			
			if (GameClient.instance.playerContext.bjLevel < arenaFunLevelQuire.NeedLevel)
			{
				TipsBoxTask.Show(arenaFunLevelQuire.LowerLevelInfo);
				return;
			}
			
			_blockUIInput = true;
			var getArenaInfoReq = new PVPArenaInfoReqNetTask();
			getArenaInfoReq.onStop += (task) => {
				_blockUIInput = false;
				var returnTask = task as PVPArenaInfoReqNetTask;
				if (returnTask.isSuccess)
				{
					Pause();
					UITaskManager.Instance.StartUITask<PvpArenaUITask>(typeof(PvpArenaUITask).Name, uiTask => {
						var task2 = uiTask as PvpArenaUITask;
						task2.SetupForStart(returnTask.Msg); 
					});
				}
				else
				{
					if (returnTask.isRelogin)
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
					else
						TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
				}
			};
			getArenaInfoReq.Start();
		}	

		private void OnSettingsButtonClick()
		{
			Debug.Log("MainSceneUITask::OnSetupButtonClick");
			
			if (_blockUIInput)
			{
				return;
			}

			if (state != TaskState.Running)
			{
				return;
			}
			
			PMCommonUtility.PlaySoundWithID("CommonButton");

			OnUserGuideEnd();

			Pause();
			UITaskManager.Instance.StartUITask<SettingsUITask>(typeof(SettingsUITask).Name);
		}
		
		// 引导结束后调用eventOnUserGuideEnd委托
        protected void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }
            ConfUserGuideData ugcData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(MainSceneUITask).Name));
            if (ugcData != null && ugcData.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(ugcData, null, () => {
                    _blockUIInput = true;
                }, () => {
                    _blockUIInput = false;
                });
                eventOnUserGuideEnd += () => {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }
	}
}
