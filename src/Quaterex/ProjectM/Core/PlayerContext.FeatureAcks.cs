/*
 * Turns server acknowledgement and notification messages into PlayerContext state for shops, the
 * mall and recharge, PVE and PVP fights, the arena, Juxianzhuang, announcements, sign-in, daily
 * tasks, mail, the messhall and recharge activities. A typical handler checks Result where the
 * message has one, copies fields into properties or cached lists, and then raises the matching
 * Event delegate if a listener is attached. Listeners therefore read already-updated context state
 * inside their callbacks. Several handlers read fields that must hold the right values when the
 * message arrives, such as the current PVE instance, difficulty and level, or the recharge order
 * serial. Player level-ups carried in fight drop info are forwarded to DataEyeManger.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LibClient;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Tasks;
using UnityEngine;

namespace Quaterex.ProjectM.Core
{
    /// <summary>
    /// 玩家自身数据
    /// </summary>
    public partial class PlayerContext : IClientEventHandler
    {
        #region Messge handlers

        #region 商店模块

        /// <summary>
        /// Applies a successful shop exchange to the cached item list of the shop it names and
        /// stamps that shop's last-update time. The event fires on every result, so listeners also
        /// see failures. Credit-shop rows are matched by ShopItemId alone, and card-soul rows by
        /// ShopItemId plus ShopItemIndex. In both cases only the first matching row is changed, and
        /// other shop types change nothing here.
        /// </summary>
        protected void OnShopExchangeAck(ShopExchangeAck msg)
        {
            if (msg.Result == 0)
            {
                if (msg.ShopType == (uint)ShopType.PvpCreditShop)
                {
                    foreach (var item in PvpCreditShopItemList)
                    {
                        if (item.ShopItemId == msg.ShopItemId)
                        {
                            item.TodayExchangeCount = msg.TodayExchangeNum;
                            item.TotalExchangeCount = msg.TotalExchangeNum;
                            item.IsSellout = msg.IsSellout;
                            break;
                        }
                    }
                    // The timestamp is set even when no row matched the item id.
                    LastPvpCreditShopListUpdateTime = DateTime.Now;
                }
                else if (msg.ShopType == (uint)ShopType.CardSoulShop)
                {
                    foreach (var item in CardSoulShopItemList)
                    {
                        // Index is compared as well, so a ShopItemId listed at several positions
                        // only updates the slot that was exchanged.
                        if (item.ShopItemId == msg.ShopItemId && item.Index == msg.ShopItemIndex)
                        {
                            item.TodayExchangeCount = msg.TodayExchangeNum;
                            item.TotalExchangeCount = msg.TotalExchangeNum;
                            item.IsSellout = msg.IsSellout;
                            break;
                        }
                    }
                    LastCardSoulShopListUpdateTime = DateTime.Now;
                }
            }
            if (EventOnShopExchangeAck != null)
            {
                EventOnShopExchangeAck(msg);
            }
        }
        #endregion

        #region 商城模块


        /// <summary>
        /// Rebuilds the mall snapshot from a full MallInfoAck. It sets the outburst counter, a new
        /// MallInfo, the gacha key set, the lifetime recharge total and the first-recharge list,
        /// then derives whether the next recharge counts as a first recharge. Listeners receive the
        /// new MallInfo object rather than the raw message.
        /// </summary>
        protected void OnMallInfoAck(MallInfoAck msg)
        {
            SuperRareGachaOutBurstCount = msg.SuperRareGachaOutBurstCount;
            MallInfo = new MallInfo(msg);
            // Clearing before the three Add calls means a repeated MallInfoAck starts from an
            // empty collection instead of adding the same three gacha keys again.
            MallInfoGachaDate.Clear();
            MallInfoGachaDate.Add(GachaType.Gacha,string.Empty);
            MallInfoGachaDate.Add(GachaType.RareGacha, string.Empty);
            MallInfoGachaDate.Add(GachaType.SuperRareGacha, string.Empty);
            MallRechargeNumTotal = msg.RechargeNum;
            // The first-recharge list is replaced, not merged: it is cleared and then filled from
            // msg.RechargeList.
            FirstRechargeInfoList.Clear();
            FirstRechargeInfoList.AddRange(msg.RechargeList);
            //MallInfo 重拉可以用来判断是否首冲
            if (MallRechargeNumTotal==0)
            {
                // A lifetime recharge total of 0 means the next recharge is the first one; any
                // positive total, e.g. 30, sets this to false.
                IsNextRechargeFirstRecharge = true;
            }
            else
            {
                IsNextRechargeFirstRecharge = false;
            }
            if (EventOnMallInfoAck != null)
            {
                EventOnMallInfoAck(MallInfo);
            }
        }

        /// <summary>
        /// Caches the server's order serial for the pending recharge. A null or empty serial leaves
        /// the previous value in place, and the event still fires with the raw message.
        /// OnMallRechargeAck reports _mallRechargeOrderIdStr, so this ack has to arrive before the
        /// recharge result for that report to carry the matching serial.
        /// </summary>
        private void OnMallRechargeOrderSerialAck(MallRechargeOrderSerialAck msg)
        {
            if (!string.IsNullOrEmpty(msg.OrderSerial))
            {
                _mallRechargeOrderIdStr = msg.OrderSerial;
            }
            if (EventOnMallRechargeOrderSerialAck!=null)
            {
                EventOnMallRechargeOrderSerialAck(msg);
            }
        }

        /// <summary>
        /// On success, reports the charge using the serial cached by OnMallRechargeOrderSerialAck.
        /// It then copies the VIP level, the lifetime recharge total and the first-recharge list.
        /// IsNextRechargeFirstRecharge is not touched here; only OnMallInfoAck sets it.
        /// </summary>
        protected void OnMallRechargeAck(MallRechargeAck msg)
        {
            if (msg.Result == 0)
            {
                DataEyeManger.instance.OnChargeSuccess(_mallRechargeOrderIdStr);
				
                VIPLevel = msg.VIPLevel;
                MallRechargeNumTotal = msg.RechargeNum;
                FirstRechargeInfoList.Clear();
                FirstRechargeInfoList.AddRange(msg.RechargeList);
            }
            if (EventOnMallRechargeAck != null)
            {
                EventOnMallRechargeAck(msg);
            }
        }

        /// <summary>
        /// Replaces either the item list or the gift list, chosen by MallItemType, and wraps each
        /// ProMallItem in a new ClientMallItemInfo. Any other type, including VIPSpecialGift, is
        /// logged as an error and leaves both lists unchanged, but the event still fires.
        /// </summary>
        protected void OnMallItemListAck(MallItemListAck msg)
        {
            switch ((MallItemType)msg.MallItemType)
            {
                case MallItemType.ITEM:
                    MallItemList.Clear();
                    foreach (MallItemListAck.ProMallItem mallItem in msg.ItemList)
                    {
                        ClientMallItemInfo item = new ClientMallItemInfo(mallItem);
                        GameClient.instance.playerContext.MallItemList.Add(item);
                    }
                    break;
                case MallItemType.GIFT:
                    MallGiftList.Clear();
                    foreach (MallItemListAck.ProMallItem mallItem in msg.ItemList)
                    {
                        ClientMallItemInfo item = new ClientMallItemInfo(mallItem);
                        MallGiftList.Add(item);
                    }
                    break;
                default:
                    Debug.LogError("OnMallItemListAck :: cache MallItemType is Fail");
                    break;
            }
            if (EventOnMallItemListAck != null)
            {
                EventOnMallItemListAck(msg);
            }
        }

        /// <summary>
        /// On success, copies today's and total purchase counts into every cached entry whose
        /// MallItemID matches; the loop does not stop at the first match. GIFT and VIPSpecialGift
        /// purchases both update MallGiftList, and unknown types change nothing.
        /// </summary>
        protected void OnMallItemPurchaseAck(MallItemPurchaseAck msg)
        {
            if (msg.Result == 0)
            {
                switch ((MallItemType)msg.MallItemType)
                {
                    case MallItemType.ITEM:
                        foreach (ClientMallItemInfo item in MallItemList)
                        {
                            if (item.MallItemID == msg.MallItemId)
                            {
                                item.TodayBuyCount = msg.TodayPurchaseNum;
                                item.TotalBuyCount = msg.TotalPurchaseNum;
                            }
                        }
                        break;
                    case MallItemType.GIFT:
                    case MallItemType.VIPSpecialGift:
                        foreach (ClientMallItemInfo item in MallGiftList)
                        {
                            if (item.MallItemID == msg.MallItemId)
                            {
                                item.TodayBuyCount = msg.TodayPurchaseNum;
                                item.TotalBuyCount = msg.TotalPurchaseNum;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            if (EventOnMallItemBuyAck != null)
            {
                EventOnMallItemBuyAck(msg);
            }
        }

        /// <summary>
        /// Stores the super-rare outburst counter and a new MallGachaReturnInfo built from the ack.
        /// That object, not the raw message, is passed to listeners.
        /// </summary>
        protected void OnMallGachaAck(MallGachaAck msg)
        {
            SuperRareGachaOutBurstCount = msg.SuperRareGachaOutBurstCount;
            MallGachaReturnInfo = new MallGachaReturnInfo(msg);


            if (EventOnMallGachaReturnInfo != null)
            {

                EventOnMallGachaReturnInfo(MallGachaReturnInfo);
            }
        }

        #endregion

        #region PVE PVP

        #region PVE

        /// <summary>
        /// On a win, updates the level identified by currInstanceId, currInstanceDifficulty and
        /// currInstanceLevelId, which must already name the level that was fought. If any of the
        /// three lookups fails, it logs and returns at once, so neither the level-up report nor
        /// EventOnPVECommonFightResultVerifyAck runs for that message. On a non-win result the
        /// progress block is skipped, and only the level-up check and the event run.
        /// </summary>
        protected void OnPVECommonFightResultVerifyAck(PVECommonFightResultVerifyAck msg)
        {
            if (msg.Result == (int)PVEFightResult.PVEFightResult_Win)
            {
                ClientPveInstanceInfo instanceInfo = null;
                bool isInstanceChange = false;
                if (!clientInstanceDict.TryGetValue(currInstanceId, out instanceInfo) || instanceInfo == null)
                {
                    Debug.LogError("PlayerContext Can't find InstanceId in clientInstanceDict", currInstanceId);
                    return;

                }
                // The difficulty is looked up by the enum's name as a string, e.g.
                // InstanceDifficultType.Easy becomes "Easy".
                ClientPveInstanceDifficultInfo difficultInfo = instanceInfo.GetDifficultInfo(currInstanceDifficulty.ToString());
                if (difficultInfo == null)
                {
                    Debug.LogError("PlayerContext currInstanceDifficulty error ", currInstanceDifficulty);
                    return;

                }
                ClientPveLevelInfo levelInfo = difficultInfo.GetLevelById(currInstanceLevelId);
                if (levelInfo == null)
                {
                    Debug.LogError("PlayerContext currInstanceLevelId error ", currInstanceLevelId);
                    return;
                }


                //update current level 
                levelInfo.IsLock = false;
                // The level is marked unlocked and completed, and today's completion count goes up
                // by one.
                levelInfo.IsCompleted = true;
                levelInfo.CompletedCountToday++;
                // Keeps the best star count: a stored 3 with a new 2 stays 3, and a stored 1 with
                // a new 3 becomes 3.
                levelInfo.StarNum = msg.StarNum > levelInfo.StarNum ? msg.StarNum : levelInfo.StarNum;
                // Marks each reward box as claimable (state 1) once the difficulty's current star
                // total reaches its threshold. Boxes already past state 0 are left alone. Example:
                // thresholds 3, 6 and 9 with StarNumCurr 6 and states 0, 0, 0 give 1, 1, 0.
                for (int i = 0; i < difficultInfo.ConfPveLevelListInfo.Reward.Count; ++i)
                {
                    //can get star reward when completed fighting.
                    if (difficultInfo.ConfPveLevelListInfo.Reward[i].StarNum <= difficultInfo.StarNumCurr && difficultInfo.boxState[i] == 0)
                    {
                        difficultInfo.boxState[i] = 1;
                    }
                }

                // If a later level exists in this difficulty and is locked, it is unlocked. If
                // there is none and the difficulty is Easy, the Easy track is finished and the
                // next instance is opened further down. Finishing the last Hard level opens
                // nothing.
                ClientPveLevelInfo nextLevelInfo = difficultInfo.GetNextLevelById(currInstanceLevelId);
                if (nextLevelInfo != null && nextLevelInfo.IsLock)
                {
                    //same instance
                    nextLevelInfo.IsLock = false;
                }
                else if (nextLevelInfo == null && currInstanceDifficulty == InstanceDifficultType.Easy)
                {
                    //get next Instance
                    isInstanceChange = true;
                }

                //unlock Hard Difficult when all Easy stars are collected
                if (currInstanceDifficulty == InstanceDifficultType.Easy)
                {
                    // Hard opens by unlocking its first level once the Easy difficulty's current
                    // stars equal its maximum, e.g. 27 of 27; 26 of 27 keeps it locked. This is
                    // only checked while an Easy fight is being processed.
                    ClientPveInstanceDifficultInfo difficulInfoHard = instanceInfo.DifficultHardInfo;
                    if (difficulInfoHard != null && difficulInfoHard.LevelList[0].IsLock && difficultInfo.StarNumMax == difficultInfo.StarNumCurr)
                    {
                        difficulInfoHard.LevelList[0].IsLock = false;
                    }
                }

                if (isInstanceChange)
                {
                    // The next instance is opened only if it exists, has an Easy track and is
                    // still locked. Its first Easy level is unlocked with it, and its id is passed
                    // to SaveNextUnlockInstanceInfo.
                    ClientPveInstanceInfo instanceInfoNext = GetNextInstanceInfo(currInstanceId);
                    if (instanceInfoNext != null && instanceInfoNext.DifficultEasyInfo != null && instanceInfoNext.IsLock)
                    {
                        instanceInfoNext.IsLock = false;
                        instanceInfoNext.DifficultEasyInfo.LevelList[0].IsLock = false;
                        SaveNextUnlockInstanceInfo(instanceInfoNext.InstanceId);
                    }
                }


                if (difficultInfo.diffcultType == InstanceDifficultType.Easy)
                {
                    // The guide trigger uses a 1-based level position: the first level (index 0)
                    // is sent as 1.
                    UserGuideUITask.TriggerUserGuide(UserGuideUITask.CreateTriggerCondByPveLevel(currInstanceId, difficultInfo.GetLevelIndex(levelInfo.LevelId) + 1));
                }
            }

            //if player level up, post event to data eye
            if (msg.DropInfo != null && msg.DropInfo.IsPlayerLevelUp)
            {
                // This runs for any result, win or not, whenever the drop info reports a level-up;
                // bjLevel is read from the shared context at that moment.
                DataEyeManger.instance.OnLevelUp(GameClient.instance.playerContext.bjLevel);
            }

            if (null != EventOnPVECommonFightResultVerifyAck)
            {
                EventOnPVECommonFightResultVerifyAck(msg);
            }
        }

        /// <summary>
        /// Stores the remaining challenge count for the money or experience active instance. Other
        /// instance ids only get the level-up check and the event.
        /// </summary>
        protected void OnPVEActiveFightResultVerifyAck(PVEActiveFightResultVerifyAck ack)
        {

            //Update lefted count
            if (ack.PveInstanceId == ActivePVEId.MONEY)
            {
                MoneyInstanceChallengeCount = ack.ChallengeCountLeft;
            }
            else if (ack.PveInstanceId == ActivePVEId.EXPERINCE)
            {
                ExpInstanceChallengeCount = ack.ChallengeCountLeft;
            }
            //if player level up, post event to data eye
            if (ack.DropInfo != null && ack.DropInfo.IsPlayerLevelUp)
            {
                DataEyeManger.instance.OnLevelUp(GameClient.instance.playerContext.bjLevel);
            }

            if (null != EventOnPVEActiveFightResultVerifyAck)
            {
                EventOnPVEActiveFightResultVerifyAck(ack);
            }
        }

        /// <summary>
        /// Here a Result of 0 or above counts as success, so the remaining challenge count is
        /// updated for any non-negative result.
        /// </summary>
        protected void OnJuxianzhuangFightResultVerifyAck(JuxianzhuangFightResultVerifyAck ack)
        {
            if (ack.Result >= 0)
            {
                JuXianZhuangRemainChallengeCount = ack.ChallengeNumLeft;
            }
            //if player level up, post event to data eye
            if (ack.DropInfo != null && ack.DropInfo.IsPlayerLevelUp)
            {
                DataEyeManger.instance.OnLevelUp(GameClient.instance.playerContext.bjLevel);
            }
            if (null != EventOnJuxianzhuangFightResultVerifyAck)
            {
                EventOnJuxianzhuangFightResultVerifyAck(ack);
            }
        }

        #endregion

        #region PVP Record

        /// <summary>
        /// Only forwards a level-up and raises the event; PVP results change no context state here.
        /// </summary>
        protected void OnPVPFightResultNtf(PVPFightResultNtf msg)
        {
            //if player level up, post event to data eye
            if (msg.DropInfo != null && msg.DropInfo.IsPlayerLevelUp)
            {
                DataEyeManger.instance.OnLevelUp(GameClient.instance.playerContext.bjLevel);
            }
            if (null != EventOnPVPFightResultNtf)
            {
                EventOnPVPFightResultNtf(msg);
            }
        }

        /// <summary>
        /// A pure pass-through: the ack goes to listeners unchanged and no state is stored. The
        /// record list, chest reward, winning-streak and player-list handlers below follow the same
        /// pattern.
        /// </summary>
        protected void OnPVPRecordReplayAck(PVPRecordReplayAck ack)
        {
            if (null != EventOnPVPRecordReplayAck)
            {
                EventOnPVPRecordReplayAck(ack);
            }
        }
        protected void OnPVPRecordListAck(PVPRecordListAck ack)
        {
            if (null != EventOnPVPRecordListAck)
            {
                EventOnPVPRecordListAck(ack);
            }
        }

        protected void OnInstanceChestRewardAck(InstanceChestRewardAck ack)
        {
            if (null != EventOnInstanceChestRewardAck)
            {
                EventOnInstanceChestRewardAck(ack);
            }
        }

        /// <summary>
        /// The avoid-fight end time is only taken when Result is exactly 0. OnKognfuRobPVPFightAck
        /// accepts any Result of 0 or above, and both write the same avoidBattleEndTime.
        /// </summary>
        protected void OnKongfuRobAvoidingFightAck(KongfuRobAvoidingFightAck ack)
        {
            if (ack.Result == 0)
            {
                avoidBattleEndTime = ack.AvoidFightEndTime;
            }

            if (null != EventOnKongfuRobAvoidingFightAck)
            {
                EventOnKongfuRobAvoidingFightAck(ack);
            }
        }
        protected void OnKongfuRobWinningStreakBonusAck(KongfuRobWinningStreakBonusAck ack)
        {

            if (null != EventOnKongfuRobWinningStreakBonusAck)
            {
                EventOnKongfuRobWinningStreakBonusAck(ack);
            }
        }
        protected void OnKongfuRobPlayerListAck(KongfuRobPlayerListAck ack)
        {
            if (null != EventOnKongfuRobPlayerListAck)
            {
                EventOnKongfuRobPlayerListAck(ack);
            }
        }
        protected void OnKognfuRobPVPFightAck(KognfuRobPVPFightAck ack)
        {
            if (ack.Result >= 0)
            {
                avoidBattleEndTime = ack.AvoidFightEndTime;
            }

            if (null != EventOnKongfuRobPVPFightAck)
            {
                EventOnKongfuRobPVPFightAck(ack);
            }
        }
        #endregion

        #region PVEInstanceInfo Refresh and Sweep

        /// <summary>
        /// Finds the level named by _currRefreshInstanceId, _currRefreshDifficulty and
        /// _currRefreshLevelId, which must identify the level the refresh was requested for. On
        /// success, today's completion count resets to 0 and the server's supply count is stored as
        /// RefreshCountToday.
        /// </summary>
        protected void OnInstanceChallengeRefreshAck(InstanceChallengeRefreshAck ack)
        {
            ClientPveInstanceInfo instanceInfo = GetInstanceInfoById(_currRefreshInstanceId);
            ClientPveInstanceDifficultInfo difficult = instanceInfo.GetDifficultInfo(_currRefreshDifficulty);
            ClientPveLevelInfo levelInfo = difficult.GetLevelById(_currRefreshLevelId);
            if (ack.Result == 0)
            {
                levelInfo.CompletedCountToday = 0;
                levelInfo.RefreshCountToday = ack.ChallengeNumSupply;
            }
            if (null != EventOnInstanceChallengeRefreshAck)
            {
                EventOnInstanceChallengeRefreshAck(ack);
            }

        }

        /// <summary>
        /// Follows the same pattern for sweeps, using the _currSweep fields. On success, the
        /// server's completion count replaces the local one.
        /// </summary>
        protected void OnInstanceSweepAck(InstanceSeepAck ack)
        {
            ClientPveInstanceInfo instanceInfo = GetInstanceInfoById(_currSweepInstanceId);
            ClientPveInstanceDifficultInfo difficult = instanceInfo.GetDifficultInfo(_currSweepDifficulty);
            ClientPveLevelInfo levelInfo = difficult.GetLevelById(_currSweepLevelId);
            if (ack.Result == 0)
            {
                levelInfo.CompletedCountToday = ack.CompletedCountToday;
            }
            if (null != EventOnInstanceSweepAck)
            {
                EventOnInstanceSweepAck(ack);
            }
        }

        /// <summary>
        /// Only sets the new-record flag for the matching fight type. No event fires, and other
        /// fight types are ignored.
        /// </summary>
        protected void OnPVPFightNewRecordNtf(PVPFightNewRecordNtf ntf)
        {
            if (ntf.PVPFightType == (uint)PVPFightType.Arena)
            {
                IsExistNewArenaRecord = true;
            }
            else if (ntf.PVPFightType == (uint)PVPFightType.KongfuRob)
            {
                IsExistNewKongfuRobRecord = true;
            }
        }
        #endregion

        #region 聚贤庄

        /// <summary>
        /// On success, remaining refreshes come from the VIP table minus those used: a VIP level
        /// granting 5 refreshes with ChallengeNumSupply 2 leaves 3.
        /// </summary>
        protected void OnJuxianzhuangChallengeNumRefreshAck(JuxianzhuangChallengeNumRefreshAck ack)
        {
            if (ack.Result == 0)
            {
                JuXianZhuangRemainChallengeCount = ack.ChallengeNumLeft;
                JuXianZhuangUsedRefreshCount = ack.ChallengeNumSupply;
                ConfVIPPrivilege VIPPrivilegeInfo = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(GameClient.instance.playerContext.VIPLevel);
                JuXianZhuangRemainRefreshCount = VIPPrivilegeInfo.JuxianzhuangChallengeRefreshCount - ack.ChallengeNumSupply;
            }
            if (null != EventOnJuxianzhuangChallengeNumRefreshAck)
            {
                EventOnJuxianzhuangChallengeNumRefreshAck(ack);
            }
        }

        /// <summary>
        /// Only the remaining challenge count changes; the refresh counters stay as they are.
        /// </summary>
        protected void OnJuxianzhuangSweepAck(JuxianzhuangSweepAck ack)
        {
            if (ack.Result == 0)
            {
                JuXianZhuangRemainChallengeCount = ack.ChallengeNumLeft;
            }

            if (null != EventOnJuxianzhuangSweepAck)
            {
                EventOnJuxianzhuangSweepAck(ack);
            }
        }

        #endregion

        #region ScenePVP

        protected void OnArenaInfoAck(ArenaInfoAck ack)
        {

            // A reported rank of 0 is stored as the fixed value 15000; any nonzero rank is kept as
            // sent.
            currentArenaRank = ack.CurrentRank == 0 ? 15000 : ack.CurrentRank;
            arenaRemainChallengeCount = (int)ack.ChallengeNumLeft;
            arenaRefreshChallengeCount = ack.ChallengeNumSupply;
            if (null != EventOnArenaInfoAck)
            {
                EventOnArenaInfoAck(ack);
            }
        }


        /// <summary>
        /// Stores the remaining challenges, the old and new ranks and the best-rank award so
        /// listeners can read them from the context.
        /// </summary>
        protected void OnArenaPVPFightAck(ArenaPVPFightAck ack)
        {
            arenaRemainChallengeCount = (int)ack.ChallengeNumLeft;
            oldRank = ack.OldRank;
            newRank = ack.NewRank;

            oldHighestRank = ack.OldHighestRank;
            highestRankAward = ack.HighestRankAward;

            // The reward flag is set when the new rank number is below the previous best, e.g. a
            // previous best of 120 and a new rank of 95. This handler only sets the flag and never
            // clears it.
            if (newRank < oldHighestRank)
            {
                isExistHighestRankReward = true;
            }

            if (null != EventOnArenaPVPFightAck)
            {
                EventOnArenaPVPFightAck(ack);
            }
        }

        #endregion

        /// <summary>
        /// The default activity takes precedence: when DefaultActive is present, DynamicActive is
        /// ignored. Remaining refreshes use the same VIP-table subtraction as
        /// OnJuxianzhuangChallengeNumRefreshAck. When neither is present, the counters are
        /// unchanged but the event still fires.
        /// </summary>
        public void OnJuXianZhuangActiveInfoAck(JuxianzhuangActiveInfoAck msg)
        {
            ConfVIPPrivilege VIPPrivilegeInfo = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(GameClient.instance.playerContext.VIPLevel);
            if (msg.DefaultActive != null)
            {
                JuXianZhuangRemainChallengeCount = msg.DefaultActive.ChallengeNumLeft;
                JuXianZhuangUsedRefreshCount = msg.DefaultActive.ChallengeNumSupply;
                JuXianZhuangRemainRefreshCount = VIPPrivilegeInfo.JuxianzhuangChallengeRefreshCount - msg.DefaultActive.ChallengeNumSupply;
            }
            else if (msg.DynamicActive != null)
            {
                JuXianZhuangRemainChallengeCount = msg.DynamicActive.ChallengeNumLeft;
                JuXianZhuangUsedRefreshCount = msg.DynamicActive.ChallengeNumSupply;
                JuXianZhuangRemainRefreshCount = VIPPrivilegeInfo.JuxianzhuangChallengeRefreshCount - msg.DynamicActive.ChallengeNumSupply;
            }
            if (null != EventOnJuXianZhuangActiveInfoAck)
            {
                EventOnJuXianZhuangActiveInfoAck(msg);
            }

        }

        /// <summary>
        /// Walks every active instance. Money and experience entries set their challenge counts,
        /// and each open entry overwrites ChuangWangBaoZangInstanceId, so with several open entries
        /// the last one in the list wins.
        /// </summary>
        public void OnActiveInstanceInfoAck(ActiveInstanceInfoAck msg)
        {
            foreach (ProPVEActiveInstanceInfo item in msg.InstanceInfo)
            {
                if (item.ActiveInstanceId == ActivePVEId.MONEY)
                {
                    MoneyInstanceChallengeCount = item.ChallengeCountLeft;
                }
                else if (item.ActiveInstanceId == ActivePVEId.EXPERINCE)
                {
                    ExpInstanceChallengeCount = item.ChallengeCountLeft;
                }
                if (item.IsOpen)
                {
                    ChuangWangBaoZangInstanceId = item.ActiveInstanceId;
                }
            }
            if (null != EventOnActiveInstanceInfoAck)
            {
                EventOnActiveInstanceInfoAck(msg);
            }
        }

        /// <summary>
        /// A successful refresh restores the full arena allowance from arenaMaxChallengeCount
        /// instead of using a count sent by the server.
        /// </summary>
        public void OnArenaChallengeNumRefreshAck(ArenaChallengeNumRefreshAck msg)
        {
            if (msg.Result == 0)
            {
                arenaRefreshChallengeCount = msg.ChallengeNumSupply;
                arenaRemainChallengeCount = arenaMaxChallengeCount;
            }
            if (null != EventOnArenaChallengeNumRefreshAck)
            {
                EventOnArenaChallengeNumRefreshAck(msg);
            }
        }

        public void OnArenaTopRankAck(ArenaTopRankAck msg)
        {
            if (null != EventOnArenaTopRankAck)
            {
                EventOnArenaTopRankAck(msg);
            }
        }
        #endregion

        #region TimeReward
        public int TimeRewardCount { get; set; }
        /// <summary>
        /// True when the currently selected card index appears in TimeRewardIndexList.
        /// </summary>
        public bool CheckTimeReward
        {
            get
            {
                return TimeRewardIndexList.Contains(CurrentSelectCardIndex);
            }
        }

        /// <summary>
        /// Stores the server's reward count and passes that number, not the message, to listeners.
        /// </summary>
        private void OnTimeRewardNumberAck(TimeRewardNumberNtf ntf)
        {
            TimeRewardCount = ntf.RewardNum;
            if (null != EventOnTimeRewardNumberNtf)
            {
                EventOnTimeRewardNumberNtf(TimeRewardCount);
            }
        }

        /// <summary>
        /// Sends an empty TimeRewardReq. A send failure is only logged, with no retry and no event.
        /// </summary>
        public void OnTimeRewardReq()
        {
            TimeRewardReq req = new TimeRewardReq();
            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage OnMallInfoReq fail");
            }
        }

        public void OnTimeRewardAck(TimeRewardAck ack)
        {
            if (null != EventOnTimeRewardAck)
            {
                EventOnTimeRewardAck(ack);
            }
        }
        #endregion
       
        #endregion

        #region 公告系统

        /// <summary>
        /// GM announcements go to the front of titleAdvertiseStringList, so GetPlayerAnnouncement
        /// shows the newest GM text first. Game-event announcements are built from a config
        /// template by id and appended to titleGameEventStringList. Other types are ignored, and no
        /// event is raised.
        /// </summary>
        private void OnPlayerAnnouncementNtf(PlayerAnnouncementNtf msg)
        {

            if (msg.Type == (int)AnnouncementType.GMAnnocement)
            {
                titleAdvertiseStringList.Insert(0, msg.Content);
            }
            else if (msg.Type == (int)AnnouncementType.GameEvent)
            {
                //get msg.Id content
                ConfSystemAnnouncement systemAnn = LogicDataHelper.ConfigDataLoader.GetSystemAnnouncement(msg.Id);
                if (systemAnn == null)
                {
                    Debug.LogError("OnPlayerAnnouncementNtf :: Not Find the id in config");
                    return;
                }
                string content = systemAnn.Content;
                // The template is filled with one to three server parameters through
                // string.Format, e.g. "{0} beat {1}" with "A" and "B" gives "A beat B". Any other
                // parameter count logs an error.
                int stringParamCount = msg.ExtraParam.Count;
                string temp = string.Empty;
                switch (stringParamCount)
                {
                    case 1:
                        temp = string.Format(content, msg.ExtraParam[0]);
                        break;
                    case 2:
                        temp = string.Format(content, msg.ExtraParam[0], msg.ExtraParam[1]);
                        break;
                    case 3:
                        temp = string.Format(content, msg.ExtraParam[0], msg.ExtraParam[1], msg.ExtraParam[2]);
                        break;
                    default:
                        Debug.LogError("SystemAnnouncement Fail");
                        break;
                }

                // When the list already holds more entries than the configured
                // TitleAdvertiseTextQueueLength, the oldest entry (index 0) is dropped before the
                // new text is appended.
                if (titleGameEventStringList.Count > LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.TitleAdvertiseTextQueueLength).Value)
                {
                    titleGameEventStringList.RemoveAt(0);
                }
                titleGameEventStringList.Add(temp);
            }
        }

        /// <summary>
        /// Takes one announcement per call: GM text first, then game-event text, each removed once
        /// returned. When both lists are empty, it returns the client-only default from config
        /// without consuming anything, so that text repeats until a server announcement arrives.
        /// </summary>
        public string GetPlayerAnnouncement()
        {
            string result = string.Empty;

            if (titleAdvertiseStringList.Count > 0)
            {
                result = titleAdvertiseStringList[0];
                titleAdvertiseStringList.RemoveAt(0);
            }
            else if (titleGameEventStringList.Count > 0)
            {

                result = titleGameEventStringList[0];
                titleGameEventStringList.RemoveAt(0);
            }
            else
            {
                //客户端默认公告，没有收到第一次服务器公告，此公告就一直维持
                result = LogicDataHelper.ConfigDataLoader.GetClientOnlySystemAnnouncement();
            }
            return result;
        }

        #endregion

        #region 每日签到模块

        /// <summary>
        /// Only this handler updates HasSignInToday; the reward ack below refreshes SigInInfoList
        /// alone.
        /// </summary>
        private void OnSignInfoAck(PlayerSignInfoAck ack)
        {
            //每日签到模块
            SigInInfoList = ack.SignInfo;
            HasSignInToday = ack.HasSignInToday;
            if (null != EventOnSignInInfoAck)
            {
                EventOnSignInInfoAck(ack);
            }
        }

        private void OnPlayerSignInRewardAck(PlayerSignInRewardAck ack)
        {
            SigInInfoList = ack.SignInfo;
            if (null != EventOnPlayerSignInRewardAck)
            {
                EventOnPlayerSignInRewardAck(ack);
            }
        }
        #endregion

        #region 每日任务

        /// <summary>
        /// Replaces the cached daily tasks and the bonus count with the message's values. The event
        /// carries no arguments, so listeners read DailyTaskInfoList and BonusTakenCount from the
        /// context.
        /// </summary>
        public void OnDailyTaskInfoAck(DailyTaskInfoAck msg)
        {
            DailyTaskInfoList.Clear();
            foreach (ProDailyTaskInfo dailyTaskInfo in msg.TaskInfo)
            {
                DailyTaskInfoList.Add(dailyTaskInfo);
            }
            BonusTakenCount = msg.BonusTaken;
            if (null != EventOnDailyTaskInfoAck)
            {
                EventOnDailyTaskInfoAck();
            }
        }

        /// <summary>
        /// Finds the cached task with the same Type and copies only HasRewarded; other fields and
        /// unmatched types are left as they were. The no-argument daily-task event fires even when
        /// nothing matched.
        /// </summary>
        public void UpdateDailyTaskSingleTaskInfo(ProDailyTaskInfo _taskInfo)
        {

            foreach (ProDailyTaskInfo singleTaskInfo in DailyTaskInfoList)
            {
                if (singleTaskInfo.Type == _taskInfo.Type)
                {
                    singleTaskInfo.HasRewarded = _taskInfo.HasRewarded;
                    break;
                }
            }
            if (null != EventOnDailyTaskInfoAck)
            {
                EventOnDailyTaskInfoAck();
            }
        }

        public void OnDailyTaskSingleRewardAck(DailyTaskSingleRewardAck msg)
        {
            if (null != EventOnDailyTaskSingleRewardAck)
            {
                if (msg.Result == (int)HandleResult.Success)
                {
                    UpdateDailyTaskSingleTaskInfo(msg.TaskInfo);
                }
                EventOnDailyTaskSingleRewardAck(msg);
            }
        }

        public void OnDailyTaskBonusBoxAck(DailyTaskBonusBoxAck msg)
        {
            // BonusTakenCount is stored whatever the result is.
            BonusTakenCount = msg.BonusTaken;

            if (null != EventOnDailyTaskBonusBoxAck)
            {
                EventOnDailyTaskBonusBoxAck(msg);
            }
        }
        #endregion

        #region 邮件系统
        /// <summary>
        /// A full brief list clears the new-mail flag and replaces MailBriefInfoDic, keyed by mail
        /// instance id. If an id is duplicated, the later entry overwrites the earlier one.
        /// </summary>
        public void OnMailBriefInfoAck(MailBriefListAck msg)
        {
            NewMailFlag = false;
            MailBriefInfoDic.Clear();
            foreach (ProMailBriefInfo ele in msg.MailList)
            {
                MailBriefInfoDic[ele.InstanceId] = ele;
            }
            if (null != EventOnMailBriefInfoAck)
            {
                EventOnMailBriefInfoAck();
            }
        }

        public void OnMailDetailInfoAck(MailDetailInfoAck msg)
        {
            if (null != EventOnMailDetailInfoAck)
            {
                EventOnMailDetailInfoAck(msg);
            }
        }

        public void OnMailAttachmentAck(MailAttachmentAck msg)
        {
            if (null != EventOnMailAttachmentAck)
            {
                EventOnMailAttachmentAck(msg);
            }
        }

        public void OnNewMailReceiveNtf(NewMailReceiveNtf msg)
        {
            // The flag stays true until the next OnMailBriefInfoAck clears it.
            NewMailFlag = true;
            if (null != EventOnNewMailReceiveNtf)
            {
                EventOnNewMailReceiveNtf();
            }
        }

        /// <summary>
        /// Marks a cached mail as read and removes it from MailBriefInfoDic when its config says
        /// DeleteAfterRead or its IsAttach is true. Unknown ids change nothing, but the state event
        /// fires either way.
        /// </summary>
        public void UpdateMailReadState(ulong instanceId)
        {
            if (MailBriefInfoDic.ContainsKey(instanceId))
            {
                MailBriefInfoDic[instanceId].IsRead = true;
                var mailInfo = LogicDataHelper.ConfigDataLoader.GetMailInfo(MailBriefInfoDic[instanceId].ConfigId);
                if (mailInfo.DeleteAfterRead || MailBriefInfoDic[instanceId].IsAttach == true)
                {
                    MailBriefInfoDic.Remove(instanceId);
                }
            }
            if (null != EventOnMailStateUpdate)
            {
                EventOnMailStateUpdate();
            }
        }
        #endregion

        #region 食堂模块
        public void OnMesshallInfoAck(MesshallInfoAck msg)
        {
            IsLunchFinished = msg.FinishedLunch;
            IsSupperFinished = msg.FinishedSupper;
            // Computes the midnight after the server's current date: a server time of 14:30 gives
            // 00:00 on the following day.
            NextDayZeroTime = CurrentServerTime.Date.AddDays(1);

            if (null != EventOnMesshallInfoAck)
            {
                EventOnMesshallInfoAck(msg);
            }
        }

        /// <summary>
        /// On success, each meal flag named in the ack is set to true; this handler never clears a
        /// flag.
        /// </summary>
        public void OnMesshallMealAck(MesshallMealAck msg)
        {
            if (msg.Result == 0)
            {
                if (msg.IsLunch)
                {
                    IsLunchFinished = true;
                }
                if (msg.IsSupper)
                {
                    IsSupperFinished = true;
                }
            }
            if (null != EventOnMesshallMealAck)
            {
                EventOnMesshallMealAck(msg);
            }
        }


        #endregion


        #region  充值活动模块

        /// <summary>
        /// Replaces the whole recharge-activity snapshot: the activity id, start and end times,
        /// running total and the gift box list that OnRechargeActiveGiftBoxOpenAck updates.
        /// </summary>
        public void OnRechargeActiveInfoAck(RechargeActiveInfoAck msg)
        {
            CurrentActiveId = msg.ActiveId;
            ActiveStartTime = msg.StartTime;
            ActiveEndTime = msg.EndTime;
            TotalRechargeNum = msg.RechargeTotalNum;
            ActiveGiftBoxInfoList = msg.GiftBoxList;

            if (null != EventOnRechargeActiveInfoAck)
            {
                EventOnRechargeActiveInfoAck(msg);
            }
        }

        /// <summary>
        /// On success, marks the first gift box whose AchieveNum equals the ack's threshold as
        /// opened. Boxes are matched by threshold, not by position.
        /// </summary>
        public void OnRechargeActiveGiftBoxOpenAck(RechargeActiveGiftBoxOpenAck msg)
        {
            if (msg.Result == 0)
            {
                foreach (RechargeActiveInfoAck.GiftBoxInfo giftBoxInfo in ActiveGiftBoxInfoList)
                {
                    if (giftBoxInfo.AchieveNum == msg.AchieveNum)
                    {
                        giftBoxInfo.IsOpen = true;
                        break;
                    }
                }
            }
            if (null != EventOnRechargeActiveGiftBoxOpenAck)
            {
                EventOnRechargeActiveGiftBoxOpenAck(msg);
            }
        }
	    
        #endregion
    }
}
