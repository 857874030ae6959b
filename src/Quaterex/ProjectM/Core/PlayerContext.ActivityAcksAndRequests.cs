/*
 * Copies the fields of activity reply messages (time-limited gacha, monthly VIP, level profit,
 * treasure hunt, user guide, coupon exchange) into the player context and builds and sends request
 * messages for cards, battle team slots, equipment, kongfu, items, gallery, shops, mall and PVE
 * levels. Each reply handler updates the stored state first and then raises the matching event, so
 * subscribers read values that are already current. Several handlers change state only when the
 * reply's Result is 0, but they raise their event whatever the result. The request methods fill a
 * Protocol message and pass it to _serverConnection.SendMessage; a failed send is only logged.
 * Some request methods also record their arguments in fields (card swap ids, unset requests, a
 * reform snapshot, the current instance and level) when they send.
 */
using Quaterex.ProjectM;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LibClient;
using System;
using System.Collections.Generic;

namespace Quaterex.ProjectM.Core
{
    public partial class PlayerContext : IClientEventHandler
    {
        #region PassCard

        /// <summary>
        /// Takes a full snapshot of the time-limited gacha activity, but only while the reply says
        /// the activity is open. When it is closed, only the open flag changes, and the old times,
        /// lists and counters stay as they were.
        /// </summary>
        public void OnTimeLimitedGachaInfoAck(Protocol.TimeLimitedGachaInfoAck msg)
        {
            this.IsTimeLimitedGachaOpen = msg.IsOpen;
            // When the activity is closed, this block is skipped, so the stale start and end times
            // and lists remain readable. Callers should check IsTimeLimitedGachaOpen before using
            // them.
            if (this.IsTimeLimitedGachaOpen)
            {
                this.TimeLimitedGachaStartTime = msg.StartTime;
                this.TimeLimitedGachaEndTime = msg.EndTime;

                // Clearing before copying makes the list mirror the message exactly. Without it,
                // each repeated info reply would append duplicates to the previous contents.
                this.TimeLimitedGachaCardList.Clear();
                foreach (var v in msg.SuperGachaCardList)
                {
                    this.TimeLimitedGachaCardList.Add(v);
                }

                this.TimeLimitedPlayerRank = msg.Rank;
                this.TimeLimitedPlayerScore = msg.Score;

                // The rank list is replaced, not merged, so ranks missing from this reply
                // disappear from the client view.
                this.TimeLimitedGachaRankList.Clear();
                foreach (var v in msg.RankList)
                {
                    this.TimeLimitedGachaRankList.Add(v);
                }

                // The message's BonusBox entries are what fill the score reward list; the two
                // names differ but refer to the same data.
                this.TimeLimitedGachaScoreRewardList.Clear();
                foreach (var v in msg.BonusBox)
                {
                    this.TimeLimitedGachaScoreRewardList.Add(v);
                }

                this.TimeLimitedGachaRewardDesc = msg.RankRewardDesc;
                this.TimeLimitedGachaSRBurstCount = msg.SuperRareGachaOutBurstCount;
                this.TimeLimitedGachaCountLeft = msg.GachaCountLeft;
                this.TimeLimitedGachaNextFreeCountAddTime = msg.FreeGachaCountAddNextTime;
            }
            // Raised whether or not the activity is open, after the state above is written.
            if (this.EventOnTimeLimitedGachaInfoAck != null)
            {
                this.EventOnTimeLimitedGachaInfoAck(msg);
            }
        }

        /// <summary>
        /// Handles the result of a draw. This is a partial refresh: the burst count, draws left,
        /// next free time, rank, score and rank list are updated, while the card list, score
        /// rewards, reward text and start and end times keep what the last info reply set.
        /// </summary>
        public void OnTimeLimitedGachaAck(Protocol.TimeLimitedGachaAck msg)
        {
            // Result 0 means success. Any other value leaves all gacha state untouched, but the
            // event below still fires so listeners can react to the failure code.
            if (msg.Result == 0)
            {
                this.TimeLimitedGachaSRBurstCount = msg.SuperRareGachaOutBurstCount;
                this.TimeLimitedGachaCountLeft = msg.GachaCountLeft;
                this.TimeLimitedGachaNextFreeCountAddTime = msg.FreeGachaCountAddNextTime;
                this.TimeLimitedPlayerRank = msg.Rank;
                this.TimeLimitedPlayerScore = msg.Score;

                this.TimeLimitedGachaRankList.Clear();
                foreach (var v in msg.RankList)
                {
                    this.TimeLimitedGachaRankList.Add(v);
                }
            }

            if (this.EventOnTimeLimitedGachaAck != null)
            {
                this.EventOnTimeLimitedGachaAck(msg);
            }
        }

        /// <summary>
        /// Keeps no state for score reward claims and only forwards the reply to subscribers.
        /// </summary>
        public void OnTimeLimitedScoreRewardAck(Protocol.TimeLimitedScoreRewardAck msg)
        {
            if (this.EventOnTimeLimitedScoreRewardAck != null)
            {
                this.EventOnTimeLimitedScoreRewardAck(msg);
            }
        }
        #endregion

        #region VIP
        /// <summary>
        /// Overwrites the monthly VIP state with no Result check: the expiry day count, the daily
        /// bonus list (cleared, then refilled in message order) and whether today's bonus was
        /// taken.
        /// </summary>
        public void OnMonthVIPInfoAck(Protocol.MonthVIPInfoAck msg)
        {
            this.MonthVIPExpireDayNum = msg.MonthVIPExpireDay;
            this.MonthVIPDailyBonus.Clear();
            foreach (var v in msg.Bonus)
            {
                this.MonthVIPDailyBonus.Add(v);
            }
            this.IsTodayMonthVIPBonusTaken = msg.IsTodayBounsTaken;

            if (this.EventOnMonthVIPInfoAck != null)
            {
                this.EventOnMonthVIPInfoAck(msg);
            }
        }

        /// <summary>
        /// On a successful claim, the bonus list is replaced from the reply. The taken flag is set
        /// locally instead of being read from the message.
        /// </summary>
        public void OnMonthVIPBonusAck(Protocol.MonthVIPBounusAck msg)
        {
            if (msg.Result == 0)
            {
                this.MonthVIPDailyBonus.Clear();

                foreach (var v in msg.Bonus)
                {
                    this.MonthVIPDailyBonus.Add(v);
                }

                // Marked taken here because a successful claim implies it. A failed claim leaves
                // the flag as the last info reply set it.
                this.IsTodayMonthVIPBonusTaken = true;
            }

            if (this.EventOnMonthVIPBonusAck != null)
            {
                this.EventOnMonthVIPBonusAck(msg);
            }
        }
        #endregion

        #region PlayerLevelProfit
        /// <summary>
        /// Rebuilds the level profit list from configuration. Each config index doubles as a bit
        /// position in ProfitTaken. State is 0 when bjLevel is below the entry's NeedLevel, 1 when
        /// the level is met and the bit is set, and 2 when the level is met but the bit is clear.
        /// Example: ProfitTaken 5 (binary 101), bjLevel 20, NeedLevel 10, 10, 10, 30 gives states
        /// 1, 2, 1, 0.
        /// </summary>
        public void OnPlayerLevelProfitInfoAck(Protocol.PlayerLevelProfitInfoAck msg)
        {
            this.BiaoJuProfitInfoList.Clear();
            // tempID serves both as the config lookup index and as the shift amount, so list
            // position, config index and bit position all stay equal.
            int tempID = 0;
            while (true)
            {
                // Iteration stops at the first index the loader returns null for. The config
                // entries must therefore be contiguous from 0, and any entry after a gap is never
                // listed.
                var confInfo = LogicData.LogicDataHelper.ConfigDataLoader.GetPlayerLevelProfitInfoByIndex(tempID);
                if (confInfo == null)
                {
                    break;
                }

                // Shifting right by the index and masking with 1 isolates that entry's bit. For
                // example, with ProfitTaken 5 and tempID 1, (5 >> 1) & 1 = 0.
                var takeState = (int)((msg.ProfitTaken >> tempID) & 1);
                // The level check comes first, so an entry still above the player's level shows
                // state 0 even if its taken bit happens to be set.
                if (bjLevel < confInfo.NeedLevel)
                {
                    this.BiaoJuProfitInfoList.Add(new PlayerLevelProfitInfo(confInfo, 0));
                }
                else
                {

                    if (takeState == 1)
                    {
                        this.BiaoJuProfitInfoList.Add(new PlayerLevelProfitInfo(confInfo, 1));
                    }
                    else
                    {
                        this.BiaoJuProfitInfoList.Add(new PlayerLevelProfitInfo(confInfo, 2));
                    };


                }

                tempID++;
            }

            if (this.EventOnPlayerLevelProfitInfoAck != null)
            {
                this.EventOnPlayerLevelProfitInfoAck(msg);
            }
        }

        /// <summary>
        /// Recomputes the states in place over the list built by the info reply, using the new
        /// ProfitTaken mask. The list's order stands for the bit index, so the list must already
        /// exist and be in config order; if no info reply has arrived, the list is empty and
        /// nothing changes.
        /// </summary>
        public void OnPlayerLevelProfitGetAck(Protocol.PlayerLevelProfitGetAck msg)
        {
            if (msg.Result == 0)
            {
                // Counts positions in step with the foreach, so the n-th list entry reads bit n,
                // the same mapping the info handler used when it built the list.
                int tempIndex = 0;
                foreach (PlayerLevelProfitInfo info in this.BiaoJuProfitInfoList)
                {

                    var takeState = (int)((msg.ProfitTaken >> tempIndex) & 1);
                    if (bjLevel < info.ProfitConfig.NeedLevel)
                    {
                        info.State = 0;
                    }
                    else
                    {
                        // Same three-state rule as the info handler: 1 if taken, 2 if available
                        // but not taken. Level-locked entries were set to 0 above.
                        info.State = takeState == 1 ? 1 : 2;
                    }
                    tempIndex++;
                }
            }

            if (this.EventOnPlayerLevelProfitGetAck != null)
            {
                this.EventOnPlayerLevelProfitGetAck(msg);
            }
        }
        #endregion

        #region TreasureHunt

        #region ServerCb

        /// <summary>
        /// 寻宝简单信息返回
        /// </summary>
        private void OnTreasureHuntBriefInfoAck(Protocol.TreasureHuntBriefInfoAck treasureHuntBriefInfoAck)
        {
            // An Id of 0 signals that no treasure hunt is active, so the context is reset instead
            // of being filled with times and reward data.
            if (treasureHuntBriefInfoAck.Id == 0)
            {
                _treasureHuntCtx.ClernContex();
            }
            else
            {
                // The DateTime(long) constructor reads the value as ticks (100-nanosecond units
                // since 0001-01-01), so the server must send tick counts, not Unix seconds.
                _treasureHuntCtx.StartTime = new DateTime(treasureHuntBriefInfoAck.StartTime);
                _treasureHuntCtx.EndTime = new DateTime(treasureHuntBriefInfoAck.EndTime); ;
                _treasureHuntCtx.RewardItemId = treasureHuntBriefInfoAck.RewardItemId;
                _treasureHuntCtx.RewardItemType = (Config.ItemType)treasureHuntBriefInfoAck.RewardItemType;
            }

            if (EventOnTreasureHuntBriefInfoAck != null)
            {
                this.EventOnTreasureHuntBriefInfoAck(treasureHuntBriefInfoAck);
            }
        }

        /// <summary>
        /// 寻宝详情返回
        /// </summary>
        private void OnTreasureHuntDetailInfoAck(Protocol.TreasureHuntDetailInfoAck treasureHuntDetailInfoAck)
        {
            // The update time is stamped before the null check, so it changes even when the
            // context is missing and nothing else is stored.
            LastTreasureHuntStepCtxUpdateTime = GameClient.instance.playerContext.CurrentServerTime;
            // A null context is treated as the activity not being open: an error is logged and no
            // state is written, but the detail event is still raised below.
            if (_treasureHuntCtx == null)
            {
                UnityEngine.Debug.LogError("TreasureHunt fail   Not Open");
            }
            else
            {
                _treasureHuntCtx.StartTime = new DateTime(treasureHuntDetailInfoAck.StartTime);
                _treasureHuntCtx.EndTime = new DateTime(treasureHuntDetailInfoAck.EndTime); ;
                _treasureHuntCtx.RewardItemId = treasureHuntDetailInfoAck.RewardItemId;
                _treasureHuntCtx.RewardItemType = (Config.ItemType)treasureHuntDetailInfoAck.RewardItemType;
                // LastTreasureStep receives the same step value, so the position reported by the
                // server is also kept outside the context.
                _treasureHuntCtx.CurrentStep = LastTreasureStep = treasureHuntDetailInfoAck.CurrentStep;
                _treasureHuntCtx.CurrentStep = treasureHuntDetailInfoAck.CurrentStep;
                _treasureHuntCtx.CurrentFood = treasureHuntDetailInfoAck.CurrentFood;
                // The board is rebuilt from scratch. Each checkerboard id is resolved to its
                // configuration entry, in message order, so StepList positions follow the server's
                // board layout.
                _treasureHuntCtx.StepList.Clear();
                foreach (int checkerId in treasureHuntDetailInfoAck.CheckerboardList)
                {
                    Config.ConfTreasureHuntCheckerboardInfo checkerInfo = LogicData.LogicDataHelper.ConfigDataLoader.GetTreasureHuntCheckerboardInfoById(checkerId);
                    _treasureHuntCtx.StepList.Add(checkerInfo);
                }
            }

            if (EventOnTreasureHuntDetailInfoAck != null)
            {
                this.EventOnTreasureHuntDetailInfoAck(treasureHuntDetailInfoAck);
            }
        }

        /// <summary>
        /// 寻宝移动返回
        /// </summary>
        private void OnTreasureHuntStepMoveAck(Protocol.TreasureHuntStepMoveAck treasureHuntStepMoveAck)
        {
            // On success, food and step always update. The board and its update time change only
            // when the reply carries a non-empty checkerboard list; otherwise the existing board
            // stays in place.
            if (treasureHuntStepMoveAck.Result == 0)
            {
                _treasureHuntCtx.CurrentFood = treasureHuntStepMoveAck.CurrentFood;
                _treasureHuntCtx.CurrentStep = treasureHuntStepMoveAck.CurrentStep;
                // Both a null list and an empty list mean no new board. Checking null first avoids
                // reading Count on a missing list.
                if (treasureHuntStepMoveAck.CheckerboardList != null && treasureHuntStepMoveAck.CheckerboardList.Count > 0)
                {
                    LastTreasureHuntStepCtxUpdateTime = GameClient.instance.playerContext.CurrentServerTime;
                    _treasureHuntCtx.StepList.Clear();
                    foreach (int checkerId in treasureHuntStepMoveAck.CheckerboardList)
                    {
                        Config.ConfTreasureHuntCheckerboardInfo checkerInfo = LogicData.LogicDataHelper.ConfigDataLoader.GetTreasureHuntCheckerboardInfoById(checkerId);
                        _treasureHuntCtx.StepList.Add(checkerInfo);
                    }
                }
            }

            if (EventOnTreasureHuntStepMoveAck != null)
            {
                this.EventOnTreasureHuntStepMoveAck(treasureHuntStepMoveAck);
            }
        }

        /// <summary>
        /// 寻宝宝物列表回调
        /// </summary>
        private void OnTreasureHuntItemListAck(Protocol.TreasureHuntItemListAck treasureHuntItemListAck)
        {
            // Keeps no local state for the treasure item list and passes the reply straight to
            // subscribers.
            if (EventOnTreasureHuntItemListAck != null)
            {
                this.EventOnTreasureHuntItemListAck(treasureHuntItemListAck);
            }
        }
        #endregion
        #endregion

        #region  User Guide
        /// <summary>
        /// Forwards the guide reply unchanged; no guide state is kept here.
        /// </summary>
        public void OnUserGuideAck(Protocol.UserGuideAck ack)
        {
            if (this.EventOnUserGuideAck != null)
            {
                this.EventOnUserGuideAck(ack);
            }
        }
        #endregion

        #region CouponExchange
        /// <summary>
        /// Forwards the coupon exchange result to listeners without storing anything.
        /// </summary>
        private void OnCouponExchangeAck(Protocol.CouponExchangeAck ack)
        {
            if (EventOnCouponExchangeAck != null)
            {
                EventOnCouponExchangeAck(ack);
            }
        }
        #endregion

        /// <summary>
        /// Sends a sell request for the given card instances. A null or empty list returns
        /// silently, with no message and no log.
        /// </summary>
        public void OnCardSell(List<ulong> cardInstanceId)
        {
            if (cardInstanceId != null && cardInstanceId.Count > 0)
            {
                Protocol.CardSellReq cardSellReq = new Protocol.CardSellReq();
                cardSellReq.CardInstanceId.AddRange(cardInstanceId);
                if (!this._serverConnection.SendMessage(cardSellReq))
                {
                    UnityEngine.Debug.LogError("PlayerContext SendMessage CardSellReq fail");
                }
            }
        }

        /// <summary>
        /// Sends one card's lock flag; the same request both locks and unlocks, chosen by isLock.
        /// </summary>
        public void OnCardSetLock(ulong cardInstanceId, bool isLock)
        {
            Protocol.CardSetLockReq cardSetLockReq = new Protocol.CardSetLockReq();
            cardSetLockReq.InstanceId = cardInstanceId;
            cardSetLockReq.IsLock = isLock;
            if (!this._serverConnection.SendMessage(cardSetLockReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage CardSetLockReq fail");
            }
        }

        /// <summary>
        /// The card id is sent as the fragment card id for the combine request.
        /// </summary>
        public void OnCardFragmentCombine(int cardId)
        {
            Protocol.CardFragmentCombineReq cardCombineReq = new Protocol.CardFragmentCombineReq();
            cardCombineReq.FragmentCardId = cardId;
            if (!this._serverConnection.SendMessage(cardCombineReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage CardFragmentCombineReq fail");
            }
        }

        /// <summary>
        /// isContinuous travels unchanged with the enhance request.
        /// </summary>
        public void OnCardEnhanceReq(ulong instanceId, bool isContinuous)
        {
            Protocol.CardEnhanceReq cardEnhanceReq = new Protocol.CardEnhanceReq();
            cardEnhanceReq.CardInstanceId = instanceId;
            cardEnhanceReq.IsContinuous = isContinuous;
            if (!this._serverConnection.SendMessage(cardEnhanceReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage CardEnhanceReq fail");
            }
        }

        /// <summary>
        /// Requests evolution for a single card instance.
        /// </summary>
        public void OnCardEvolutionReq(ulong instanceId)
        {
            Protocol.CardEvolutionReq cardEvolutionReq = new Protocol.CardEvolutionReq();
            cardEvolutionReq.CardInstanceId = instanceId;
            if (!this._serverConnection.SendMessage(cardEvolutionReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage CardEvolutionReq fail");
            }
        }

        /// <summary>
        /// Requests the over-fly operation for one card instance, identified by its instance id.
        /// </summary>
        public void OnCardOverFlyReq(ulong instanceId)
        {
            Protocol.CardOverFlyReq cardOverFlyReq = new Protocol.CardOverFlyReq();
            cardOverFlyReq.CardInstanceId = instanceId;
            if (!this._serverConnection.SendMessage(cardOverFlyReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage CardOverFlyReq fail");
            }
        }

        /// <summary>
        /// Decomposition is sent as a CardSacrificeReq carrying every listed instance id, in list
        /// order.
        /// </summary>
        public void OnCardDecomposeReq(List<ulong> cardList)
        {
            Protocol.CardSacrificeReq cardDecomposReq = new Protocol.CardSacrificeReq();
            cardDecomposReq.CardInstanceId.AddRange(cardList);
            if (!this._serverConnection.SendMessage(cardDecomposReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnCardDecomposeReq fail");
            }
        }

        /// <summary>
        /// Sends a rebirth request for one card instance.
        /// </summary>
        public void OnCardRebornReq(ulong instanceid)
        {
            Protocol.CardRebornReq req = new Protocol.CardRebornReq();
            req.CardInstanceId = instanceid;
            if (!this._serverConnection.SendMessage(req))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnCardRebornReq fail");
            }
        }

        /// <summary>
        /// The two purchases are independent flags in one request, so both can be bought at once.
        /// The request is sent even when both flags are false.
        /// </summary>
        public void OnStrengthEnergySupplementReq(bool strength, bool energy)
        {
            Protocol.StrengthEnergySupplementReq req = new Protocol.StrengthEnergySupplementReq();
            req.BuyEnergy = energy;
            req.BuyStrength = strength;
            if (!this._serverConnection.SendMessage(req))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnStrengthEnergySupplementReq fail");
            }
        }

        /// <summary>
        /// Besides sending the swap, records the leaving card, the entering card and the slot index
        /// in fields. They are written even if the send then fails.
        /// </summary>
        public void OnBattleTeamChangeCard(uint index, ulong srcCardInstanceId, ulong destCardInstanceId)
        {
            UnityEngine.Debug.Log("OnBattleTeamChangeCard");
            Protocol.BattleTeamChangeCardReq cardChangeReq = new Protocol.BattleTeamChangeCardReq();
            cardChangeReq.Index = index;
            cardChangeReq.LeaveCardInstanceId = srcCardInstanceId;
            cardChangeReq.EnterCardInstanceId = destCardInstanceId;
            this.leaveCardInstanceId = srcCardInstanceId;
            this.enterCardInstanceId = destCardInstanceId;
            this.teamLeaveSlotIndex = index;
            if (!this._serverConnection.SendMessage(cardChangeReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage BattleTeamChangeCardReq fail");
            }
        }

        /// <summary>
        /// Sends a whole formation. A null card list or grid list only logs an error and sends
        /// nothing. Card ids and team indexes are appended in their given order, and each grid cell
        /// is converted to a ProVector2D with the same X and Y.
        /// </summary>
        public void OnBattleTeamChangeFormation(List<ulong> battleTeamCardList, List<uint> battleTeamIndexList, List<BattleSimulater.Vector2D> battleGridList)
        {
            UnityEngine.Debug.Log("OnBattleTeamChangeFormation");
            if (battleTeamCardList == null || battleGridList == null)
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage input fail");
            }
            else
            {
                Protocol.CardEmbattleReq changeReq = new Protocol.CardEmbattleReq();
                changeReq.CardInstanceId.AddRange(battleTeamCardList);
                changeReq.BattleTeamIndex.AddRange(battleTeamIndexList);
                foreach (var item in battleGridList)
                {
                    // Each Vector2D is rebuilt as a protocol vector, because the request carries
                    // ProVector2D values rather than simulator types.
                    changeReq.CardGrid.Add(new Protocol.ProVector2D() { X = item.X, Y = item.Y });
                }
                if (!this._serverConnection.SendMessage(changeReq))
                {
                    UnityEngine.Debug.LogError("PlayerContext SendMessage OnBattleTeamChangeFormation fail");
                }
            }
        }

        /// <summary>
        /// Both indexes are cast from int to uint, so a negative value becomes a large number, for
        /// example -1 becomes 4294967295, rather than being rejected here.
        /// </summary>
        public void OnBattleTeamChangeKongfu(int slotIndex, int kongfuIndex, ulong gongfuInstanceId)
        {
            Protocol.KongfuSetReq changeReq = new Protocol.KongfuSetReq();
            changeReq.KongfuInsId = gongfuInstanceId;
            changeReq.KongfuSlotIndex = (uint)kongfuIndex;
            changeReq.BattleTeamSlotIndex = (uint)slotIndex;
            if (!this._serverConnection.SendMessage(changeReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnBattleTeamChangeKongfu fail");
            }
        }

        /// <summary>
        /// Same shape as the kongfu request: equipment instance id plus equipment slot and team
        /// slot, both cast to uint.
        /// </summary>
        public void OnBattleTeamChangeEquip(int slotIndex, int equipIndex, ulong equipInstanceId)
        {
            Protocol.EquipSetReq changeReq = new Protocol.EquipSetReq();
            changeReq.EquipInsId = equipInstanceId;
            changeReq.EquipSlotIndex = (uint)equipIndex;
            changeReq.BattleTeamSlotIndex = (uint)slotIndex;
            if (!this._serverConnection.SendMessage(changeReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnBattleTeamChangeEquip fail");
            }
        }

        /// <summary>
        /// Asks the server to equip the given team slot automatically; no item is chosen on the
        /// client side.
        /// </summary>
        public void OnAutoEquipReq(uint slotIndex)
        {
            Protocol.AutoEquipReq changeReq = new Protocol.AutoEquipReq();
            changeReq.BattleTeamSlotIndex = slotIndex;
            if (!this._serverConnection.SendMessage(changeReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnBattleTeamChangeEquip fail");
            }
        }

        /// <summary>
        /// The unset request object itself is kept in kongfuUnSet when it is sent, so the slot pair
        /// it names stays available in the class.
        /// </summary>
        public void OnBattleTeamKongfuUnSet(int slotIndex, int kongfuIndex)
        {
            Protocol.KongfuUnSetReq unSetReq = new Protocol.KongfuUnSetReq();
            unSetReq.KongfuSlotIndex = (uint)kongfuIndex;
            unSetReq.BattleTeamSlotIndex = (uint)slotIndex;
            this.kongfuUnSet = unSetReq;
            if (!this._serverConnection.SendMessage(unSetReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnBattleTeamKongfuUnSet fail");
            }
        }

        /// <summary>
        /// As with kongfu, the equipment unset request is kept in equipUnSet before sending.
        /// </summary>
        public void OnBattleTeamEquipUnSet(int battleTeamSlotIndex, int equipIndex)
        {
            Protocol.EquipUnSetReq unSetReq = new Protocol.EquipUnSetReq();
            unSetReq.EquipSlotIndex = (uint)equipIndex;
            unSetReq.BattleTeamSlotIndex = (uint)battleTeamSlotIndex;
            equipUnSet = unSetReq;
            if (!this._serverConnection.SendMessage(unSetReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnBattleTeamEquipUnSet fail");
            }
        }

        #region Equipment

        /// <summary>
        /// Sends every listed equipment instance id in one sell request.
        /// </summary>
        public void OnEquipSell(List<ulong> instanceIdList)
        {
            Protocol.EquipSellReq equipSellReq = new Protocol.EquipSellReq();
            equipSellReq.EquipInsIdList.AddRange(instanceIdList);
            if (!this._serverConnection.SendMessage(equipSellReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnEquipSell fail");
            }
        }

        /// <summary>
        /// Combines equipment fragments, identified by equipment id rather than by instance.
        /// </summary>
        public void OnEquipFragmentCombine(int equipId)
        {
            Protocol.EquipFragmentCombineReq fragCombineReq = new Protocol.EquipFragmentCombineReq();
            fragCombineReq.EquipId = equipId;
            if (!this._serverConnection.SendMessage(fragCombineReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnEquipFragmentCombine fail");
            }
        }

        /// <summary>
        /// isAuto is passed through to the enhance request unchanged.
        /// </summary>
        public void OnEquipEnhance(ulong equipInstanceId, bool isAuto)
        {
            Protocol.EquipEnhanceReq enhanceReq = new Protocol.EquipEnhanceReq();
            enhanceReq.EquipInsId = equipInstanceId;
            enhanceReq.IsAuto = isAuto;
            if (!this._serverConnection.SendMessage(enhanceReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnEquipEnhance fail");
            }
        }

        /// <summary>
        /// Sends all the listed equipment ids for decomposition in a single request.
        /// </summary>
        public void OnEquipDecompose(List<ulong> equipInstanceIdList)
        {
            Protocol.EquipDecomposeReq equipDecompose = new Protocol.EquipDecomposeReq();
            equipDecompose.EquipInsIdList.AddRange(equipInstanceIdList);
            if (!this._serverConnection.SendMessage(equipDecompose))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnEquipDecompose fail");
            }
        }

        /// <summary>
        /// reformCount is cast to uint. Before sending, currentEquipReformResult is set to a new
        /// ClientEquipInfo built from the entry in clientEquipDict for this instance, so the id
        /// must be present there.
        /// </summary>
        public void OnEquipReform(ulong equipInstanceId, int reformType, int reformCount)
        {
            Protocol.EquipReformReq reformReq = new Protocol.EquipReformReq();
            reformReq.EquipInsId = equipInstanceId;
            reformReq.ReformType = reformType;
            reformReq.ReformCount = (uint)reformCount;
            currentEquipReformResult = new ClientLogicData.ClientEquipInfo(clientEquipDict[equipInstanceId]);
            if (!this._serverConnection.SendMessage(reformReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnEquipReform fail");
            }
        }

        /// <summary>
        /// The save request carries no fields and names no equipment; it only asks to save the
        /// reform result.
        /// </summary>
        public void OnEquipReformSave()
        {
            Protocol.EquipReformSaveResultReq reformSaveReq = new Protocol.EquipReformSaveResultReq();
            if (!this._serverConnection.SendMessage(reformSaveReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnEquipReformSave fail");
            }
        }

        #endregion

        #region Kongfu

        /// <summary>
        /// Sends all listed kongfu instance ids for decomposition in one request.
        /// </summary>
        public void OnKongfuDecompose(List<ulong> kongfuList)
        {
            Protocol.KongfuDecomposeReq kongfuDecomposeReq = new Protocol.KongfuDecomposeReq();
            kongfuDecomposeReq.KongfuInsIdList.AddRange(kongfuList);
            if (!this._serverConnection.SendMessage(kongfuDecomposeReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnKongfuDecompose fail");
            }
        }

        /// <summary>
        /// The target instance is enhanced, and every id in costInstanceIdList is sent as material.
        /// </summary>
        public void OnKongfuEnhance(ulong targetInstanceId, List<ulong> costInstanceIdList)
        {
            Protocol.KongfuEnhanceReq kongfuEnhanceReq = new Protocol.KongfuEnhanceReq();
            kongfuEnhanceReq.KongfuInsId = targetInstanceId;
            kongfuEnhanceReq.MaterialInsId.AddRange(costInstanceIdList);
            if (!this._serverConnection.SendMessage(kongfuEnhanceReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage KongfuEnhanceReq fail");
            }
        }

        /// <summary>
        /// Stores the target in currReformKongfuInstanceId before sending, so the instance being
        /// reformed is recorded even if the send fails.
        /// </summary>
        public void OnKongfuReform(ulong targetInstanceId)
        {
            Protocol.KongfuReformReq kongfuReformReq = new Protocol.KongfuReformReq();
            kongfuReformReq.KongfuInsId = targetInstanceId;

            this.currReformKongfuInstanceId = targetInstanceId;
            if (!this._serverConnection.SendMessage(kongfuReformReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage KongfuReformReq fail");
            }
        }

        /// <summary>
        /// An empty request asking for the kongfu fragment list.
        /// </summary>
        public void OnKongfuFragmentListReq()
        {
            Protocol.KongfuFragmentListReq kongfuListReq = new Protocol.KongfuFragmentListReq();
            if (!this._serverConnection.SendMessage(kongfuListReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage KongfuFragmentListReq fail");
            }
        }

        /// <summary>
        /// Combines fragments for a kongfu, identified by its config id.
        /// </summary>
        public void OnKongfuFragmentCombineReq(int kongfuId)
        {
            Protocol.KongfuFragmentCombineReq kongfuCombineReq = new Protocol.KongfuFragmentCombineReq();
            kongfuCombineReq.KongfuId = kongfuId;
            if (!this._serverConnection.SendMessage(kongfuCombineReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage KongfuFragmentCombineReq fail");
            }
        }

        #endregion

        /// <summary>
        /// count is cast to uint, so a negative count wraps to a large value instead of failing
        /// here.
        /// </summary>
        public void OnItemUseReq(int itemId, int count)
        {
            Protocol.ItemUseReq itemUseReq = new Protocol.ItemUseReq();
            itemUseReq.ItemId = itemId;
            itemUseReq.ItemNum = (uint)count;
            if (!this._serverConnection.SendMessage(itemUseReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnItemUseReq fail");
            }
        }

        #region Gallery
        /// <summary>
        /// Requests gallery data; the request carries no parameters.
        /// </summary>
        public void OnGalleryInfoReq()
        {
            Protocol.GalleryInfoReq galleryInfoReq = new Protocol.GalleryInfoReq();
            if (!this._serverConnection.SendMessage(galleryInfoReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnGalleryInfoReq fail");
            }
        }
        #endregion

        #region PvpShop
        /// <summary>
        /// The generic ShopListReq is tagged with the PVP credit shop type. The card soul shop
        /// below reuses the same request with a different type.
        /// </summary>
        public void OnPvpCreditShopListReq()
        {
            Protocol.ShopListReq listReq = new Protocol.ShopListReq();
            listReq.ShopType = (int)Config.ShopType.ST_PvpCreditShop;
            if (!this._serverConnection.SendMessage(listReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnPvpShopListReq fail");
            }
        }

        /// <summary>
        /// A generic exchange request: the caller supplies the shop type, so this one method serves
        /// every shop. The item id and its index in the list are sent together.
        /// </summary>
        public void OnShopExchangeReq(int shopType, int shopItemId, int index, int exchangeCount)
        {
            Protocol.ShopExchangeReq exchangeReq = new Protocol.ShopExchangeReq();
            exchangeReq.ExchangeCount = exchangeCount;
            exchangeReq.ShopType = shopType;
            exchangeReq.ShopItemId = shopItemId;
            exchangeReq.ShopItemIndex = index;
            if (!this._serverConnection.SendMessage(exchangeReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage ShopExchangeReq fail");
            }
        }
        #endregion

        #region CardSoulShop

        /// <summary>
        /// Same ShopListReq as the PVP shop, but tagged as the card soul shop.
        /// </summary>
        public void OnCardSoulShopListReq()
        {
            Protocol.ShopListReq listReq = new Protocol.ShopListReq();
            listReq.ShopType = (int)Config.ShopType.ST_CardSoulShop;
            if (!this._serverConnection.SendMessage(listReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnCardSoulShopListReq fail");
            }
        }

        /// <summary>
        /// Each flag is sent as given; this method does not check that exactly one refresh payment
        /// is chosen.
        /// </summary>
        public void OnCardSoulShopListRefreshReq(bool useToken, bool useGold)
        {
            Protocol.ShopMysteryRefreshReq req = new Protocol.ShopMysteryRefreshReq();
            req.IsItemRefresh = useToken;
            req.IsGoldRefresh = useGold;
            if (!this._serverConnection.SendMessage(req))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnCardSoulShopListRefresh fail");
            }
        }
        #endregion

        #region Mall

        /// <summary>
        /// Requests the mall overview; no parameters are sent.
        /// </summary>
        public void OnMallInfoReq()
        {
            Protocol.MallInfoReq req = new Protocol.MallInfoReq();
            if (!this._serverConnection.SendMessage(req))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnMallInfoReq fail");
            }
        }

        /// <summary>
        /// Requests a recharge order serial; the request carries no fields.
        /// </summary>
        public void OnMallRechargeOrderSerialReq()
        {
            Protocol.MallRechargeOrderSerialReq req = new Protocol.MallRechargeOrderSerialReq();
            if (!this._serverConnection.SendMessage(req))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnMallRechargeOrderSerialReq fail");
            }
        }

        /// <summary>
        /// Sends the recharge entry id the player picked.
        /// </summary>
        public void OnMallRechargeReq(int id)
        {
            Protocol.MallRechargeReq req = new Protocol.MallRechargeReq();
            req.RechargeId = id;
            if (!this._serverConnection.SendMessage(req))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnMallRechargeReq fail");
            }
        }

        /// <summary>
        /// Remembers the requested category in MallItemTypeTemp before sending, then sends the
        /// enum's integer value.
        /// </summary>
        public void OnMallItemListReq(Config.MallItemType type)
        {
            this.MallItemTypeTemp = type;
            Protocol.MallItemListReq req = new Protocol.MallItemListReq();
            req.MallItemType = (int)type;
            if (!this._serverConnection.SendMessage(req))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnMallItemListReq fail");
            }
        }
        
        /// <summary>
        /// Sends a purchase of num units of one mall item.
        /// </summary>
        public void OnMallItemPurchaseReq(int mallItemID, int num)
        {
            Protocol.MallItemPurchaseReq req = new Protocol.MallItemPurchaseReq();
            req.MallItemId = mallItemID;
            req.PurchaseCount = (int)num;
            if (!this._serverConnection.SendMessage(req))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage OnMallItemListReq fail"); return;
            }
        }

        /// <summary>
        /// Linear search of MallItemList for the first entry with a matching MallItemID. It returns
        /// null when nothing matches or the list is empty.
        /// </summary>
        public ClientLogicData.ClientMallItemInfo GetClientMallItemInfoByMallID(int mallID)
        {
            foreach (var v in this.MallItemList)
            {
                if (v.MallItemID == mallID)
                {
                    return v;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup over MallGiftList, so gifts and ordinary items are searched separately by
        /// mall id.
        /// </summary>
        public ClientLogicData.ClientMallItemInfo GetClientMallGiftInfoFoMallID(int mallID)
        {
            foreach (var v in this.MallGiftList)
            {
                if (v.MallItemID == mallID)
                {
                    return v;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends a request the caller has already built, unchanged.
        /// </summary>
        public void OnMallGachaReq(Protocol.MallGachaReq req)
        {
            if (!this._serverConnection.SendMessage(req))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage ShopExchangeReq fail");
            }
        }

        #endregion


        #region PveInstance

        /// <summary>
        /// Only the level id goes into the start request. The instance id, difficulty and level id
        /// are then stored locally, even if the send failed.
        /// </summary>
        public void OnPveInstanceLevelStart(int instanceId, Config.InstanceDifficultType difficulty, ClientLogicData.ClientPveLevelInfo levelInfo)
        {
            Protocol.PVECommonFightStartReq startReq = new Protocol.PVECommonFightStartReq();
            startReq.LevelId = levelInfo.LevelId;
            if (!this._serverConnection.SendMessage(startReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage PVECommonFightStartReq fail");
            }

            this.currInstanceId = instanceId;
            this.currInstanceDifficulty = difficulty;
            this.currInstanceLevelId = levelInfo.LevelId;
        }

        /// <summary>
        /// Packs a finished PVE battle for server verification: the instance, level, difficulty and
        /// random seed, plus the winning team and every recorded player input. The inputs are sent
        /// in the order the simulation recorded them, so that order is part of the data.
        /// </summary>
        public void OnPveInstanceLevelComplete(int instanceId, Config.InstanceDifficultType difficulty, ClientLogicData.ClientPveLevelInfo levelInfo, BattleSimulater.PveBattleSimCtx simCtx)
        {
            #region 结果校验
            Protocol.PVECommonFightResultVerifyReq resultReq = new Protocol.PVECommonFightResultVerifyReq();
            resultReq.PveInstanceId = instanceId;
            resultReq.PveLevelId = levelInfo.LevelId;
            resultReq.InstanceDifficulty = (uint)difficulty;
            // The random seed goes with the inputs, so the battle can be re-run from the same
            // starting point using the recorded command list.
            resultReq.RandomSeed = simCtx.RandomSeed;

            resultReq.SimCtx = new Protocol.ProPveBattleSimCtx();
            resultReq.SimCtx.Result = simCtx.WinTeam;

            foreach (var v in simCtx.PlayerInputCmdList)
            {
                Protocol.ProPlayerInputCmd infoPlayerInput = new Protocol.ProPlayerInputCmd();
                infoPlayerInput.SrcActor = v.SrcActor;
                infoPlayerInput.Param = v.Param;
                infoPlayerInput.InputTime = v.InputTime;
                // The command type is sent as its string form, not as a number.
                infoPlayerInput.CmdType = v.CmdType.ToString();

                // Grid index and location are both copied into new protocol vectors, one field at
                // a time.
                infoPlayerInput.DestGridIndex = new Protocol.ProVector2D();
                infoPlayerInput.DestGridIndex.X = v.DestGridIndex.X;
                infoPlayerInput.DestGridIndex.Y = v.DestGridIndex.Y;

                infoPlayerInput.DestLocation = new Protocol.ProVector2D();
                infoPlayerInput.DestLocation.X = v.DestLocation.X;
                infoPlayerInput.DestLocation.Y = v.DestLocation.Y;
                resultReq.SimCtx.PlayerInput.Add(infoPlayerInput);
            }
            if (!this._serverConnection.SendMessage(resultReq))
            {
                UnityEngine.Debug.LogError("PlayerContext SendMessage PVECommonFightResultVerifyReq fail");
            }
            #endregion
        }
        #endregion
    }
}
