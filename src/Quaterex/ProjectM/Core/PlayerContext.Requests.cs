/*
 * Builds and sends the player's outgoing server requests and answers local questions about the
 * player's own state. Each request method fills one Protocol message from its arguments and hands
 * it to _serverConnection.SendMessage. A false return is only written to the Unity error log, and
 * the method then returns normally with no retry and no result for the caller. A few requests
 * first update PlayerContext fields, such as clearing new-record flags or remembering which
 * instance a refresh or sweep targets. The remaining methods combine shared fields (strength,
 * energy, VIP level, battle team cards, currencies) with tables from
 * LogicDataHelper.ConfigDataLoader to work out timers, remaining purchases, slot unlocks and
 * fragment drop lookups.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ClientLogicData;
using UnityEngine;

namespace Quaterex.ProjectM.Core
{
    public partial class PlayerContext : Quaterex.ProjectM.LibClient.IClientEventHandler
    {
        #region api
        /// <summary>
        /// Packs a finished PVE fight into a verify request. The request carries the random seed,
        /// every player input in the order it appears in PlayerInputCmdList, and the winning team,
        /// so the fight is described by its inputs and not only by its outcome.
        /// </summary>
        public void OnPveActiveFightResultVerify(int instanceId, int levelId, BattleSimulater.PveBattleSimCtx simCtx)
        {
            Protocol.PVEActiveFightResultVerifyReq req = new Protocol.PVEActiveFightResultVerifyReq();
            req.PveInstanceId = instanceId;
            req.PveLevelId = levelId;
            // The seed is copied unchanged. Together with the ordered input list, it is what
            // describes how the fight unfolded.
            req.RandomSeed = simCtx.RandomSeed;

            Protocol.ProPveBattleSimCtx proSimCtx = new Protocol.ProPveBattleSimCtx();
            // Each client command becomes a new ProPlayerInputCmd appended in loop order. An empty
            // input list still sends a valid request with no inputs.
            foreach (var simc in simCtx.PlayerInputCmdList)
            {
                var proSimc = new Protocol.ProPlayerInputCmd();
                // The command type goes over the wire as the enum member's name, produced by
                // ToString, rather than as its numeric value.
                proSimc.CmdType = simc.CmdType.ToString();
                // The grid index and location are copied field by field into fresh ProVector2D
                // objects. No reference to the client-side vectors is stored in the message.
                proSimc.DestGridIndex = new Protocol.ProVector2D() { X = simc.DestGridIndex.X, Y = simc.DestGridIndex.Y };
                proSimc.DestLocation = new Protocol.ProVector2D() { X = simc.DestLocation.X, Y = simc.DestLocation.Y };
                proSimc.InputTime = simc.InputTime;
                proSimc.Param = simc.Param;
                proSimc.SrcActor = simc.SrcActor;
                proSimCtx.PlayerInput.Add(proSimc);
            }
            // WinTeam is sent as the fight result, alongside the inputs that produced it.
            proSimCtx.Result = simCtx.WinTeam;
            req.SimCtx = proSimCtx;

            // A false return from SendMessage is only logged. The caller is not told, so any UI
            // waiting on a reply has to handle the case where none comes.
            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage PVEActiveFightResultVerifyReq fail");
            }
        }
        public void OnPVPDemoFightStart()
        {
            Protocol.PVPDemoFightStartReq req = new Protocol.PVPDemoFightStartReq();
            // The demo enemy id is fixed here and is not chosen by the caller.
            req.DemoEnemyId = 1;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage PVPDemoFightStartReq fail");
            }
        }
        /// <summary>
        /// Asks for the record list of one PVP fight type. The fight type is sent as its integer
        /// enum value.
        /// </summary>
        public void OnPVPRecordListReq(Config.PVPFightType fightType)
        {
            Protocol.PVPRecordListReq req = new Protocol.PVPRecordListReq();
            req.PVPFightType = (int)fightType;

            // The matching "new record" flag is cleared before sending, and stays cleared even if
            // the send fails. Fight types other than Arena and KongfuRob leave both flags
            // untouched.
            if (fightType == Config.PVPFightType.Arena)
            {
                IsExistNewArenaRecord = false;
            }
            else if (fightType == Config.PVPFightType.KongfuRob)
            {
                IsExistNewKongfuRobRecord = false;
            }

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage PVPRecordListReq fail");
            }
        }
        public void OnPVPRecordReplayReq(ulong instanceId)
        {
            Protocol.PVPRecordReplayReq req = new Protocol.PVPRecordReplayReq();
            req.InstanceId = instanceId;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage PVPRecordReplayReq fail");
            }
        }
        /// <summary>
        /// Claims a star bonus chest. Difficulty and box index arrive as int and are cast to uint,
        /// so a negative value wraps around; for example, -1 becomes 4294967295.
        /// </summary>
        public void OnInstanceChestRewardReq(int pveInstanceId, int difficulty, int boxIndex)
        {
            Protocol.InstanceChestRewardReq req = new Protocol.InstanceChestRewardReq();
            req.InstanceId = pveInstanceId;
            req.InstanceDifficulty = (uint)difficulty;
            req.StarBonusIndex = (uint)boxIndex;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage InstanceChestRewardReq fail");
            }
        }
        public void OnKongfuRobAvoidingFightReq()
        {
            Protocol.KongfuRobAvoidingFightReq req = new Protocol.KongfuRobAvoidingFightReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage KongfuRobAvoidingFightReq fail");
            }
        }
        /// <summary>
        /// Claims a winning-streak bonus box identified by boxIndex, which is passed through
        /// without checks.
        /// </summary>
        public void OnKongfuRobWinningStreakBonusReq(uint boxIndex)
        {
            Protocol.KongfuRobWinningStreakBonusReq req = new Protocol.KongfuRobWinningStreakBonusReq();
            req.BonusIndex = boxIndex;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage KongfuRobWinningStreakBonusReq fail");
            }
        }
        /// <summary>
        /// Requests the list of players who can be robbed for one fragment, identified by kongfu id
        /// and fragment index.
        /// </summary>
        public void OnKongfuRobPlayerListReq(int kongfuId, int kongfuFragmentIndex)
        {
            Protocol.KongfuRobPlayerListReq req = new Protocol.KongfuRobPlayerListReq();
            req.KongfuId = kongfuId;
            req.KongfuFragmentIndex = kongfuFragmentIndex;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage KongfuRobPlayerListReq fail");
            }
        }
        public void OnKongfuRobRefreshReq()
        {
            Protocol.KongfuRobRefreshReq req = new Protocol.KongfuRobRefreshReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage KongfuRobRefreshReq fail");
            }
        }
        /// <summary>
        /// Starts a rob fight against the opponent at the given position; only the index is sent,
        /// not a player id.
        /// </summary>
        public void OnKognfuRobPVPFightReq(uint opponentIndex)
        {
            Protocol.KognfuRobPVPFightReq req = new Protocol.KognfuRobPVPFightReq();
            req.Index = opponentIndex;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage KognfuRobPVPFightReq fail");
            }
        }

        /// <summary>
        /// Remembers the target instance, level and difficulty label in _currRefresh fields, then
        /// asks the server to refresh the challenge count for that level.
        /// </summary>
        public void OnInstanceChallengeRefreshReq(int instanceId, uint difficulty, int levelId)
        {
            // Difficulty 1 maps to "Easy" and 2 to "Hard". Every other value, including 0 and 3,
            // maps to "Hell". The numeric difficulty itself is what goes into the request.
            _currRefreshDifficulty = difficulty == 1 ? "Easy" : difficulty == 2 ? "Hard" : "Hell";
            _currRefreshInstanceId = instanceId;
            _currRefreshLevelId = levelId;

            Protocol.InstanceChallengeRefreshReq req = new Protocol.InstanceChallengeRefreshReq();
            req.InstanceDifficulty = difficulty;
            req.InstanceId = instanceId;
            req.LevelId = levelId;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage InstanceChallengeRefreshReq fail");
            }
        }

        /// <summary>
        /// Works like the challenge refresh above, but stores into separate _currSweep fields, so a
        /// refresh and a sweep can be pending without overwriting each other's target.
        /// </summary>
        public void OnInstanceSweepReq(int instanceId, uint difficulty, int levelId, uint sweepNum)
        {
            // Uses the same label mapping as the refresh: 1 is "Easy", 2 is "Hard", and anything
            // else is "Hell".
            _currSweepDifficulty = difficulty == 1 ? "Easy" : difficulty == 2 ? "Hard" : "Hell";
            _currSweepInstanceId = instanceId;
            _currSweepLevelId = levelId;

            Protocol.InstanceSweepReq req = new Protocol.InstanceSweepReq();
            req.InstanceDifficulty = difficulty;
            req.InstanceId = instanceId;
            req.LevelId = levelId;
            // The sweep count is forwarded as given. Nothing here checks it against the player's
            // remaining attempts or stamina.
            req.SweepCount = sweepNum;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage InstanceSweepReq fail");
            }
        }

        /// <summary>
        /// Does the same battle-context conversion as OnPveActiveFightResultVerify, and adds
        /// IsDefaultActive to say which activity the instance belongs to.
        /// </summary>
        public void OnJuxianzhuangFightResultVerifyReq(int instanceId, int levelId, BattleSimulater.PveBattleSimCtx simCtx, bool isDefaultInstance)
        {
            Protocol.JuxianzhuangFightResultVerifyReq req = new Protocol.JuxianzhuangFightResultVerifyReq();
            req.IsDefaultActive = isDefaultInstance;
            req.JuxianzhuangInstanceId = instanceId;
            req.PveLevelId = levelId;
            req.RandomSeed = simCtx.RandomSeed;

            Protocol.ProPveBattleSimCtx proSimCtx = new Protocol.ProPveBattleSimCtx();
            // Copies each player input in list order, with the command type sent as its enum name,
            // exactly as in the PVE verify request.
            foreach (var simc in simCtx.PlayerInputCmdList)
            {
                var proSimc = new Protocol.ProPlayerInputCmd();
                proSimc.CmdType = simc.CmdType.ToString();
                proSimc.DestGridIndex = new Protocol.ProVector2D() { X = simc.DestGridIndex.X, Y = simc.DestGridIndex.Y };
                proSimc.DestLocation = new Protocol.ProVector2D() { X = simc.DestLocation.X, Y = simc.DestLocation.Y };
                proSimc.InputTime = simc.InputTime;
                proSimc.Param = simc.Param;
                proSimc.SrcActor = simc.SrcActor;
                proSimCtx.PlayerInput.Add(proSimc);
            }
            proSimCtx.Result = simCtx.WinTeam;
            req.SimCtx = proSimCtx;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage JuxianzhuangFightResultVerifyReq fail");
            }
        }
        /// <summary>
        /// Refreshes the challenge count for either the default activity or the other one, chosen
        /// by isDefaultActive.
        /// </summary>
        public void OnJuxianzhuangChallengeNumRefreshReq(bool isDefaultActive)
        {
            Protocol.JuxianzhuangChallengeNumRefreshReq req = new Protocol.JuxianzhuangChallengeNumRefreshReq();
            req.IsDefaultActive = isDefaultActive;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage JuxianzhuangChallengeNumRefreshReq fail");
            }
        }
        /// <summary>
        /// Asks to sweep one level; the isDefaultActive flag selects the activity the instance id
        /// belongs to.
        /// </summary>
        public void OnJuxianzhuangSweepReq(int instanceId, int levelId, bool isDefaultActive)
        {
            Protocol.JuxianzhuangSweepReq req = new Protocol.JuxianzhuangSweepReq();
            req.InstanceId = instanceId;
            req.LevelId = levelId;
            req.IsDefaultActive = isDefaultActive;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage JuxianzhuangSweepReq fail");
            }
        }
        public void OnArenaInfoReq()
        {
            Protocol.ArenaInfoReq req = new Protocol.ArenaInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage ArenaInfoReq fail");
            }
        }
        /// <summary>
        /// Identifies the arena opponent by both user id string and rank, and sends them together
        /// in one request.
        /// </summary>
        public void OnArenaPVPFightReq(string enemyId, int enemyRank)
        {
            Protocol.ArenaPVPFightReq req = new Protocol.ArenaPVPFightReq();
            req.PlayerUserId = enemyId;
            req.Rank = enemyRank;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage ArenaPVPFightReq fail");
            }
        }
        public void OnArenaChallengeNumRefreshReq()
        {
            Protocol.ArenaChallengeNumRefreshReq req = new Protocol.ArenaChallengeNumRefreshReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage ArenaChallengeNumRefreshReq fail");
            }
        }
        public void OnArenaTopRankReq()
        {
            Protocol.ArenaTopRankReq req = new Protocol.ArenaTopRankReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage ArenaTopRankReq fail");
            }
        }
        /// <summary>
        /// Sends the index of the drop item the player picked after a PVP fight.
        /// </summary>
        public void OnPvpFightChooseDropItemReq(int _idx)
        {
            Protocol.PVPFightChooseDropItemReq req = new Protocol.PVPFightChooseDropItemReq();
            req.Index = _idx;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage PVPFightChooseDropItemReq fail");
            }
        }
        public void OnJuxianzhuangActiveInfoReq()
        {
            Protocol.JuxianzhuangActiveInfoReq req = new Protocol.JuxianzhuangActiveInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage JuxianzhuangActiveInfoReq fail");
            }
        }
        public void OnActiveInstanceReq()
        {
            Protocol.ActiveInstanceInfoReq req = new Protocol.ActiveInstanceInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage ActiveInstanceInfoReq fail");
            }
        }
        public void OnSignInReq()
        {
            Protocol.PlayerSignInfoReq req = new Protocol.PlayerSignInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage OnSignInReq fail");
            }
        }
        public void OnSignInRewardReq()
        {
            Protocol.PlayerSignInRewardReq req = new Protocol.PlayerSignInRewardReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage OnSignInRewardReq fail");
            }
        }
        public void OnDailyTaskInfoReq()
        {
            Protocol.DailyTaskInfoReq req = new Protocol.DailyTaskInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage DailyTaskInfoReq fail");
            }
        }
        /// <summary>
        /// Claims the reward for one daily task type, which is passed through as an int.
        /// </summary>
        public void OnDailyTaskSingleRewardReq(int type)
        {
            Protocol.DailyTaskSingleRewardReq req = new Protocol.DailyTaskSingleRewardReq();
            req.Type = type;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage DailyTaskSingleRewardReq fail");
            }
        }
        /// <summary>
        /// Opens a daily task bonus box identified by its index.
        /// </summary>
        public void OnDailyTaskBonusBoxReq(int idx)
        {
            Protocol.DailyTaskBonusBoxReq req = new Protocol.DailyTaskBonusBoxReq();
            req.BoxIndex = idx;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage DailyTaskBonusBoxReq fail");
            }
        }

        public void OnMailBriefListReq()
        {
            Protocol.MailBriefListReq req = new Protocol.MailBriefListReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage MailBriefListReq fail");
            }
        }
        /// <summary>
        /// Fetches one mail's full content by its 64-bit instance id, as returned in the brief
        /// list.
        /// </summary>
        public void OnMailDetailInfoReq(ulong _instanceId)
        {
            Protocol.MailDetailInfoReq req = new Protocol.MailDetailInfoReq();
            req.InstanceId = _instanceId;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage MailDetailInfoReq fail");
            }
        }
        /// <summary>
        /// Claims the attachment of one mail, identified by the same instance id used for its
        /// details.
        /// </summary>
        public void OnMailAttachmentReq(ulong _instanceId)
        {
            Protocol.MailAttachmentReq req = new Protocol.MailAttachmentReq();
            req.InstanceId = _instanceId;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage MailAttachmentReq fail");
            }
        }
        public void OnMesshallInfoReq()
        {
            Protocol.MesshallInfoReq req = new Protocol.MesshallInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage MesshallInfoReq fail");
            }
        }
        /// <summary>
        /// The boolean picks the lunch meal when true and the other meal when false.
        /// </summary>
        public void OnMesshallHaveMealReq(bool _isLunch)
        {
            Protocol.MesshallMealReq req = new Protocol.MesshallMealReq();
            req.IsLunch = _isLunch;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage MesshallMealReq fail");
            }
        }

        public void OnRechargeActiveInfoReq()
        {
            Protocol.RechargeActiveInfoReq req = new Protocol.RechargeActiveInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage RechargeActiveInfoReq fail");
            }
        }
        /// <summary>
        /// Opens the recharge gift box that belongs to the given achieve number.
        /// </summary>
        public void OnRechargeActiveInfoGiftBoxOpenReq(int _achieveNum)
        {
            Protocol.RechargeActiveGiftBoxOpenReq req = new Protocol.RechargeActiveGiftBoxOpenReq();
            req.AchieveNum = _achieveNum;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage RechargeActiveGiftBoxOpenReq fail");
            }
        }

        public void OnTimeLimitedGachaInfoReq()
        {
            Protocol.TimeLimitedGachaInfoReq req = new Protocol.TimeLimitedGachaInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage TimeLimitedGachaInfoReq fail");
            }
        }
        /// <summary>
        /// The flag selects a continuous draw instead of a single draw within the same request
        /// type.
        /// </summary>
        public void OnTimeLimitedGachaReq(bool _isContinuousGacha)
        {
            Protocol.TimeLimitedGachaReq req = new Protocol.TimeLimitedGachaReq();
            req.IsContinuousGacha = _isContinuousGacha;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage TimeLimitedGachaReq fail");
            }
        }

        /// <summary>
        /// Claims the score reward at the given index.
        /// </summary>
        public void OnTimeLimitedScoreRewardReq(int _idx)
        {
            Protocol.TimeLimitedScoreRewardReq req = new Protocol.TimeLimitedScoreRewardReq();
            req.RewardIndex = _idx;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage TimeLimitedScoreRewardReq fail");
            }
        }

        public void OnMonthVIPInfoReq()
        {
            Protocol.MonthVIPInfoReq req = new Protocol.MonthVIPInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage MonthVIPInfoReq fail");
            }
        }
        public void OnMonthVIPBonusReq()
        {
            Protocol.MonthVIPBounusReq req = new Protocol.MonthVIPBounusReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage MonthVIPBounusReq fail");
            }
        }

        public void OnPlayerLevelProfitInfoReq()
        {
            Protocol.PlayerLevelProfitInfoReq req = new Protocol.PlayerLevelProfitInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage PlayerLevelProfitInfoReq fail");
            }
        }

        /// <summary>
        /// Claims the level profit entry at the given index.
        /// </summary>
        public void OnPlayerLevelProfitGetReq(int index)
        {
            Protocol.PlayerLevelProfitGetReq req = new Protocol.PlayerLevelProfitGetReq();
            req.Index = index;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage PlayerLevelProfitGetReq fail");
            }
        }


        public void OnTreasureHuntBriefInfoReq()
        {
            Protocol.TreasureHuntBriefInfoReq req = new Protocol.TreasureHuntBriefInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage TreasureHuntBriefInfoReq fail");
            }
        }
        public void OnTreasureHuntDetailInfoReq()
        {
            Protocol.TreasureHuntDetailInfoReq req = new Protocol.TreasureHuntDetailInfoReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage TreasureHuntDetailInfoReq fail");
            }
        }
        /// <summary>
        /// Sends how many steps to move on the treasure hunt board.
        /// </summary>
        public void OnTreasureHuntStepMoveReq(int moveCount)
        {
            Protocol.TreasureHuntStepMoveReq req = new Protocol.TreasureHuntStepMoveReq();
            req.StepMoveNum = moveCount;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage TreasureHuntStepMoveReq fail");
            }
        }
        /// <summary>
        /// Unlike its neighbours, this request method has no On prefix in its name.
        /// </summary>
        public void TreasureHuntItemListReq()
        {
            Protocol.TreasureHuntItemListReq req = new Protocol.TreasureHuntItemListReq();

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage TreasureHuntStepMoveReq fail");
            }
        }

        public void OnUserGuideReq(int userGuideId)
        {
            Protocol.UserGuideReq req = new Protocol.UserGuideReq();
            req.UserGuideId = userGuideId;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage UserGuideReq fail");
            }
        }

        /// <summary>
        /// The needItem flag is sent along with the new name; the name itself is passed through
        /// untrimmed.
        /// </summary>
        public void OnPlayerNameChangeReq(string newName,bool needItem)
        {
             Protocol.PlayerNameChangeReq req = new Protocol.PlayerNameChangeReq();
             req.Name = newName;
             req.NeedItem = needItem;

             if (!_serverConnection.SendMessage(req))
             {
                 Debug.LogError("PlayerContext SendMessage PlayerNameChangeReq fail");
             }
        }
		
		/// <summary>
		/// The coupon text goes out exactly as typed, with no trimming or case change.
		/// </summary>
		public void OnCouponExchangeReq(string couponString)
        {
            Protocol.CouponExchangeReq req = new Protocol.CouponExchangeReq();
            req.Code = couponString;

            if (!_serverConnection.SendMessage(req))
            {
                Debug.LogError("PlayerContext SendMessage CouponExchangeReq fail");
            }
        }
        #endregion api

        #region protected

        /// <summary>
        /// Builds reverse lookups from fragment item id to every PVE level that can drop it. It
        /// walks every instance, each of its difficulty lists, each level in sorted order, and both
        /// the normal and boss drop lists of that level. Nothing here clears CardFragmentDropDict
        /// or EquipFragmentDropDict, so each call appends on top of existing entries.
        /// </summary>
        protected void FillDropInfoData()
        {
            foreach (var confpveInstanceInfo in LogicDataHelper.ConfigDataLoader.GetPveInstanceInfoMap())
            {
                // i is the position in InstanceDifficultList, not a difficulty number. It is
                // stored as difficultyId, so the first list gives 0, the second 1, and so on.
                for (int i = 0; i < confpveInstanceInfo.Value.InstanceDifficultList.Count; i++)
                {
                    ConfPveLevelListInfo confPveLevelListInfo = LogicDataHelper.ConfigDataLoader.GetPveLevelListInfo(confpveInstanceInfo.Value.InstanceDifficultList[i]);
                    foreach (var levelInfo in confPveLevelListInfo.SortLevelList)
                    {
                        ConfPveLevelInfo confPveLevelInfo = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(levelInfo);
                        // Normal drops come first. A fragment listed in both the normal and boss
                        // lists of one level gets two entries.
                        foreach (var item in confPveLevelInfo.ItemDropList)
                        {
                            switch (item.Type)
                            {
                                case ItemType.CardFragment:
                                    // A list is created the first time an item id is seen. Later
                                    // levels dropping the same fragment append to that list in
                                    // walk order.
                                    if (!CardFragmentDropDict.ContainsKey(item.Id))
                                    {
                                        CardFragmentDropDict.Add(item.Id, new List<FragmentDropInfo>());
                                    }
                                    FragmentDropInfo fragmentDropInfo0 = new FragmentDropInfo();
                                    fragmentDropInfo0.difficultyId = i;
                                    fragmentDropInfo0.ItemId = item.Id;
                                    fragmentDropInfo0.ItemType = item.Type;
                                    fragmentDropInfo0.PveInstanceId = confpveInstanceInfo.Value.InstanceId;
                                    fragmentDropInfo0.PveLevelId = levelInfo;
                                    CardFragmentDropDict[item.Id].Add(fragmentDropInfo0);
                                    break;
                                case ItemType.EquipFragment:
                                    if (!EquipFragmentDropDict.ContainsKey(item.Id))
                                    {
                                        EquipFragmentDropDict.Add(item.Id, new List<FragmentDropInfo>());
                                    }
                                    FragmentDropInfo fragmentDropInfo1 = new FragmentDropInfo();
                                    fragmentDropInfo1.difficultyId = i;
                                    fragmentDropInfo1.ItemId = item.Id;
                                    fragmentDropInfo1.ItemType = item.Type;
                                    fragmentDropInfo1.PveInstanceId = confpveInstanceInfo.Value.InstanceId;
                                    fragmentDropInfo1.PveLevelId = levelInfo;
                                    EquipFragmentDropDict[item.Id].Add(fragmentDropInfo1);
                                    break;
                                // Item types other than card and equip fragments are skipped and
                                // do not appear in either dictionary.
                                default:
                                    break;
                            }
                        }
                        // Boss drops are indexed with the same fields as normal drops. Nothing in
                        // an entry marks it as a boss drop.
                        foreach (var item in confPveLevelInfo.BossItemDropList)
                        {
                            switch (item.Type)
                            {
                                case ItemType.CardFragment:
                                    if (!CardFragmentDropDict.ContainsKey(item.Id))
                                    {
                                        CardFragmentDropDict.Add(item.Id, new List<FragmentDropInfo>());
                                    }
                                    FragmentDropInfo fragmentDropInfo0 = new FragmentDropInfo();
                                    fragmentDropInfo0.difficultyId = i;
                                    fragmentDropInfo0.ItemId = item.Id;
                                    fragmentDropInfo0.ItemType = item.Type;
                                    fragmentDropInfo0.PveInstanceId = confpveInstanceInfo.Value.InstanceId;
                                    fragmentDropInfo0.PveLevelId = levelInfo;
                                    CardFragmentDropDict[item.Id].Add(fragmentDropInfo0);
                                    break;
                                case ItemType.EquipFragment:
                                    if (!EquipFragmentDropDict.ContainsKey(item.Id))
                                    {
                                        EquipFragmentDropDict.Add(item.Id, new List<FragmentDropInfo>());
                                    }
                                    FragmentDropInfo fragmentDropInfo1 = new FragmentDropInfo();
                                    fragmentDropInfo1.difficultyId = i;
                                    fragmentDropInfo1.ItemId = item.Id;
                                    fragmentDropInfo1.ItemType = item.Type;
                                    fragmentDropInfo1.PveInstanceId = confpveInstanceInfo.Value.InstanceId;
                                    fragmentDropInfo1.PveLevelId = levelInfo;
                                    EquipFragmentDropDict[item.Id].Add(fragmentDropInfo1);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Adds the wait for the remaining points to the time until the next point. For example,
        /// with strengthMax 100, strength 90 and strengthCD 300, it adds 9 × 300 = 2700 seconds to
        /// GetStrengthIncTimeDateTime.
        /// </summary>
        public DateTime GetStrengthFullTime()
        {
            // The minus one is there because the next point is already covered by the increment
            // timer, so only the points after it are counted here.
            int deltaTime = (strengthMax - strength - 1) * strengthCD;
            // When strength is at or above max, the product is zero or negative and is clamped to
            // 0, leaving just the increment time.
            if (deltaTime <= 0) { deltaTime = 0; }
            return GetStrengthIncTimeDateTime().AddSeconds(deltaTime);
        }

        /// <summary>
        /// Returns the wait until the next strength point in the time-of-day part of a DateTime.
        /// The remaining TimeSpan is formatted as text and parsed back.
        /// </summary>
        public DateTime GetStrengthIncTimeDateTime()
        {
            DateTime delta = new DateTime();
            // If the increment time has already passed, delta stays at the default DateTime.
            if (strengthIncTime > CurrentServerTime)
            {
                delta = Convert.ToDateTime((strengthIncTime - CurrentServerTime).ToString());
            }

            // Full strength overrides any countdown with a parsed midnight value, so the
            // time-of-day part is always zero in that case.
            if (strengthMax <= strength)
            {
                delta = DateTime.Parse("00:00:00");
            }

            return delta;
        }
        
        /// <summary>
        /// Uses the same formula as GetStrengthFullTime but with the energy fields. For example,
        /// energyMax 60, energy 58 and energyCD 360 give 1 × 360 seconds after the next increment.
        /// </summary>
        public DateTime GetEnergyFullTime()
        {
            int deltaTime = (energyMax - energy - 1) * energyCD;
            if (deltaTime <= 0) { deltaTime = 0; }
            return GetEnergyIncTimeDateTime().AddSeconds(deltaTime);
        }

        public DateTime GetEnergyIncTimeDateTime()
        {
            DateTime delta = new DateTime();
            if (energyIncTime > CurrentServerTime)
            {
                delta = Convert.ToDateTime((energyIncTime - CurrentServerTime).ToString());
            }

            // Energy at or above max forces the zero time-of-day result, just as full strength
            // does.
            if (energyMax-energy <= 0)
            {
                delta = DateTime.Parse("00:00:00");
            }

            return delta;
        }

        /// <summary>
        /// Remaining strength purchases equal the VIP level's allowance minus purchases already
        /// made, clamped at zero. For example, an allowance of 5 with 2 used gives 3, and 6 used
        /// gives 0.
        /// </summary>
        public int GetReleaseStrengthSupplementCount()
        {
            ConfVIPPrivilege viplevelInfo = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(VIPLevel);
            return viplevelInfo.StrengthSupplementCount > strengthSupplementCount ? viplevelInfo.StrengthSupplementCount - strengthSupplementCount : 0;
        }

        public int GetStrengthSupplementCost()
        {
            // Prices come from the row for the next purchase, so with 2 already bought the row for
            // purchase 3 is read.
            ConfStrengthEnergySupplement strengthSupplementInfo = LogicDataHelper.ConfigDataLoader.GetStrengthEnergySupplement(strengthSupplementCount + 1);
            return strengthSupplementInfo.StrengthSupplementCost;
        }

        public int GetReleaseEnergySupplementCount()
        {
            ConfVIPPrivilege viplevelInfo = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(VIPLevel);
            return viplevelInfo.EnergySupplementCount > energySupplementCount ? viplevelInfo.EnergySupplementCount - energySupplementCount : 0;
        }

        /// <summary>
        /// Reads the same supplement table as strength, keyed by the next energy purchase number,
        /// and takes the energy cost column.
        /// </summary>
        public int GetEnergySupplementCost()
        {
            ConfStrengthEnergySupplement strengthSupplementInfo = LogicDataHelper.ConfigDataLoader.GetStrengthEnergySupplement(energySupplementCount + 1);
            return strengthSupplementInfo.EnergySupplementCost;
        }

        /// <summary>
        /// Only changes the local field. No rename request is sent from here.
        /// </summary>
        public void SetBjName(string name)
        {
            bjName = name;
        }

        /// <summary>
        /// A slot at or past the end of battleTeamCardList returns null instead of throwing, so
        /// callers can probe slots that have no card.
        /// </summary>
        public ConfCardPictureInfo GetCardPictureInfo(int slot)
        {
            if (slot >= battleTeamCardList.Count)
            {
                return null;
            }
            return battleTeamCardList[slot].confCardPictureInfo;
        }

        /// <summary>
        /// Rebuilds fightPower from scratch as the sum of Power across battleTeamCardList, so it
        /// has to be rerun after the team changes.
        /// </summary>
        public void RecalcFightPower()
        {
            fightPower = 0;
            foreach (var c in battleTeamCardList)
            {
                fightPower += c.Power;
            }
        }

        /// <summary>
        /// 地下主城战队界面，左侧战队位置解锁拉取数据
        /// index 战队栏位置
        /// </summary>
        public bool IsBattleTeamSlotUnlocked(int index)
        {
            // The index is cast to ushort for the config lookup. The slot counts as unlocked when
            // its required player level is at or below bjLevel.
            ConfBattleTeamSlotUnlock confBattleTeamSlotUnlock = LogicDataHelper.ConfigDataLoader.GetBattleTeamSlotUnlock((ushort)index);
            return confBattleTeamSlotUnlock.UnlockPlayerLevel <= bjLevel;
        }

        #region 为英雄大厅服务
        /// <summary>
        /// Linear search that returns the first card whose BattleTeamSlotIndex matches, skipping
        /// null entries. It returns null when no card matches.
        /// </summary>
        public ClientCardInfo GetCardInfoByBattleTeamIndex(int index)
        {
            foreach (var c in battleTeamCardList)
            {
                if (c == null) { continue; }
                if (c.BattleTeamSlotIndex == index)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a battle team card by instance id, with the same null skipping and first-match
        /// rule as the slot lookup.
        /// </summary>
        public ClientCardInfo GetCardInfoByInstanceIdInBattleTeamIndex(ulong cardInstanceId)
        {
            foreach (var c in battleTeamCardList)
            {
                if (c == null) { continue; }
                if (c.CardInstanceId == cardInstanceId)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the leading unlocked fighting slots and never reports fewer than 1. For example,
        /// if slots 0, 1 and 2 unlock at levels 1, 5 and 10 and bjLevel is 7, the loop sets res to
        /// 1, then 2, then stops at slot 2.
        /// </summary>
        public int BattleTeamFightingCurrCountMax 
        {
            get
            {
                int res = 1;

                for (int i = 0; i < ConstDefine.BattleTeamFightingCount; i++)
                {
                    ConfBattleTeamSlotUnlock confSlot = LogicDataHelper.ConfigDataLoader.GetBattleTeamSlotUnlock(i);
                    //栏位解锁的终点没有配置，则解锁终点后的栏位 null
                    if (confSlot != null && confSlot.UnlockPlayerLevel <= bjLevel)
                    {
                        res = i + 1;
                    }
                    else
                    {
                        // The loop stops at the first locked slot, so a later slot with a lower
                        // unlock level is never counted.
                        break;
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Counts team cards that sit in fighting slots. Null entries and cards with
        /// BattleTeamSlotIndex above 4 are not counted.
        /// </summary>
        public int GetBattleTeamFightingCurrCount()
        {
            int res = 0;

            foreach (var c in battleTeamCardList)
            {
                if (c == null || c.BattleTeamSlotIndex > 4) 
                { continue; }
                res++;
            }

            return res;
        }
        #endregion 为英雄大厅服务

        #region 整体通用方法
        /// <summary>
        /// A currency type missing from currencyDict reads as 0, the same value as an explicit zero
        /// balance.
        /// </summary>
        public int GetCurrencyValue(int type)
        {
            int value = 0;

            if (currencyDict.TryGetValue(type, out value))
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// The indexer adds the type if it is new and overwrites it otherwise; the value is stored
        /// as given.
        /// </summary>
        public void SetCurrencyValue(int type, int value)
        {
            currencyDict[type] = value;
        }
        #endregion

        /// <summary>
        /// Returns true when the given time is earlier than the last battle team update, meaning a
        /// view built at that time is older than the current team data.
        /// </summary>
        public bool IsBattleTeamUpdate(System.DateTime time)
        {
            return time < LastBattleTeamInfoUpdateTime;
        }
        #endregion
    }
}
