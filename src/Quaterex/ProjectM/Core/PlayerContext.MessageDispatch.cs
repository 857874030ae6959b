/*
 * Routes each incoming server message, by its id, to a handler that updates this player's cached
 * state (profile, currencies, cards, instance progress, login flow) and then raises the matching
 * event for listeners. It also holds the login entry points: auth-token login, a fake-client
 * variant, and session-token login. Those entry points and Disconnect share _serverConnection,
 * which StartGameAuthLogin assigns only when it is still null. They also share the _fsm state
 * machine, which the login calls and OnPlayerInitEndNtf advance. InitlizeForGameStart fills card,
 * equipment and kongfu data for the start of a game.
 */
namespace Quaterex.ProjectM.Core
{
    using System;
    using System.Collections.Generic;
    using Quaterex.ProjectM.Protocol;
    using Quaterex.ProjectM.LibClient;
    using Quaterex.ProjectM.SDK;
    using Quaterex.ProjectM.ClientLogicData;
    using Quaterex.ProjectM.LogicData;
    using Quaterex.ProjectM.Config;
    using Quaterex.ProjectM.Tasks;

	
    public partial class PlayerContext: IClientEventHandler
    {
        /// <summary>
        /// Each case casts msg with `as`, so a message whose runtime type does not match its id
        /// reaches the handler as null. The handlers below read fields without null checks, so each
        /// id must arrive with its matching type. Ids with no case fall through to the default
        /// error log.
        /// </summary>
        void IClientEventHandler.OnMessage(object msg, int msgId) {
			if (msg != null) {
				Debug.Log("OnMessage " + msg.GetType().Name);
			}
			switch (msgId) {
				case MsgId.PlayerInfoAck:
					OnPlayerInfoAck(msg as PlayerInfoAck);
					break;
				case MsgId.PlayerInitEndNtf:
					OnPlayerInitEndNtf(msg as PlayerInitEndNtf);
					break;
				case MsgId.ServerDataInconsistentNtf:
					OnServerDataInconsistentNtf(msg as ServerDataInconsistentNtf);
					break;
				case MsgId.ConfigDataMD5Ntf:
					OnConfigDataMD5Ntf(msg as ConfigDataMD5Ntf);
					break;
                case MsgId.LoginAnnouncementAck:
                    OnLoginAnnouncementAck(msg as LoginAnnouncementAck);
                    break;
				case MsgId.InstanceInfoAck:
					OnInstanceInfoAck(msg as InstanceInfoAck);
					break;
                case MsgId.PlayerExpNtf:
                    OnPlayerExpNtf(msg as PlayerExpNtf);
                    break;
				case MsgId.CardExpNtf:
					OnCardExpNtf(msg as CardExpNtf);
					break;
                case MsgId.PlayerStrengthEnergyNtf:
                    OnPlayerStrengthEnergyNtf(msg as PlayerStrengthEnergyNtf);
                    break;
                case MsgId.PlayerMoneyInfoNtf:
                    OnPlayerMoneyInfoNtf(msg as PlayerMoneyInfoNtf);
                    break;
                case MsgId.PlayerLegacyPointNtf:
                    OnPlayerLegacyPointNtf(msg as PlayerLegacyPointNtf);
                    break;
                case MsgId.PlayerCurrencyInfoNtf:
                    OnPlayerCurrencyInfoNtf(msg as PlayerCurrencyInfoNtf);
                    break;
				case MsgId.PlayerNameChangeAck:
					OnPlayerNameChangeAck(msg as PlayerNameChangeAck);
					break;
				case MsgId.CardsListAck:
					OnCardsListAck(msg as CardsListAck);
					break;
				case MsgId.CardFragmentsInfoAck:
					OnCardFragmentsInfoAck(msg as CardFragmentsInfoAck);
					break;
				case MsgId.CardRemoveNtf:
					OnCardRemoveNtf(msg as CardRemoveNtf);
					break;
				case MsgId.CardGetNtf:
					OnCardGetNtf(msg as CardGetNtf);
					break;
				case MsgId.CardSellAck:
					OnCardSellAck(msg as CardSellAck);
					break;
				case MsgId.CardSetLockAck:
					OnCardSetLockAck(msg as CardSetLockAck);
					break;
				case MsgId.CardFragmentUpdateNtf:
					OnCardFragmentUpdateNtf(msg as CardFragmentUpdateNtf);
					break;
				case MsgId.CardFragmentCombineAck:
					OnCardFragmentCombineAck(msg as CardFragmentCombineAck);
					break;
				case MsgId.CardEnhanceAck:
					OnCardEnhanceAck(msg as CardEnhanceAck);
					break;
				case MsgId.CardEvolutionAck:
					OnCardEvolutionAck(msg as CardEvolutionAck);
					break;
				case MsgId.CardSacrificeAck:
					OnCardSacrificeAck(msg as CardSacrificeAck);
					break;
				case MsgId.CardRebornAck:
					OnCardRebornAck(msg as CardRebornAck);
					break;
				case MsgId.CardOverFlyAck:
					OnCardOverFlyAck(msg as CardOverFlyAck);
					break;
				case MsgId.StrengthEnergySupplementAck:
					OnStrengthEnergySupplementAck(msg as StrengthEnergySupplementAck);
					break;
				case MsgId.CardBattleTeamInfoAck:
					OnCardBattleTeamInfoAck(msg as CardBattleTeamInfoAck);
					break;
				case MsgId.BattleTeamChangeAck:
					OnBattleTeamChangeCardAck(msg as BattleTeamChangeAck);
					break;
				case MsgId.CardEmbattleAck:
					OnBattleTeamChangeFormationAck(msg as CardEmbattleAck);
					break;
                case MsgId.ItemUpdateNtf:
                    OnItemUpdateNtf(msg as ItemUpdateNtf);
                    break;
                case MsgId.ItemUseAck:
                    OnItemUseAck(msg as ItemUseAck);
                    break;
                case MsgId.GalleryInfoAck:
                    OnGalleryInfoAck(msg as GalleryInfoAck);
                    break;
				case MsgId.EquipListAck:
					OnEquipListAck(msg as EquipListAck);
					break;
				case MsgId.EquipFragmentListAck:
					OnEquipFragmentListAck(msg as EquipFragmentListAck);
					break;
				case MsgId.EquipFragmentUpdateNtf:
					OnEquipFragmentUpdateNtf(msg as EquipFragmentUpdateNtf);
					break;
				case MsgId.EquipFragmentCombineAck:
					OnEquipFragmentCombineAck(msg as EquipFragmentCombineAck);
					break;
				case MsgId.EquipDecomposeAck:
					OnEquipDecomposeAck(msg as EquipDecomposeAck);
					break;
				case MsgId.EquipSetAck:
					OnEquipSetAck(msg as EquipSetAck);
					break;
				case MsgId.EquipSellAck:
					OnEquipSellAck(msg as EquipSellAck);
					break;
				case MsgId.EquipUnSetAck:
					OnEquipUnSetAck(msg as EquipUnSetAck);
					break;
                case MsgId.EquipRemoveNtf:
                    OnEquipRemoveNtf(msg as EquipRemoveNtf);
					break;
				case MsgId.EquipGetNtf:
					OnEquipGetNtf(msg as EquipGetNtf);
					break;
				case MsgId.EquipEnhanceAck:
					OnEquipEnhanceAck(msg as EquipEnhanceAck);
					break;
				case MsgId.EquipReformAck:
					OnEquipReformAck(msg as EquipReformAck);
					break;
				case MsgId.EquipReformSaveResultAck:
					OnEquipReformSaveResultAck(msg as EquipReformSaveResultAck);
					break;
				case MsgId.AutoEquipAck:
					OnAutoEquipAck(msg as AutoEquipAck);
					break;
				case MsgId.KongfuListAck:
				OnKongfuListAck(msg as KongfuListAck);
					break;
				case MsgId.KongfuFragmentListAck:
					OnKongfuFragmentListAck(msg as KongfuFragmentListAck);
					break;
				case MsgId.KongfuFragmentUpdateNtf:
					OnKongfuFragmentUpdateNtf(msg as KongfuFragmentUpdateNtf);
					break;
				case MsgId.KongfuFragmentCombineAck:
					OnKongfuFragmentCombineAck(msg as KongfuFragmentCombineAck);
					break;
				case MsgId.KongfuSetAck:
					OnKongfuSetAck(msg as KongfuSetAck);
					break;
				case MsgId.KongfuUnSetAck:
					OnKongfuUnSetAck(msg as KongfuUnSetAck);
					break;
				case MsgId.KongfuRemoveNtf:
					OnKongfuRemoveNtf(msg as KongfuRemoveNtf);
					break;
				case MsgId.KongfuGetNtf:
					OnKongfuGetNtf(msg as KongfuGetNtf);
					break;
				case MsgId.KongfuEnhanceAck:
					OnKongfuEnhanceAck(msg as KongfuEnhanceAck);
					break;
				case MsgId.KongfuReformAck:
					OnKongfuReformAck(msg as KongfuReformAck);
					break;
				case MsgId.KongfuDecomposeAck:
					OnKongfuDecomposeAck(msg as KongfuDecomposeAck);
					break;
				case MsgId.PVECommonFightResultVerifyAck:
					OnPVECommonFightResultVerifyAck(msg as PVECommonFightResultVerifyAck);
					break;
				case MsgId.PVPFightResultNtf:
					OnPVPFightResultNtf(msg as PVPFightResultNtf);
					break;
				case MsgId.PVPRecordReplayAck:
					OnPVPRecordReplayAck(msg as PVPRecordReplayAck);
					break;
				case MsgId.PVPRecordListAck:
					OnPVPRecordListAck(msg as PVPRecordListAck);
					break;
				// This id is accepted and dropped, which keeps it out of the default branch's
				// error log.
				case MsgId.TestPVPFightEndAck:
					break;
				case MsgId.PVEActiveFightResultVerifyAck:
					OnPVEActiveFightResultVerifyAck(msg as PVEActiveFightResultVerifyAck);
					break;
			case MsgId.InstanceChestRewardAck:
				OnInstanceChestRewardAck(msg as InstanceChestRewardAck);
				break;
			case MsgId.KongfuRobAvoidingFightAck:
					OnKongfuRobAvoidingFightAck(msg as KongfuRobAvoidingFightAck);
					break;
				case MsgId.KongfuRobWinningStreakBonusAck:
					OnKongfuRobWinningStreakBonusAck(msg as KongfuRobWinningStreakBonusAck);
					break;
				case MsgId.KongfuRobPlayerListAck:
					OnKongfuRobPlayerListAck(msg as KongfuRobPlayerListAck);
					break;
				case MsgId.KognfuRobPVPFightAck:
					OnKognfuRobPVPFightAck(msg as KognfuRobPVPFightAck);
					break;
				case MsgId.InstanceChallengeRefreshAck:
					OnInstanceChallengeRefreshAck(msg as InstanceChallengeRefreshAck);
					break;
			case MsgId.InstanceSeepAck:
				OnInstanceSweepAck(msg as InstanceSeepAck);
				break;
			case MsgId.PVPFightNewRecordNtf:
				OnPVPFightNewRecordNtf(msg as PVPFightNewRecordNtf);
				break;
			case MsgId.JuxianzhuangFightResultVerifyAck:
				OnJuxianzhuangFightResultVerifyAck(msg as JuxianzhuangFightResultVerifyAck);
				break;
			case MsgId.JuxianzhuangChallengeNumRefreshAck:
				OnJuxianzhuangChallengeNumRefreshAck(msg as JuxianzhuangChallengeNumRefreshAck);
				break;
			case MsgId.JuxianzhuangSweepAck:
				OnJuxianzhuangSweepAck(msg as JuxianzhuangSweepAck);
				break;
			case MsgId.ArenaInfoAck:
				OnArenaInfoAck(msg as ArenaInfoAck);
				break;
			case MsgId.ArenaPVPFightAck:
				OnArenaPVPFightAck(msg as ArenaPVPFightAck);
				break;
			case MsgId.ArenaChallengeNumRefreshAck:
				OnArenaChallengeNumRefreshAck(msg as ArenaChallengeNumRefreshAck);
				break;
			case MsgId.ArenaTopRankAck:
				OnArenaTopRankAck(msg as ArenaTopRankAck);
				break;
			case MsgId.ShopListAck:
				OnShopListAck(msg as ShopListAck);
				break;
			case MsgId.ShopExchangeAck:
				OnShopExchangeAck(msg as ShopExchangeAck);
				break;
			case MsgId.MallInfoAck:
				OnMallInfoAck(msg as MallInfoAck);
				break;
            case MsgId.MallRechargeOrderSerialAck:
                OnMallRechargeOrderSerialAck(msg as MallRechargeOrderSerialAck);
                break;
            case MsgId.MallRechargeAck:
				OnMallRechargeAck(msg as MallRechargeAck);
				break;
			case MsgId.MallItemListAck:
				OnMallItemListAck(msg as MallItemListAck);
				break;
			case MsgId.MallItemPurchaseAck:
				OnMallItemPurchaseAck(msg as MallItemPurchaseAck);
				break;
            case MsgId.MallGachaAck:
                OnMallGachaAck(msg as MallGachaAck);
                break;
			case MsgId.JuxianzhuangActiveInfoAck:
				OnJuXianZhuangActiveInfoAck(msg as JuxianzhuangActiveInfoAck);
				break;
			case MsgId.ActiveInstanceInfoAck:
				OnActiveInstanceInfoAck(msg as ActiveInstanceInfoAck);
				break;
			case MsgId.TimeRewardNumberAck:
				OnTimeRewardNumberAck(msg as TimeRewardNumberNtf);
				break;
			case MsgId.TimeRewardAck:
				OnTimeRewardAck(msg as TimeRewardAck);
				break;
			case MsgId.PlayerAnnouncementNtf:
				OnPlayerAnnouncementNtf(msg as PlayerAnnouncementNtf);
				break;
			case MsgId.PlayerSignInfoAck:
				OnSignInfoAck(msg as PlayerSignInfoAck);
				break;
			case MsgId.PlayerSignInRewardAck:
				OnPlayerSignInRewardAck(msg as PlayerSignInRewardAck);
				break;
			case MsgId.DailyTaskInfoAck:
				OnDailyTaskInfoAck(msg as DailyTaskInfoAck);
				break;
			case MsgId.DailyTaskSingleRewardAck:
				OnDailyTaskSingleRewardAck(msg as DailyTaskSingleRewardAck);
				break;
			case MsgId.DailyTaskBonusBoxAck:
				OnDailyTaskBonusBoxAck(msg as DailyTaskBonusBoxAck);
				break;
			case MsgId.MailBriefListAck:
				OnMailBriefInfoAck(msg as MailBriefListAck);
				break;
			case MsgId.MailDetailInfoAck:
				OnMailDetailInfoAck(msg as MailDetailInfoAck);
				break;
			case MsgId.MailAttachmentAck:
				OnMailAttachmentAck(msg as MailAttachmentAck);
				break;
			case MsgId.NewMailReceiveNtf:
				OnNewMailReceiveNtf(msg as NewMailReceiveNtf);
				break;
			case MsgId.MesshallInfoAck:
				OnMesshallInfoAck(msg as MesshallInfoAck);
				break;
			case MsgId.MesshallMealAck:
				OnMesshallMealAck(msg as MesshallMealAck);
				break;
			case MsgId.RechargeActiveInfoAck:
				OnRechargeActiveInfoAck(msg as RechargeActiveInfoAck);
				break;
			case MsgId.RechargeActiveGiftBoxOpenAck:
				OnRechargeActiveGiftBoxOpenAck(msg as RechargeActiveGiftBoxOpenAck);
				break;
			case MsgId.TimeLimitedGachaInfoAck:
				OnTimeLimitedGachaInfoAck(msg as TimeLimitedGachaInfoAck);
				break;
			case MsgId.TimeLimitedGachaAck:
				OnTimeLimitedGachaAck(msg as TimeLimitedGachaAck);
				break;
			case MsgId.TimeLimitedScoreRewardAck:
				OnTimeLimitedScoreRewardAck(msg as TimeLimitedScoreRewardAck);
				break;
			case MsgId.MonthVIPInfoAck:
				OnMonthVIPInfoAck(msg as MonthVIPInfoAck);
				break;
			case MsgId.MonthVIPBonusAck:
				OnMonthVIPBonusAck(msg as MonthVIPBounusAck);
				break;
			// This id is also accepted without a handler, so it does not reach the error log.
			case MsgId.PersonRankAck:
                break;
            case MsgId.PlayerLevelProfitInfoAck:
                OnPlayerLevelProfitInfoAck(msg as PlayerLevelProfitInfoAck);
                break;
            case MsgId.PlayerLevelProfitGetAck:
                OnPlayerLevelProfitGetAck(msg as PlayerLevelProfitGetAck);
                break;
            case MsgId.TreasureHuntBriefInfoAck:
                OnTreasureHuntBriefInfoAck(msg as TreasureHuntBriefInfoAck);
                break;
            case MsgId.TreasureHuntDetailInfoAck:
                OnTreasureHuntDetailInfoAck(msg as TreasureHuntDetailInfoAck);
                break;
            case MsgId.TreasureHuntStepMoveAck:
                OnTreasureHuntStepMoveAck(msg as TreasureHuntStepMoveAck);
                break;
            case MsgId.TreasureHuntItemListAck:
                OnTreasureHuntItemListAck(msg as TreasureHuntItemListAck);
                break;
            case MsgId.UserGuideAck:
                OnUserGuideAck(msg as UserGuideAck);
                break;
            case MsgId.CouponExchangeAck:
                OnCouponExchangeAck(msg as CouponExchangeAck);
                break;
            // Unknown ids are only logged. No exception is thrown and no state changes, so a new
            // protocol message needs its own case here.
            default:
                Debug.LogError(string.Format("PlayerContext OnMessage unhandle msgId={0}", msgId));
                break;

			}
		}

        /// <summary>
        /// Reward and drop tables are filled first, then card, equipment and kongfu info, and after
        /// that the shared user-guide data is cleared. The method returns true with no failure
        /// path.
        /// </summary>
        public bool InitlizeForGameStart() {
			FillArenaRewardData();
			FillDropInfoData();

			FillAllCardInfo ();
			FillAllEquipInfo ();
			FillAllKongfuInfo ();

            UserGuideUITask.ClearUserGuideCommonData();
            return true;
        }

		/// <summary>
		/// Calls _serverConnection directly. That field is assigned lazily in StartGameAuthLogin.
		/// </summary>
		public void Disconnect() {
			_serverConnection.Disconnect();
		}

        /// <summary>
        /// Binds the connection if needed, marks the auth-login start on the state machine, picks a
        /// device id, and sends the token login. A synchronous refusal is reported through
        /// EventOnLoginByAuthTokenAck with -100.
        /// </summary>
        public virtual void StartGameAuthLogin(string serverAddress, int serverPort, string authToken) {
            Debug.Log(string.Format("PlayerContext StartGameAuthLogin serverAddress={0} port={1}", serverAddress, serverPort));
			// This binds to the GameClient's connection only when none is held yet. A later swap
			// of GameClient.instance.serverConnection does not change a connection that is already
			// bound.
			if (_serverConnection == null) {
				_serverConnection = GameClient.instance.serverConnection;
			}
            _fsm.SetStateCheck(PlayerContextStateMachine.EventCode.OnAuthLoginStart);
            string deviceId = string.Empty;
            // Without the platform SDK, a fixed device-id string is sent. Otherwise the id comes
            // from SDKManager.
            if (!GameClient.instance.preferences.WorkWithPlatformSDK) {
                deviceId = "longininwithoutsdk";
            } else {
                deviceId = SDKManager.instance.GetDeviceId();
            }
            // LoginByAuthToken returning false is the only failure handled here. Subscribers then
            // receive the code -100, and the event is skipped when nobody is subscribed.
            if(!_serverConnection.LoginByAuthToken(serverAddress, serverPort, authToken, ClientVersion, deviceId))
            {
                Debug.LogError("PlayerContext LoginByAuthToken fail");
                if(EventOnLoginByAuthTokenAck != null) {
                    EventOnLoginByAuthTokenAck(-100);
                }
            }
        }

        /// <summary>
        /// Installs a FakeLibClient built around this context unless the GameClient already holds
        /// one, then runs the normal auth login. The swap only reaches this context when
        /// _serverConnection is still null, because StartGameAuthLogin binds lazily.
        /// </summary>
        public void StartFakeGameAuthLogin(string serverAddress, int serverPort, string authToken) {
            if (!(GameClient.instance.serverConnection is FakeLibClient)) {
                GameClient.instance.serverConnection = new FakeLibClient(this);
            }
            this.StartGameAuthLogin(serverAddress, serverPort, authToken);
        }

        /// <summary>
        /// result: 0 success,
        /// -1. no session token,
        /// -2. login by session token fail
        /// </summary>
        public int StartGameSessionLogin() {
            // Results are 0, -1 or -2. A missing session token returns -1 before the state machine
            // is touched.
            Debug.Log("PlayerContext StartGameSessionLogin");
            if (_sessionToken == null) return -1;
			// The login is sent only when SetStateCheck accepts OnSessionLoginStart, meaning its
			// result is not -1. A rejected transition is logged and the method still returns 0.
			// The result is -2 only when the connection refuses the session login.
			if (_fsm.SetStateCheck(PlayerContextStateMachine.EventCode.OnSessionLoginStart) != -1) {
				if (!_serverConnection.LoginBySessionToken(_sessionToken, ClientVersion)) {
					Debug.LogError("PlayerContext LoginBySessionToken fail");
					return -2;
				}
			} else {
				Debug.LogError("PlayerContext LoginBySessionToken SetStateCheck fail");
			}
			return 0;
        }

        /// <summary>
        /// Asks the state machine about OnSessionLoginStart, passing StateCode.Invalid and true as
        /// extra arguments. The method returns false only when the result is StateCode.Invalid.
        /// </summary>
        public bool CheckForSessionLogin() {
            var result = _fsm.SetStateCheck(PlayerContextStateMachine.EventCode.OnSessionLoginStart, PlayerContextStateMachine.StateCode.Invalid, true);
            return (result == PlayerContextStateMachine.StateCode.Invalid) ? false : true;
        }

		/// <summary>
		/// Empties the caller's list, copies every value of clientInstanceDict into it, and sorts
		/// ascending by the config SortId using subtraction. For example, SortIds 3, 1, 2 become 1,
		/// 2, 3. List.Sort is not stable, so entries with equal SortId may come out in any order.
		/// </summary>
		public void GetSortedClientInstanceList(List<ClientPveInstanceInfo> fillList) {
            fillList.Clear();
			foreach(var kvp in this.clientInstanceDict) {
				fillList.Add(kvp.Value);
			}
			fillList.Sort((ClientPveInstanceInfo p, ClientPveInstanceInfo q) => {
				return p.ConfPveInstanceInfo.SortId - q.ConfPveInstanceInfo.SortId;
			});
		}
			
        /// <summary>
        /// Builds a pipe-delimited token with the user id in the second and third fields and the
        /// password in the fourth. For example, ("u1", "pw") gives "1|u1|u1|pw|Self|0|0".
        /// </summary>
        public string CreateFakeAuthToken(string platformUserId, string password) {
            return string.Format("1|{0}|{1}|{2}|Self|0|0", platformUserId, platformUserId, password);
        }

        #region Server Info Ack Handler
        /// <summary>
        /// The server time and the local DateTime.Now are stored together before the result is
        /// checked, so they are refreshed for every result. Profile fields are copied only when
        /// Result is 0.
        /// </summary>
        protected void OnPlayerInfoAck(PlayerInfoAck msg) {
            Debug.Log(string.Format("PlayerContext OnPlayerInfoAck"));
            this._serverGameStartTime = msg.ServerCurrentTime;
			this._clientGameStartDateTime = DateTime.Now;
            // Result 1 updates no profile fields. Any result other than 0 or 1 behaves the same
            // way.
            if(msg.Result == 1) {
            } else if(msg.Result == 0) {
				this.bjName = msg.Name;
				this.bjLevel = msg.Level;
				this.bjExp = msg.Exp;
				this.strength = msg.Strength;
				this.energy = msg.Energy;
				this.fightPower = msg.FightPower;
				this.gameMoney = msg.GameMoney;
				this.goldMoney = msg.GoldMoney;
				this.legacyPoint = msg.LegacyPoint;
				this.VIPLevel = msg.VIPLevel;
				// Countdowns arrive as seconds remaining and are stored as absolute times. For
				// example, a StrengthCountdown of 90 gives a strengthIncTime 90 seconds after
				// CurrentServerTime.
				this.strengthIncTime = this.CurrentServerTime.AddSeconds(msg.StrengthCountdown);
				this.energyIncTime = this.CurrentServerTime.AddSeconds(msg.EnergyCountdown);
                this.UserGuideStep = msg.LastUserGuideId;
                this.ServerDNName = msg.ServerDNName;
            }
            // This check runs whatever Result is. On a non-zero result, bjLevel still holds the
            // earlier value, because only the Result 0 branch overwrites it.
            if (msg.LastUserGuideId == 1 && this.bjLevel == 1) {
                UserGuideUITask.TriggerUserGuide(UserGuideUITask.CreateTriggerCondByChangeNameFinished());
            }
            // Listeners receive the raw message for every result, including failures, so they must
            // check Result themselves.
            if(EventOnOnPlayerInfoAck != null) {
                EventOnOnPlayerInfoAck(msg);
            }
        }

        /// <summary>
        /// The state machine is advanced with OnPlayerInitEnd before listeners are notified, so
        /// they observe the new state.
        /// </summary>
        protected void OnPlayerInitEndNtf(PlayerInitEndNtf msg) {
            Debug.Log(string.Format("PlayerContext OnPlayerInitEndNtf"));
            this._fsm.SetStateCheck(PlayerContextStateMachine.EventCode.OnPlayerInitEnd);
            if(this.EventOnPlayerInitEndNtf != null) {
                this.EventOnPlayerInitEndNtf();
            }
        }

		/// <summary>
		/// FileList[i] is paired with MD5List[i] by index, so MD5List must be at least as long as
		/// FileList. Each name is looked up under "ConfigData/" and compared ignoring case. Every
		/// mismatch is logged instead of stopping at the first. The event gets true only when all
		/// files match, and an empty FileList yields true.
		/// </summary>
		private void OnConfigDataMD5Ntf(ConfigDataMD5Ntf msg) {
			var resultOkay = true;
			for (int i = 0; i < msg.FileList.Count; i++) {
				string file = "ConfigData/" + msg.FileList[i];
				string serverMd5 = msg.MD5List[i];
				string clientMd5 = LavaDownloadManager.Instance.GetConfigFileMD5(file);
				if (string.Compare(serverMd5, clientMd5, true) != 0) {
					Debug.LogError(string.Format("MD5 check fail for {0} S[{1}] C[{2}]", file, serverMd5, clientMd5));
					resultOkay = false;
				}
			}
            if (this.EventOnConfigDataMD5Ntf != null) {
                EventOnConfigDataMD5Ntf(resultOkay);
            }
        }

        /// <summary>
        /// Stores the ack's list itself, not a copy.
        /// </summary>
        private void OnLoginAnnouncementAck(LoginAnnouncementAck ack) {
            this.proLoginAnnouncementInfo = ack.InfoList;
        }

		/// <summary>
		/// The first call, while the dictionary is empty, builds one entry per configured instance.
		/// Every call then applies server chapter data and recomputes lock state. Unlocks only
		/// clear IsLock and never set it again.
		/// </summary>
		protected void OnInstanceInfoAck(InstanceInfoAck instanceInfoAck) {
			if (this.clientInstanceDict.Count == 0) {
				// init
				IEnumerable<KeyValuePair<Int32,ConfPveInstanceInfo>> iter = LogicDataHelper.ConfigDataLoader.GetPveInstanceInfoMap();
				foreach (var cpii in iter) {
					// The entry with SortId 1 becomes the starting instance. If several have it,
					// the last one iterated wins. If none has it, firstInstanceConfigId keeps its
					// previous value.
					if (cpii.Value.SortId == 1) {// first
						this.firstInstanceConfigId = cpii.Key;
					}
                    ClientPveInstanceInfo ci = new ClientPveInstanceInfo(cpii.Value);
                    // An instance starts locked exactly when its config names a non-zero
                    // UnlockInstanceId.
                    ci.IsLock = ci.ConfPveInstanceInfo.UnlockInstanceId == 0 ? false : true;
					this.clientInstanceDict.Add(cpii.Key, ci);
				}
			} 
			// update
			foreach(var ppi in instanceInfoAck.Chapters) {
				if(this.clientInstanceDict.ContainsKey(ppi.InstanceId)){
					this.clientInstanceDict[ppi.InstanceId].UpdateByProtocolData(ppi);
				}
			}
			// An empty chapter list is taken as a new player. The starting instance and its first
			// Easy level are unlocked. The dictionary lookup throws if firstInstanceConfigId is
			// not one of its keys.
			if (instanceInfoAck.Chapters.Count == 0) {
				// new player first time
				this.clientInstanceDict[this.firstInstanceConfigId].IsLock = false;
				var ckdi = this.clientInstanceDict[this.firstInstanceConfigId].DifficultEasyInfo;
				if (ckdi != null) {
					ckdi.LevelList[0].IsLock = false;
				}
			} else {
				// Within each difficulty, every completed level unlocks the one after it. Because
				// unlocking does not mark a level completed, there is no cascade. For example,
				// [done, done, locked, locked] unlocks only the third level.
				foreach (var kvp in this.clientInstanceDict) {
					foreach (var ckdi in kvp.Value.DifficultList) {
						var lvlCount = ckdi.LevelList.Count;
						for(int i = 0; i < lvlCount; ++i) {
							if (ckdi.LevelList [i].IsCompleted && (i + 1) < lvlCount && ckdi.LevelList[i+1].IsLock) {
								ckdi.LevelList[i+1].IsLock = false;
							}
						}
						// A completed final Easy level always unlocks the next instance and its
						// first Easy level, whatever the stars. The first Hard level also unlocks
						// only when current stars equal the maximum. Reading LevelList[lvlCount -
						// 1] assumes every difficulty has at least one level.
						if (ckdi.diffcultType == InstanceDifficultType.Easy) {
							var nextHardDif = kvp.Value.DifficultHardInfo;
							if (ckdi.LevelList[lvlCount - 1].IsCompleted) {
								if (ckdi.StarNumMax == ckdi.StarNumCurr && nextHardDif != null) {
									nextHardDif.LevelList [0].IsLock = false;
								}
								var nextInstInfo = this.GetNextInstanceInfo(kvp.Key);
								if (nextInstInfo != null && nextInstInfo.IsLock) {
									nextInstInfo.IsLock = false;
									var nextEasyDif = nextInstInfo.DifficultEasyInfo;
									if (nextEasyDif != null) {
										nextEasyDif.LevelList [0].IsLock = false;
									}
								}
							}
						} else if (ckdi.diffcultType == InstanceDifficultType.Hard && ckdi.LevelList[lvlCount - 1].IsCompleted
							&& ckdi.StarNumCurr == ckdi.StarNumMax && kvp.Value.DifficultHellInfo != null) {
							// The first Hell level unlocks only when the final Hard level is
							// complete with full stars and the instance has a Hell difficulty.
							kvp.Value.DifficultHellInfo.LevelList[0].IsLock = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Forwards the notice to listeners without reading any of its data.
		/// </summary>
		private void OnServerDataInconsistentNtf(ServerDataInconsistentNtf serverDataInconsistentNtf) {
            if (this.EventOnServerDataInconsistentNtf != null) {
                this.EventOnServerDataInconsistentNtf();
            }
		}

        /// <summary>
        /// The old level is compared before it is overwritten, so the guide trigger fires on any
        /// change of level, including the first update after bjLevel is set.
        /// </summary>
        private void OnPlayerExpNtf(PlayerExpNtf msg) {
            if(this.bjLevel != (int)msg.CurrentLevel) {
                UserGuideUITask.TriggerUserGuide(UserGuideUITask.CreateTriggerCondByPlayerLevel((int)msg.CurrentLevel));
            }
            this.bjExp = msg.Exp;
            this.bjLevel = (int)msg.CurrentLevel;
        }

		/// <summary>
		/// Cards missing from clientCardInfoDict, or stored as null, are ignored. The level is
		/// narrowed to UInt16.
		/// </summary>
		private void OnCardExpNtf(CardExpNtf msg) {
			ClientCardInfo cci = null;
			if (this.clientCardInfoDict.TryGetValue (msg.CardInstanceId, out cci)) {
				if (cci != null) {
					cci.Exp = msg.Exp;
					cci.Level = (UInt16)msg.Level;
				}
			}
		}

        /// <summary>
        /// Countdowns are turned into absolute times the same way as in OnPlayerInfoAck. The
        /// supplement counts are updated as well, and EventOnPlayerInfoUpdate fires afterwards.
        /// </summary>
        private void OnPlayerStrengthEnergyNtf(PlayerStrengthEnergyNtf msg) {
            this.strength = msg.Strength;
            this.energy = msg.Energy;
            this.strengthIncTime = this.CurrentServerTime.AddSeconds(msg.StrengthCountdown);
            this.energyIncTime = this.CurrentServerTime.AddSeconds(msg.EnergyCountdown);
            this.strengthSupplementCount = msg.StrengthSupplementCount;
            this.energySupplementCount = msg.EnergySupplementCount;
            if(this.EventOnPlayerInfoUpdate != null) {
                this.EventOnPlayerInfoUpdate();
            }
        }

        /// <summary>
        /// Both balances are replaced with the server's current values, not adjusted by a delta,
        /// before EventOnPlayerInfoUpdate fires.
        /// </summary>
        private void OnPlayerMoneyInfoNtf(PlayerMoneyInfoNtf msg) {
			this.gameMoney = msg.CurrentGameMoney;
			this.goldMoney = msg.CurrentGoldMoney;
			if (this.EventOnPlayerInfoUpdate != null) {
                this.EventOnPlayerInfoUpdate();
            }
        }

        /// <summary>
        /// Only the stored value changes here. No update event is raised.
        /// </summary>
        private void OnPlayerLegacyPointNtf(PlayerLegacyPointNtf msg) {
            this.legacyPoint = msg.LegacyPoint;
        }

        /// <summary>
        /// Each currency entry is passed to SetCurrencyValue in the order received.
        /// </summary>
        private void OnPlayerCurrencyInfoNtf(PlayerCurrencyInfoNtf msg) {
            foreach(ProCurrencyInfo cinfo in msg.Currency) {
                this.SetCurrencyValue(cinfo.Type, cinfo.Value);
            }
        }

        /// <summary>
        /// The name is applied only when Result is 0, through GameClient.instance.playerContext
        /// rather than this instance. Listeners are notified for every result.
        /// </summary>
        private void OnPlayerNameChangeAck(PlayerNameChangeAck ack) {
            if(ack.Result == 0) {
                GameClient.instance.playerContext.SetBjName(ack.NewName);
            }
            if(this.EventOnPlayerNameChangeAck != null) {
                this.EventOnPlayerNameChangeAck(ack);
            }
        }
        #endregion
	}
}
