/*
 * Keeps the client's player session. It receives network and login callbacks through
 * IClientEventHandler, moves a PlayerContextStateMachine to match each one, and then raises a C#
 * event so the presentation layer can react. Alongside those events it holds the shared caches of
 * player data: cards, equipment, kongfu, items, shops, mall, mail, daily tasks and timed
 * activities. Other parts of this partial class fill these caches, and UI code reads them directly
 * through public fields. The constructor only records the client version and creates the state
 * machine. Field initializers read gacha configuration from GameClient.instance, so that singleton
 * and its config loader must be ready before a PlayerContext is built.
 */
#define RELEASE
using UnityEngine;
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LibClient;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.BattleSimulater;

namespace Quaterex.ProjectM.Core
{
	public partial class PlayerContext : IClientEventHandler
	{
		public List<int> TimeRewardIndexList = new List<int>();

		/// <summary>
		/// Network client behind this context. OnDisconnected calls Close on it, so it must be
		/// assigned before any disconnect callback can arrive.
		/// </summary>
		protected IClient _serverConnection;
		/// <summary>
		/// Written only in OnLoginByAuthTokenAck, and only when the result is RetCode.OK. A failed
		/// auth-token login leaves any token stored earlier in place. OnLoginBySessionTokenAck
		/// never changes it, so a failed relogin keeps the old token as well.
		/// </summary>
		protected string _sessionToken;
		/// <summary>
		/// Tracks the connection and login phase. OnConnected, OnDisconnected and both login acks
		/// call SetStateCheck before raising their events, so subscribers run after the state has
		/// moved. OnError changes the state only for CONNECT_FAIL.
		/// </summary>
		PlayerContextStateMachine _fsm;

		List<string> titleAdvertiseStringList = new List<string>();
		List<string> titleGameEventStringList = new List<string>();

		public List<ProSignInInfo> SigInInfoList = new List<ProSignInInfo>();

		public MallItemType MallItemTypeTemp = MallItemType.ITEM;

		#region 事件的定义
		/// <summary>
		/// Notifications for the presentation layer. The handlers in this file test each event for
		/// null before raising it, so an event with no subscriber is skipped rather than throwing.
		/// </summary>
		public event System.Action EventOnConnected;
		public event System.Action EventOnConnectFail;
		public event System.Action EventOnDisconnected;
		public event System.Action EventOnSendDataFail;
		public event System.Action EventOnRecvDataFail;
		public event System.Action EventOnPlayerInfoUpdate;
		public event System.Action EventOnServerDataInconsistentNtf;
		/// <summary>
		/// Receives the raw server result code rather than a bool. A listener should compare it
		/// with (int)RetCode.OK, the same test the handler uses to pick the success or failure
		/// state.
		/// </summary>
		public event System.Action<int> EventOnLoginByAuthTokenAck;
		public event System.Action<int> EventOnLoginBySessionTokenAck;
		public event System.Action<PlayerInfoAck> EventOnOnPlayerInfoAck;
		public event System.Action EventOnCardsListAck;
		public event System.Action EventOnCardBattleTeamInfoAck;
		public event System.Action EventOnPlayerInitEndNtf;
		public event System.Action<bool> EventOnConfigDataMD5Ntf;
		public event System.Action<CardSellAck> EventOnCardSellAck;
		public event System.Action<CardSetLockAck> EventOnCardSetLockAck;
		public event System.Action EventOnCardFragmentCombineAck;
		public event System.Action<StrengthEnergySupplementAck> EventOnStrengthEnergySupplementAck;
		public event System.Action<CardEnhanceAck> EventOnCardEnhanceAck;
		public event System.Action<CardEvolutionAck> EventOnCardEvolutionAck;
		public event System.Action<CardSacrificeAck> EventOnCardDecomposeAck;
		public event System.Action<CardRebornAck> EventOnCardRebornAck;
		public event System.Action<CardOverFlyAck> EventOnCardOverFlyAck;
		public event System.Action<int> EventOnBattleTeamChangeCardAck;
		public event System.Action<int> EventOnBattleTeamChangeFormationAck;
		public event System.Action<EquipSellAck> EventOnEquipSellAck;
		public event System.Action<EquipSetAck> EventOnEquipSetAck;
		public event System.Action<EquipUnSetAck> EventOnEquipUnSetAck;
		public event System.Action EventOnEquipRemoveNtf;
		public event System.Action EventOnEquipGetNtf;
		public event System.Action<EquipFragmentCombineAck> EventOnEquipFragmentCombineAck;
		public event System.Action<EquipDecomposeAck> EventOnEquipDecomposeAck;
		public event System.Action<AutoEquipAck> EventOnAutoEquipAck;
		public event System.Action<EquipEnhanceAck, int, int, int> EventOnEquipEnhanceAck;
		public event System.Action<EquipReformAck> EventOnEquipReformAck;
		public event System.Action<EquipReformSaveResultAck> EventOnEquipReformSaveResultAck;
		public event System.Action<KongfuSetAck> EventOnKongfuSetAck;
		public event System.Action<KongfuUnSetAck> EventOnKongfuUnSetAck;
		public event System.Action EventOnKongfuRemoveNtf;
		public event System.Action EventOnKongfuGetNtf;
		public event System.Action<KongfuFragmentCombineAck> EventOnKongfuFragmentCombineAck;
		public event System.Action<KongfuEnhanceAck> EventOnKongfuEnhanceAck;
		public event System.Action<KongfuReformAck> EventOnKongfuReformAck;
		public event System.Action<KongfuFragmentListAck> EventOnKongfuFragmentListAck;
		public event System.Action<KongfuDecomposeAck> EventOnKongfuDecomposeAck;
		public event System.Action EventOnKongfuFragmentUpdateNtf;
		public event System.Action<ItemUseAck> EventOnItemUseAck;
		public event System.Action<GalleryInfoAck> EventOnGalleryInfoAck;
		public event System.Action<ShopListAck> EventOnShopListAck;
		public event System.Action<ShopExchangeAck> EventOnShopExchangeAck;
		public event System.Action<MallInfo> EventOnMallInfoAck;
		public event System.Action<MallGachaReturnInfo> EventOnMallGachaReturnInfo;
		public event System.Action<MallRechargeAck> EventOnMallRechargeAck;
		public event System.Action<MallItemListAck> EventOnMallItemListAck;
		public event System.Action<MallItemPurchaseAck> EventOnMallItemBuyAck;
		public event System.Action<MallRechargeOrderSerialAck> EventOnMallRechargeOrderSerialAck;
		public event System.Action<PVECommonFightResultVerifyAck> EventOnPVECommonFightResultVerifyAck;
		public event System.Action<PVPFightResultNtf> EventOnPVPFightResultNtf;
		public event System.Action<PVPRecordReplayAck> EventOnPVPRecordReplayAck;
		public event System.Action<PVPRecordListAck> EventOnPVPRecordListAck;
		public event System.Action<PVEActiveFightResultVerifyAck> EventOnPVEActiveFightResultVerifyAck;
		public event System.Action<InstanceChestRewardAck> EventOnInstanceChestRewardAck;
		public event System.Action<KongfuRobAvoidingFightAck> EventOnKongfuRobAvoidingFightAck;
		public event System.Action<KongfuRobWinningStreakBonusAck> EventOnKongfuRobWinningStreakBonusAck;
		public event System.Action<KongfuRobPlayerListAck> EventOnKongfuRobPlayerListAck;
		public event System.Action<KognfuRobPVPFightAck> EventOnKongfuRobPVPFightAck;
		public event System.Action<InstanceChallengeRefreshAck> EventOnInstanceChallengeRefreshAck;
		public event System.Action<InstanceSeepAck> EventOnInstanceSweepAck;
		public event System.Action<JuxianzhuangFightResultVerifyAck> EventOnJuxianzhuangFightResultVerifyAck;
		public event System.Action<JuxianzhuangChallengeNumRefreshAck> EventOnJuxianzhuangChallengeNumRefreshAck;
		public event System.Action<JuxianzhuangSweepAck> EventOnJuxianzhuangSweepAck;
		public event System.Action<ArenaInfoAck> EventOnArenaInfoAck;
		public event System.Action<ArenaPVPFightAck> EventOnArenaPVPFightAck;
		public event System.Action<ArenaChallengeNumRefreshAck> EventOnArenaChallengeNumRefreshAck;
		public event System.Action<ArenaTopRankAck> EventOnArenaTopRankAck;
		public event System.Action<JuxianzhuangActiveInfoAck> EventOnJuXianZhuangActiveInfoAck;
		public event System.Action<ActiveInstanceInfoAck> EventOnActiveInstanceInfoAck;
		public event System.Action<int> EventOnTimeRewardNumberNtf;
		public event System.Action<TimeRewardAck> EventOnTimeRewardAck;
		public event System.Action<PlayerSignInfoAck> EventOnSignInInfoAck;
		public event System.Action<PlayerSignInRewardAck> EventOnPlayerSignInRewardAck;
		public event System.Action EventOnDailyTaskInfoAck;
		public event System.Action<DailyTaskSingleRewardAck> EventOnDailyTaskSingleRewardAck;
		public event System.Action<DailyTaskBonusBoxAck> EventOnDailyTaskBonusBoxAck;
		public event System.Action EventOnMailBriefInfoAck;
		public event System.Action<MailDetailInfoAck> EventOnMailDetailInfoAck;
		public event System.Action<MailAttachmentAck> EventOnMailAttachmentAck;
		public event System.Action EventOnNewMailReceiveNtf;
		public event System.Action EventOnMailStateUpdate;
		public event System.Action<MesshallInfoAck> EventOnMesshallInfoAck;
		public event System.Action<MesshallMealAck> EventOnMesshallMealAck;
		public event System.Action<TimeLimitedGachaInfoAck> EventOnTimeLimitedGachaInfoAck;
		public event System.Action<TimeLimitedGachaAck> EventOnTimeLimitedGachaAck;
		public event System.Action<TimeLimitedScoreRewardAck> EventOnTimeLimitedScoreRewardAck;
		public event System.Action<MonthVIPInfoAck> EventOnMonthVIPInfoAck;
		public event System.Action<MonthVIPBounusAck> EventOnMonthVIPBonusAck;
		public event System.Action<PlayerLevelProfitInfoAck> EventOnPlayerLevelProfitInfoAck;
		public event System.Action<PlayerLevelProfitGetAck> EventOnPlayerLevelProfitGetAck;
		public event System.Action<TreasureHuntBriefInfoAck> EventOnTreasureHuntBriefInfoAck;
		public event System.Action<TreasureHuntDetailInfoAck> EventOnTreasureHuntDetailInfoAck;
		public event System.Action<TreasureHuntStepMoveAck> EventOnTreasureHuntStepMoveAck;
		public event System.Action<TreasureHuntItemListAck> EventOnTreasureHuntItemListAck;
		public event System.Action<RechargeActiveInfoAck> EventOnRechargeActiveInfoAck;
		public event System.Action<RechargeActiveGiftBoxOpenAck> EventOnRechargeActiveGiftBoxOpenAck;
		public event System.Action<PlayerNameChangeAck> EventOnPlayerNameChangeAck;
		public event System.Action<UserGuideAck> EventOnUserGuideAck;
		public event System.Action<CouponExchangeAck> EventOnCouponExchangeAck;
		#endregion

		/// <summary>
		/// Field initializers run before this body, including the three gacha configuration lookups
		/// and the creation of every initialized collection. The connection and session token are
		/// not set here.
		/// </summary>
		public PlayerContext(string clientVersion)
		{
			this.ClientVersion = clientVersion;
			this._fsm = new PlayerContextStateMachine();
		}

		#region 连接和登录相关本地处理函数
		/// <summary>
		/// Sets CONNECTED and then raises EventOnConnected. The start and end logs bracket the
		/// subscriber calls, so a subscriber that throws or blocks shows up as a start log with no
		/// matching end log.
		/// </summary>
		void IClientEventHandler.OnConnected()
		{
			UnityEngine.Debug.Log("PlayerContext OnConnected");
			_fsm.SetStateCheck(PlayerContextState.CONNECTED);
			//先给表现层上报回调
			if (EventOnConnected != null)
			{
				EventOnConnected();
			}
			UnityEngine.Debug.Log("PlayerContext OnConnected end");
		}

		/// <summary>
		/// Sets DISCONNECTED, closes the connection, and only then raises EventOnDisconnected.
		/// Because of this order, a subscriber that starts a new connection attempt does so after
		/// Close has already run on the old one.
		/// </summary>
		void IClientEventHandler.OnDisconnected()
		{
			UnityEngine.Debug.Log("PlayerContext OnDisconnected");
			_fsm.SetStateCheck(PlayerContextState.DISCONNECTED);
			//connect失败的时候底层会回调OnDisconnect，实际应该走EventOnConnectFail流程，因此暂时这样做
			_serverConnection.Close();
			//先给表现层上报回调
			if (EventOnDisconnected != null)
			{
				EventOnDisconnected();
			}
		}

		/// <summary>
		/// Casts each NetWorkErrorCode case to int to match the integer it receives. Codes with no
		/// case reach default and are only logged. Send and receive failures raise their events but
		/// leave the state machine where it was, so only a connect failure is treated as a change
		/// of connection state here.
		/// </summary>
		void IClientEventHandler.OnError(int err)
		{
			UnityEngine.Debug.Log(string.Format("PlayerContext OnError {0}", err));
			switch (err)
			{
				case (int)NetWorkErrorCode.CONNECT_FAIL:
					{
						//防止多个_connState同时执行链接失败流程
						_fsm.SetStateCheck(PlayerContextState.DISCONNECTED);
						if (EventOnConnectFail != null)
						{
							EventOnConnectFail();
						}
						break;
					}

				case (int)NetWorkErrorCode.SEND_DATA_FAIL:
					{
						if (EventOnSendDataFail != null)
						{
							EventOnSendDataFail();
						}
						break;
					}
				case (int)NetWorkErrorCode.RECV_DATA_FAIL:
					{
						if (EventOnRecvDataFail != null)
						{
							EventOnRecvDataFail();
						}
						break;
					}
				default:
					break;
			}
		}

		/// <summary>
		/// The needRedirect flag is not read here. The result alone selects between
		/// LOGIN_BY_AUTHTOKEN_FAIL and LOGIN_BY_AUTHTOKEN_OK. Any value other than RetCode.OK
		/// counts as failure, and listeners receive the same result for either outcome.
		/// </summary>
		void IClientEventHandler.OnLoginByAuthTokenAck(int result, bool needRedirect, string sessionToken)
		{
			UnityEngine.Debug.Log(string.Format("PlayerContext OnLoginByAuthTokenAck result={0}", result));
			if (result != (int)RetCode.OK)
			{
				_fsm.SetStateCheck(PlayerContextState.LOGIN_BY_AUTHTOKEN_FAIL);
			}
			else
			{
				//登录成功时保存该sessionToken，在连接断开的时候会用
				_fsm.SetStateCheck(PlayerContextState.LOGIN_BY_AUTHTOKEN_OK);
				this._sessionToken = sessionToken;
			}

			//先给表现层上报回调
			if (EventOnLoginByAuthTokenAck != null)
			{
				EventOnLoginByAuthTokenAck(result);
			}
		}

		/// <summary>
		/// Same pattern as the auth-token ack, using RELOGIN_OK and RELOGIN_FAIL. RetCode.OK
		/// selects the first state and any other code the second. The result is forwarded unchanged
		/// to EventOnLoginBySessionTokenAck after the state has been set.
		/// </summary>
		void IClientEventHandler.OnLoginBySessionTokenAck(int result)
		{
			UnityEngine.Debug.Log(string.Format("PlayerContext OnLoginBySessionTokenAck result={0}", result));
			if (result != (int)RetCode.OK)
			{
				_fsm.SetStateCheck(PlayerContextState.RELOGIN_FAIL);
			}
			else
			{
				_fsm.SetStateCheck(PlayerContextState.RELOGIN_OK);
			}

			//先给表现层上报回调
			if (EventOnLoginBySessionTokenAck != null)
			{
				EventOnLoginBySessionTokenAck(result);
			}
		}
		#endregion

		#region 玩家状态和信息更新相关(时间更新 + 数值变化更新 + 卡牌信息更新 + 背包信息更新)

		long _serverGameStartTime;
		DateTime _clientGameStartDateTime;
		//记录当前时间，保证短时间不重复刷新(后端离线累积资源代码)
		DateTime lastTimeInfoUpdateTime = DateTime.MinValue;

		/// <summary>
		/// No initializer, so this list is null until an announcement response assigns it. Check
		/// for null before reading it.
		/// </summary>
		public List<LoginAnnouncementAck.ProLoginAnnouncementInfo> proLoginAnnouncementInfo;
		public bool canShowAnnouncement = true;

		//体力能量恢复
		public bool strengthNotification = true;
		public bool energyNotification = true;
		public bool getStrengthNotification = true;

		#region DigitalCurrency

		Dictionary<int, int> currencyDict = new Dictionary<int, int>();

		#endregion

		#region CardOperation
		/// <summary>
		/// Each of these three fields is looked up once per instance, for the PVE_COIN_NORMAL,
		/// DIAMOND_NORMAL and DIAMOND_ADVANCED gacha types. Nothing in this file reassigns them, so
		/// they keep whatever the loader returned when the object was created.
		/// </summary>
		ConfGachaInfo freeGachaInfo = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.PVE_COIN_NORMAL);
		ConfGachaInfo rareGachaInfo = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.DIAMOND_NORMAL);
		ConfGachaInfo superRareGachaInfo = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.DIAMOND_ADVANCED);

		public List<ClientCardInfo> battleTeamCardList = new List<ClientCardInfo>();
		public List<Vector2D> battleTeamGridList = new List<Vector2D>();

		ulong leaveCardInstanceId;
		ulong enterCardInstanceId;
		uint teamLeaveSlotIndex;
		#region 游戏中卡牌信息

		public List<ClientCardInfo> clientCardInfoList = new List<ClientCardInfo>();

		//仅用于部分ClientCardInfoItem的Init
		public System.DateTime LastCardPackageUpdateTime = System.DateTime.MaxValue;
		public System.DateTime LastBattleTeamInfoUpdateTime = System.DateTime.MaxValue;

		protected Dictionary<ulong, ClientCardInfo> clientCardInfoDict = new Dictionary<ulong, ClientCardInfo>();
		/// <summary>
		/// These maps and the three lists below have no initializer, so they are null until
		/// assigned. Unlike the other collections on this class, they cannot be iterated safely
		/// before they are filled.
		/// </summary>
		public Dictionary<int, ConfCardInfo> AllCardInfoMap;
		public Dictionary<int, ConfKongfu> AllKongfuInfoMap;
		public Dictionary<int, ConfEquip> AllEquipInfoMap;
		public List<ConfCardInfo> AllCardInfoList;
		public List<ConfKongfu> AllKongfuInfoList;
		public List<ConfEquip> AllEquipInfoList;

		#endregion

		#region 客户端本地卡牌碎片信息

		public List<ClientCardFragmentInfo> clientCardFragmentList = new List<ClientCardFragmentInfo>();//初始化或者合成之后执行刷新
		public System.DateTime LastCardFragmentListUpdateTime;

		#endregion

		private int firstInstanceConfigId;

		#region instance challenge info
		public Dictionary<int, ClientPveInstanceInfo> clientInstanceDict = new Dictionary<int, ClientPveInstanceInfo>();
		#endregion

		#endregion

		#region 竞技场信息
		public List<ConfArenaReward> ArenaRewardData = new List<ConfArenaReward>();
		#endregion
		#region EquipOperation
		EquipUnSetReq equipUnSet;
		ClientEquipInfo currentEquipReformResult;
		public Dictionary<ulong, ClientEquipInfo> clientEquipDict = new Dictionary<ulong, ClientEquipInfo>();
		public List<ClientEquipFragmentInfo> clientEquipFragmentList = new List<ClientEquipFragmentInfo>();

		public System.DateTime LastEquipFragmentListUpdateTime = System.DateTime.MaxValue;
		#endregion
		#region ItemOperation
		public Dictionary<int, ClientItemInfo> clientItemDict = new Dictionary<int, ClientItemInfo>();
		public System.DateTime lastItemListUpdateTime = System.DateTime.MaxValue;
		#endregion
		#region KongfuOperation
		public Dictionary<ulong, ClientKongfuInfo> clientKongfuDict = new Dictionary<ulong, ClientKongfuInfo>();
		public List<ClientKongfuFragmentInfo> clientKongfuFragmentList = new List<ClientKongfuFragmentInfo>();
		KongfuUnSetReq kongfuUnSet;
		public long avoidBattleEndTime;
		public System.DateTime LastKongfuFragmentListUpdateTime = System.DateTime.MaxValue;
		#endregion

		#region PvpCreditShop
		public System.DateTime LastPvpCreditShopListUpdateTime = System.DateTime.MinValue;
		public List<ClientShopItemInfo> PvpCreditShopItemList = new List<ClientShopItemInfo>();
		#endregion
		#region CardSoulShop
		public System.DateTime LastCardSoulShopListUpdateTime = System.DateTime.MinValue;
		public List<ClientShopItemInfo> CardSoulShopItemList = new List<ClientShopItemInfo>();
		public int CardSoulShopFreeRefreshCount;
		public int CardSoulShopGoldRefreshCount;
		public System.DateTime CardSoulShopNextFreeRefreshTime;

		#endregion
		#region MallInfo
		#region MallInfoTitle
		public int MallRechargeNumTotal;

		//mall和充值
		public bool IsNextRechargeFirstRecharge = false;

		public Dictionary<GachaType, string> MallInfoGachaDate = new Dictionary<GachaType, string>();
		#endregion

		string _mallRechargeOrderIdStr;//充值订单号

		/// <summary>
		/// Together with _firstRechargeGiftBoxList and _vipPrivilageList, this starts as null
		/// because it has no initializer. It has to be populated before any code iterates it.
		/// </summary>
		List<ConfMallRecharge> _mallRechargeInfoList;
		List<ConfFirstRechargeGiftBox> _firstRechargeGiftBoxList;
		List<ConfVIPPrivilege> _vipPrivilageList;

		public List<ProRechargeInfo> FirstRechargeInfoList = new List<ProRechargeInfo>();
		#region MallInfoBody
		public List<ClientMallItemInfo> MallItemList = new List<ClientMallItemInfo>();
		public List<ClientMallItemInfo> MallGiftList = new List<ClientMallItemInfo>();
		#endregion
		#endregion

		#region EmailInfo
		protected bool NewMailFlag;

		#endregion

		#region DropInfo
		public Dictionary<int, List<FragmentDropInfo>> EquipFragmentDropDict = new Dictionary<int, List<FragmentDropInfo>>();
		public Dictionary<int, List<FragmentDropInfo>> CardFragmentDropDict = new Dictionary<int, List<FragmentDropInfo>>();
		#endregion

		#region Messhall Info
		public int LastTreasureStep;

		#endregion

		#region DailyTask & Achievement

		public List<ProDailyTaskInfo> DailyTaskInfoList = new List<ProDailyTaskInfo>();
		#endregion

		#region 刷新与扫荡信息
		/// <summary>
		/// Refresh and sweep each keep their own instance id, difficulty and level. A pending
		/// refresh and a pending sweep therefore never overwrite each other's target, even when
		/// both are in flight at once.
		/// </summary>
		int _currRefreshInstanceId;
		string _currRefreshDifficulty;
		int _currRefreshLevelId;

		int _currSweepInstanceId;
		string _currSweepDifficulty;
		int _currSweepLevelId;
		#endregion

		PlayerContext.TreasureHuntContext _treasureHuntCtx = new PlayerContext.TreasureHuntContext();

		public int CurrentSelectCardIndex;

		public Dictionary<ulong, ProMailBriefInfo> MailBriefInfoDic = new Dictionary<ulong, ProMailBriefInfo>();
		public bool HasSignInToday = false;

		public List<RechargeActiveInfoAck.GiftBoxInfo> ActiveGiftBoxInfoList = new List<RechargeActiveInfoAck.GiftBoxInfo>();

		public List<int> TimeLimitedGachaCardList = new List<int>();
		public List<ProScoreRank> TimeLimitedGachaRankList = new List<ProScoreRank>();
		public List<TimeLimitedGachaInfoAck.ScoreReward> TimeLimitedGachaScoreRewardList = new List<TimeLimitedGachaInfoAck.ScoreReward>();

		//月卡信息
		public List<ProDropItemInfo> MonthVIPDailyBonus = new List<ProDropItemInfo>();

		#region 表彰

		public List<PlayerLevelProfitInfo> BiaoJuProfitInfoList = new List<PlayerLevelProfitInfo>();

		#endregion 表彰

		#region 藏宝图消息更新

		public System.DateTime LastTreasureHuntStepCtxUpdateTime = System.DateTime.MinValue;

		#endregion

		#endregion
	}
}
