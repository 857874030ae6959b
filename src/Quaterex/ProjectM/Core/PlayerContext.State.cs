/*
 * Holds the client-side player state and turns it into values the UI shows: currencies,
 * regenerating stats, arena and instance counters, mall and activity data, and the red-dot badges
 * built from them. Static helpers resolve a drop or item type and id into an icon path, a name and
 * a description by reading config tables. The HasNewTag_ methods mostly combine a function-level
 * gate read from config with counters held here. Tick is meant to be called repeatedly; at most
 * once per second it re-estimates server time, regenerates strength, energy, shop refreshes and
 * free gacha draws, and rebuilds the gacha countdown strings. Many caps and intervals are read
 * from config on every access rather than stored, so they follow VIP level or config changes at
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.LibClient;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ClientLogicData;


namespace Quaterex.ProjectM.Core
{
    public partial class PlayerContext : IClientEventHandler
    {
        #region properties
        /// <summary>
        /// Remaining refreshes are the VIP level's allowance minus the refreshes already used,
        /// clamped at zero. For example, an allowance of 5 with 2 used gives 3, and 7 used gives 0
        /// rather than -2.
        /// </summary>
        public int GetReleaseArenaRefreshCount()
        {
            ConfVIPPrivilege vipPrivilege = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(VIPLevel);
            return vipPrivilege.ArenaChallengeRefreshCount > arenaRefreshChallengeCount
                ? vipPrivilege.ArenaChallengeRefreshCount - arenaRefreshChallengeCount
                : 0;
        }

        /// <summary>
        /// The used-refresh count is the index into the VIP level's cost array, so the first
        /// refresh costs element 0, the second costs element 1, and so on. The array needs an entry
        /// for every count the player can reach.
        /// </summary>
        public int GetArenaRefreshCost()
        {
            ConfVIPPrivilege vipPrivilege = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(VIPLevel);
            return vipPrivilege.ArenaChallengeRefreshCost[arenaRefreshChallengeCount];
        }

        /// <summary>
        /// 共通掉落格式解析全部
        /// </summary>
        /// <param name="_dropItemInfo"></param>
        /// <param name="_atlasInfo"></param>
        /// <param name="_itemName"></param>
        /// <param name="_isFragment">表示是否碎片</param>
        /// <returns></returns>
        public static bool GetDetailFromDropItemInfo(ProDropItemInfo _dropItemInfo, out string _atlasInfo, out string _itemName, ref bool _isFragment)
        {
            // Passes a scratch local for the description, so callers that only need an icon and a
            // name share the full lookup below.
            string des;
            return GetDetailFromDropItemInfo(_dropItemInfo, out _atlasInfo, out _itemName, out des, ref _isFragment);
        }
        /// <summary>
        /// Dispatches on the drop's integer Type cast to ItemType. Cards, equipment, kongfu and
        /// items look up their config record by Id. Currency-like types ignore Id and use a fixed
        /// resource key plus string-table entries. Every recognised type returns true; any other
        /// type logs an error, sets all three strings to null and returns false.
        /// </summary>
        public static bool GetDetailFromDropItemInfo(ProDropItemInfo _dropItemInfo, out string _atlasInfo, out string _itemName, out string _des, ref bool _isFragment)
        {
            // Reset first so whole items and currencies report false even when the caller passed
            // true; only the three fragment cases set it back.
            _isFragment = false;
            Quaterex.ProjectM.Config.ItemType _itemType = (ItemType)_dropItemInfo.Type;
            switch (_itemType)
            {
                case ItemType.Card:
                case ItemType.CardFragment:
                    {
                        // The card icon takes two lookups: first the card record, then its picture
                        // record's IconRes.
                        ConfCardInfo _card = LogicDataHelper.ConfigDataLoader.GetCardInfo(_dropItemInfo.Id);
                        _atlasInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(_card.CardPictureId).IconRes;
                        _itemName = _card.CharacterName;
                        _des = _card.CharacterDesc;
                        // A card and its fragment share the same config entry, icon and text; only
                        // this flag tells them apart. The same pattern holds for equipment and
                        // kongfu below.
                        _isFragment = (_itemType == ItemType.CardFragment);
                        return true;
                    }

                case ItemType.CardSoul:
                    {
                        _atlasInfo = ResourcePathHelper.GetResPath("CardSoulIcon");
                        // The name and the description receive the same string-table value.
                        _des = _itemName = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BattleResult_CardSoul", string.Empty).Value;
                        return true;
                    }

                case ItemType.Equip:
                case ItemType.EquipFragment:
                    {
                        ConfEquip _equip = LogicDataHelper.ConfigDataLoader.GetEquipInfo(_dropItemInfo.Id);
                        _atlasInfo = _equip.IconRes;
                        _itemName = _equip.Name;
                        _des = _equip.BriefDesc;
                        _isFragment = (_itemType == ItemType.EquipFragment);
                        return true;
                    }

                case ItemType.GameMoney:
                    {
                        _atlasInfo = ResourcePathHelper.GetResPath("GameMoneyIcon");
                        _itemName = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BattleResult_GameMoney", string.Empty).Value;
                        _des = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameMoneyDetailDesc", string.Empty).Value;
                        return true;
                    }

                case ItemType.GoldMoney:
                    {
                        _atlasInfo = ResourcePathHelper.GetResPath("GoldMoneyIcon");
                        _itemName = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BattleResult_GoldMoney", string.Empty).Value;
                        _des = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GoldMoneyDetailDesc", string.Empty).Value;
                        return true;
                    }

                case ItemType.Item:
                    {
                        ConfItem _item = LogicDataHelper.ConfigDataLoader.GetItemInfo(_dropItemInfo.Id);
                        _atlasInfo = _item.Icon;
                        _itemName = _item.Name;
                        _des = _item.BriefDesc;
                        return true;
                    }

                case ItemType.Kongfu:
                case ItemType.KongfuFragment:
                    {
                        ConfKongfu _kongfu = LogicDataHelper.ConfigDataLoader.GetKongfuInfo(_dropItemInfo.Id);
                        _atlasInfo = _kongfu.IconRes;
                        _itemName = _kongfu.Name;
                        _des = _kongfu.BriefDesc;
                        _isFragment = (_itemType == ItemType.KongfuFragment);
                        return true;
                    }

                case ItemType.LegacyPoint:
                    {
                        _atlasInfo = ResourcePathHelper.GetResPath("LegacyPoint");
                        _des = _itemName = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BattleResult_LagecyPoint", "BattleResult_LagecyPoint").Value;
                        return true;
                    }

                case ItemType.ArenaCredit:
                    {
                        _atlasInfo = ResourcePathHelper.GetResPath("ArenaCredit");
                        _des = _itemName = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BattleResult_ArenaCredit", "BattleResult_ArenaCredit").Value;
                        return true;
                    }

                // Callers must check the returned bool before using the strings, because all three
                // are null here.
                default:
                    {
                        Debug.LogError("Invalid drop type!");
                        _atlasInfo = null;
                        _itemName = null;
                        _des = null;
                        return false;
                    }
            }
        }

        /// <summary>
        /// Wraps the enum and the id in a temporary ProDropItemInfo, so callers without a protocol
        /// object still go through the same type switch.
        /// </summary>
        public static bool GetDetailFromItemIdAndType(ItemType type, int id, out string _atlasInfo, out string _itemName, ref bool _isFragment)
        {
            string des;
            return GetDetailFromDropItemInfo(new ProDropItemInfo { Type = (int)type, Id = id }, out _atlasInfo, out _itemName, out des, ref _isFragment);
        }

        public static bool GetDetailFromItemIdAndType(ItemType type, int id, out string _atlasInfo, out string _itemName, out string _des, ref bool _isFragment)
        {
            return GetDetailFromDropItemInfo(new ProDropItemInfo { Type = (int)type, Id = id }, out _atlasInfo, out _itemName, out _des, ref _isFragment);
        }


        /// <summary>
        /// 从卡牌id得到图片路径
        /// </summary>
        /// <param name="id"></param>
        /// <param name="_atlasInfo"></param>
        /// <param name="_itemName"></param>
        /// <returns></returns>
        public static bool GetDetailLongPicFromCardID(int id, out string _atlasInfo, out string _itemName)
        {
            // Always returns true. It reads the picture record's LongPicRes, while
            // GetDetailNormalPicFromCardID below reads NormalPicRes from the same record.
            ConfCardInfo _card = LogicDataHelper.ConfigDataLoader.GetCardInfo(id);
            _atlasInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(_card.CardPictureId).LongPicRes;
            _itemName = _card.CharacterName;
            return true;
        }

        /// <summary>
        /// 从卡牌id得到图片路径
        /// </summary>
        /// <param name="id"></param>
        /// <param name="_atlasInfo"></param>
        /// <param name="_itemName"></param>
        /// <returns></returns>
        public static bool GetDetailNormalPicFromCardID(int id, out string _atlasInfo, out string _itemName)
        {
            // Same two-step card-to-picture lookup as the long-picture variant, but it returns
            // NormalPicRes.
            ConfCardInfo _card = LogicDataHelper.ConfigDataLoader.GetCardInfo(id);
            _atlasInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(_card.CardPictureId).NormalPicRes;
            _itemName = _card.CharacterName;
            return true;
        }

        #region 寻宝格子详细信息
        /// <summary>
        /// Resolves what a checkerboard cell displays. DoubleReward and AddFood cells use the
        /// cell's own name, icon and description. FinalPrize uses the item type and id passed by
        /// the caller. GetItem uses the item stored in the cell's config. The default case nulls
        /// the strings but still returns true, so true does not guarantee non-null text.
        /// _isFragment is only written in the two item cases.
        /// </summary>
        public static bool GetDetailFromConfTreasureHuntCheckerboardInfo(ConfTreasureHuntCheckerboardInfo stepConfInfo, ItemType itemType, int itemId, out string _atlasInfo, out string _itemName, out string _des, ref bool _isFragment)
        {
            bool isCheck = false;
            switch (stepConfInfo.EventType)
            {
                case CheckerboardType.DoubleReward:
                case CheckerboardType.AddFood:
                    {
                        _itemName = stepConfInfo.Name;
                        _atlasInfo = stepConfInfo.IconPath;
                        _des = stepConfInfo.Desc;
                        isCheck = true;
                        break;
                    }
                case CheckerboardType.FinalPrize:
                    {
                        isCheck = GetDetailFromItemIdAndType(itemType, itemId, out _atlasInfo, out _itemName, out _des, ref _isFragment);
                        break;
                    }
                case CheckerboardType.GetItem:
                    {
                        isCheck = GetDetailFromItemIdAndType(stepConfInfo.ItemType, stepConfInfo.ItemId, out _atlasInfo, out _itemName, out _des, ref _isFragment);
                        break;
                    }
                default:
                    {
                        _itemName = null;
                        _atlasInfo = null;
                        _des = null;
                        isCheck = true;
                        break;
                    }
            }
            return isCheck;
        }
        #endregion
        #region 战斗type得到卡片初始战斗类型
        /// <summary>
        /// Chooses an initial fight process type. An index of -1 means a random choice among 0, 1
        /// and 2. Index 0 is a normal hit and 1 is a critical hit: Slash variants for Attacker or
        /// Defender, Shoot variants for any other profession. Index 2 defers to the card's active
        /// skill, and any other index returns Invalid. For example, a Defender with index 1 gets
        /// SlashCritical.
        /// </summary>
        public static FightProcessType GetCardFightProcessType(ClientCardInfo card, int index = -1)
        {
            FightProcessType returnType = FightProcessType.Invalid;
            if (index == -1)
            {
                // The integer overload of Random.Range excludes its upper bound, so this yields 0,
                // 1 or 2 and never 3.
                index = UnityEngine.Random.Range(0, 3);
            }
            switch (index)
            {
                case 0:
                    {
                        if (card.GetCardProfession() == ProfessionType.Attacker || card.GetCardProfession() == ProfessionType.Defender)
                        {
                            returnType = FightProcessType.Slash;
                        }
                        else
                        {
                            returnType = FightProcessType.Shoot;
                        }
                        break;
                    }
                case 1:
                    {
                        if (card.GetCardProfession() == ProfessionType.Attacker || card.GetCardProfession() == ProfessionType.Defender)
                        {
                            returnType = FightProcessType.SlashCritical;
                        }
                        else
                        {
                            returnType = FightProcessType.ShootCritical;
                        }
                        break;
                    }
                case 2:
                    {


                        returnType = card.GetActiveSkillProcessType();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return returnType;
        }
        #endregion
        #region//卡片语音的随机
        /// <summary>
        /// Gathers up to two candidates, the skill dialog string and the MainUIDialogList string,
        /// each added as one entry, and picks one uniformly. With both set, each has a 50% chance;
        /// with neither set, the result is null.
        /// </summary>
        public static string GetCardTalkSound(ClientCardInfo card)
        {
            List<string> dialogList = new List<string>();
            if (card.ConfCardInfo.SkillDialog != null)
            {
                dialogList.Add(card.ConfCardInfo.SkillDialog);
            }
            if (card.ConfCardInfo.MainUIDialogList != null)
            {
                dialogList.Add(card.ConfCardInfo.MainUIDialogList);
            }
            int index = 0;
            if (dialogList.Count != 0)
            {
                index = UnityEngine.Random.Range(0, dialogList.Count);
                return dialogList[index];
            }
            else
            {
                return null;
            }

        }
        #endregion
        #region//卡片语言的随机
        /// <summary>
        /// Picks a uniformly random entry from the card's TalkText list. It returns string.Empty
        /// when the list has no entries, unlike GetCardTalkSound, which returns null.
        /// </summary>
        public static string GetCardTalkText(ClientCardInfo card)
        {
            string returnString = string.Empty;
            List<string> returnStringList = new List<string>();
            returnStringList = card.ConfCardInfo.TalkText;
            int index = 0;
            if (returnStringList.Count != 0)
            {
                index = UnityEngine.Random.Range(0, returnStringList.Count);
                returnString = returnStringList[index];
            }
            return returnString;
        }
        #endregion
        #region 获取小红点信息
        /// <summary>
        /// Shows the mall badge once the level gate is met and any of the three free gacha counters
        /// is positive. Tick raises those counters through CheckGacha.
        /// </summary>
        public bool HasNewTag_Mall()
        {
            ConfMainSceneUIFunctionLevelRequirement _limit = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.MallItem);
            if (bjLevel < _limit.NeedLevel)
            {
                return false;
            }
            if (this.MallInfo.GachaCountLeft > 0 || this.MallInfo.RareGachaCountLeft > 0 || this.MallInfo.SuperRareGachaCountLeft > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true as soon as any task has reached its AchieveNum without its reward being
        /// claimed. Otherwise it counts the completed, claimed tasks and tests that count against
        /// the three bonus-box thresholds.
        /// </summary>
        public bool HasNewTag_dailyTask()
        {
            ConfMainSceneUIFunctionLevelRequirement _limit = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.DailyTask);
            if (bjLevel < _limit.NeedLevel)
            {
                return false;
            }
            int _completedTaskNum = 0;
            foreach (ProDailyTaskInfo _taskInfo in DailyTaskInfoList)
            {
                ConfDailyTaskInfo _taskConfInfo = LogicDataHelper.ConfigDataLoader.GetDailyTaskInfo((DailyTaskType)_taskInfo.Type);
                if (_taskConfInfo == null)
                {
                    Debug.LogError("task not found, type:" + (DailyTaskType)_taskInfo.Type);
                    // Tasks missing from config are logged and skipped, so they count toward no
                    // bonus box.
                    continue;
                }
                if (_taskInfo.CompletedNumToday >= _taskConfInfo.AchieveNum)
                {
                    if (_taskInfo.HasRewarded == false)
                    {
                        return true;
                    }
                    // Only completed tasks whose reward is already claimed reach this line,
                    // because an unclaimed completed task returned true above.
                    ++_completedTaskNum;
                }
            }
            // Thresholds for bonus boxes 0 to 2, read from config on every call.
            int[] _needDoTaskNum = new int[]{
										LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(0).AchieveNum,
										LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(1).AchieveNum,
										LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(2).AchieveNum,
				};
            for (int i = 0; i < 3; ++i)
            {
                // BonusTakenCount is a bit mask in which bit i marks box i as taken. For example,
                // a mask of 5 (binary 101) means boxes 0 and 2 are taken; with 4 claimed tasks and
                // box 1 needing 3, this returns true.
                if (((1 << i) & BonusTakenCount) == 0 && _completedTaskNum >= _needDoTaskNum[i])
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 是否有新签到
        /// </summary>
        /// <returns></returns>
        public bool HasNewTag_Sigin()
        {
            // Once the SignIn level gate is met, the badge stays on until HasSignInToday becomes
            // true.
            ConfMainSceneUIFunctionLevelRequirement _limit = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.SignIn);
            if (bjLevel < _limit.NeedLevel)
            {
                return false;
            }
            return !this.HasSignInToday;
        }

        /// <summary>
        /// 是否有新的邮件
        /// </summary>
        /// <returns></returns>
        public bool HasNewTag_Mail()
        {
            // The new-mail flag short-circuits the check; otherwise any unread mail brief lights
            // the badge.
            if (this.NewMailFlag)
            {
                return true;
            }
            foreach (KeyValuePair<UInt64, ProMailBriefInfo> _kv in MailBriefInfoDic)
            {
                if (_kv.Value.IsRead == false)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Combines the activity badges with no level gate of its own; the order only affects which
        /// check short-circuits first.
        /// </summary>
        public bool HasNewTag_GameActivity()
        {
            if (HasNewTag_Messhall())
            {
                return true;
            }
            if (HasNewTag_TotalRecharge())
            {
                return true;
            }
            if (this.TimeLimitedGachaCountLeft > 0)
            {
                return true;
            }
            if (HasNewTag_MonthVIP())
            {
                return true;
            }
            if (HasNewTag_BiaoJuProfit())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Passes the GameEvent level gate first, then lights if any of the four sub-badges lights.
        /// Each sub-check applies its own level gate as well.
        /// </summary>
        public bool HasNewTag_PVEEvent()
        {
            ConfMainSceneUIFunctionLevelRequirement _limit = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.GameEvent);
            if (bjLevel < _limit.NeedLevel)
            {
                return false;
            }
            return HasNewTag_ChuangWangBaoZang() || HasNewTag_JieBiao() || HasNewTag_JuXianZhuang() || HasNewTag_MoJiaoRuQin();
        }

        /// <summary>
        /// Lights while free card soul shop refreshes are available; Tick regenerates that count.
        /// </summary>
        public bool HasNewTag_Decompose()
        {
            ConfMainSceneUIFunctionLevelRequirement _limit = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.Decompose);
            if (bjLevel < _limit.NeedLevel)
            {
                return false;
            }
            return this.CardSoulShopFreeRefreshCount > 0;
        }

        public bool HasNewTag_PVP()
        {
            return this.IsExistNewArenaRecord;
        }

        /// <summary>
        /// Reads the level through GameClient.instance.playerContext rather than this instance. An
        /// instance id of 1 selects the money-instance count and any other id selects the
        /// exp-instance count. The badge shows when the selected count is not zero.
        /// </summary>
        public bool HasNewTag_ChuangWangBaoZang()
        {
            ConfMainSceneUIFunctionLevelRequirement _limit = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.ActiveInstance);
            if (GameClient.instance.playerContext.bjLevel < _limit.NeedLevel)
            {
                return false;
            }
            if (ChuangWangBaoZangInstanceId == 1)
            {
                return MoneyInstanceChallengeCount != 0;
            }
            else
            {
                return ExpInstanceChallengeCount != 0;
            }
        }
        public bool HasNewTag_JieBiao()
        {
            ConfMainSceneUIFunctionLevelRequirement _limit = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.KongfuRob);
            if (GameClient.instance.playerContext.bjLevel < _limit.NeedLevel)
            {
                return false;
            }
            // Lights when energy is at or above its cap, which is also where Tick stops
            // regenerating energy.
            return GameClient.instance.playerContext.energy >= GameClient.instance.playerContext.energyMax;
        }

        public bool HasNewTag_JuXianZhuang()
        {
            ConfMainSceneUIFunctionLevelRequirement _limit = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.JuxianzhuangTask);
            if (GameClient.instance.playerContext.bjLevel < _limit.NeedLevel)
            {
                return false;
            }
            // Lights while juxianzhuang challenges remain, once that level gate is met.
            return JuXianZhuangRemainChallengeCount > 0;

        }
        public bool HasNewTag_MoJiaoRuQin()
        {
            ConfMainSceneUIFunctionLevelRequirement _limit = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.MoJiaoRuQinTask);
            if (GameClient.instance.playerContext.bjLevel < _limit.NeedLevel)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Each meal whose finished flag is false lights the badge once the server hour (0 to 23)
        /// reaches its configured start hour. For example, with lunch starting at 12, an unfinished
        /// lunch at 12:30 lights it. No end hour is checked, so it stays lit until the flag is set
        /// or Tick resets it.
        /// </summary>
        public bool HasNewTag_Messhall()
        {
            if (IsLunchFinished == false)
            {
                if (this.CurrentServerTime.Hour >= LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallLunchStartTime).Value)
                {
                    return true;
                }
            }
            if (IsSupperFinished == false)
            {
                if (this.CurrentServerTime.Hour >= LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallSupperStartTime).Value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only evaluated after some recharge. It lights when any unopened gift box has an
        /// AchieveNum at or below the total. For example, with a total of 300, an opened box at 100
        /// and a closed box at 500, it returns false.
        /// </summary>
        public bool HasNewTag_TotalRecharge()
        {
            if (this.TotalRechargeNum > 0)
            {
                foreach (RechargeActiveInfoAck.GiftBoxInfo giftBoxInfo in this.ActiveGiftBoxInfoList)
                {
                    if (giftBoxInfo.IsOpen == false && this.TotalRechargeNum >= giftBoxInfo.AchieveNum)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool HasNewTag_MonthVIP()
        {
            // Needs both remaining month-VIP days and today's bonus not yet taken.
            if (this.MonthVIPExpireDayNum > 0 && !this.IsTodayMonthVIPBonusTaken)
            {
                return true;
            }
            return false;
        }

        public bool HasNewTag_BiaoJuProfit()
        {
            foreach (var info in this.BiaoJuProfitInfoList)
            {
                if (info.State == 2)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #endregion

        #region methods
        /// <summary>
        /// Throttles itself by moving lastTimeInfoUpdateTime one second past local now. Server time
        /// is local now minus the deviation (client start ticks minus _serverGameStartTime), so
        /// _serverGameStartTime is treated as DateTime ticks. For example, with client start C,
        /// server start S and local now N, the result is S + (N - C).
        /// </summary>
        public void Tick()
        {
            if (this.lastTimeInfoUpdateTime < System.DateTime.Now)
            {
                this.lastTimeInfoUpdateTime = System.DateTime.Now.AddSeconds(1);
                long _deviation = (this._clientGameStartDateTime.Ticks - this._serverGameStartTime);
                this.CurrentServerTime = new System.DateTime(System.DateTime.Now.Ticks - _deviation);

                // Catches up missed intervals: each pass adds one point and moves the next gain
                // one CD later, stopping at the cap. For example, with a 300 s CD, next gain at
                // 10:00, now 10:12 and strength 5 of 10, three passes leave 8 with the next gain
                // at 10:15. While strength is at the cap, strengthIncTime is not advanced.
                while (this.CurrentServerTime >= this.strengthIncTime && this.strength < this.strengthMax)
                {
                    this.strength++;
                    this.strengthIncTime = this.strengthIncTime.AddSeconds(this.strengthCD);
                }

                // Same catch-up loop for energy, using energyCD seconds and the config cap.
                while (this.CurrentServerTime >= this.energyIncTime && this.energy < this.energyMax)
                {
                    this.energy++;
                    this.energyIncTime = this.energyIncTime.AddSeconds(this.energyCD);
                }

                // Same catch-up pattern, but with a strict "greater than" comparison. The cap
                // comes from the current VIP level, so a VIP change alters it on the next pass.
                while (this.CurrentServerTime > this.CardSoulShopNextFreeRefreshTime && this.CardSoulShopFreeRefreshCount < this.CardSoulShopFreeRefreshCountMax)
                {
                    this.CardSoulShopFreeRefreshCount += 1;
                    this.CardSoulShopNextFreeRefreshTime = this.CardSoulShopNextFreeRefreshTime.AddSeconds(this.CardSoulShopFreeRefreshCD);
                }

                // Gacha work is skipped while MallInfo is null. CheckGacha advances at most one
                // interval per call, so three missed intervals take three ticks (about three
                // seconds) to catch up, unlike the loops above.
                if (this.MallInfo != null)
                {
                    this.CheckGacha(ref this.MallInfo.GachaCountAddNextTime, this.freeGachaInfo.FreeDrawInterval, this.freeGachaInfo.FreeDrawMax, ref this.MallInfo.GachaCountLeft);
                    this.CheckGacha(ref this.MallInfo.RareGachaCountAddNextTime, this.rareGachaInfo.FreeDrawInterval, this.rareGachaInfo.FreeDrawMax, ref this.MallInfo.RareGachaCountLeft);
                    this.CheckGacha(ref this.MallInfo.SuperRareGachaCountAddNextTime, this.superRareGachaInfo.FreeDrawInterval, this.superRareGachaInfo.FreeDrawMax, ref this.MallInfo.SuperRareGachaCountLeft);
                    // Countdown strings keyed by gacha type, rebuilt every tick from each next-add
                    // time minus server time.
                    this.MallInfoGachaDate[GachaType.Gacha] = this.TimeSpanToString(this.MallInfo.GachaCountAddNextTime - this.CurrentServerTime);
                    this.MallInfoGachaDate[GachaType.RareGacha] = this.TimeSpanToString(this.MallInfo.RareGachaCountAddNextTime - this.CurrentServerTime);
                    this.MallInfoGachaDate[GachaType.SuperRareGacha] = this.TimeSpanToString(this.MallInfo.SuperRareGachaCountAddNextTime - this.CurrentServerTime);
                }

                // The meal flags are cleared on every tick while server time is past
                // NextDayZeroTime; this method does not move NextDayZeroTime.
                if (CurrentServerTime > NextDayZeroTime)
                {
                    IsLunchFinished = false;
                    IsSupperFinished = false;
                }
            }
        }

        /// <summary>
        /// A zero DateTime means no schedule yet: the first add is set addTime hours from now and
        /// the call returns false. When a scheduled time is due, it moves forward addTime hours
        /// (hours here, unlike the second-based CDs) and count rises up to maxCount. It returns
        /// true even if count was already at the cap. For example, with a 4 h interval, next at
        /// 08:00, now 08:00:01 and count 1 of 2, count becomes 2 and next becomes 12:00.
        /// </summary>
        private bool CheckGacha(ref System.DateTime nextTime, int addTime, int maxCount, ref int count)
        {
            if (nextTime == new System.DateTime(0))
            {
                nextTime = this.CurrentServerTime.AddHours(addTime);
                return false;
            }

            if (nextTime <= this.CurrentServerTime)
            {
                nextTime = nextTime.AddHours(addTime);
                if (count < maxCount)
                {
                    count += 1;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Folds whole days into the hour field so spans over a day do not wrap. For example, 1 day
        /// 2 h 3 m 4 s becomes "26:03:04".
        /// </summary>
        private string TimeSpanToString(System.TimeSpan tiemSpan)
        {
            return string.Format("{0}:{1}:{2}", (tiemSpan.Days * 24 + tiemSpan.Hours).ToString("00"), tiemSpan.Minutes.ToString("00"), tiemSpan.Seconds.ToString("00"));
        }
        #endregion

        #region fields -

        /// <summary>
        /// the session token client have
        /// </summary>
        public bool hasSessionToken
        {
            get
            {
                // True whenever a token object is held, whatever its contents.
                return !(this._sessionToken == null);
            }
        }

        #endregion

        #region fields

        /// <summary>
        /// 客户端版本
        /// </summary>
        public string ClientVersion { get; private set; }

        /// <summary>
        /// 服务器当前时间
        /// </summary>
        public System.DateTime CurrentServerTime { get; private set; }

        /// <summary>
        /// 服务器名称
        /// </summary>
        public string ServerDNName { get; private set; }

        #endregion

        #region fields - role data
        /// <summary>
        /// 玩家名称
        /// </summary>
        public string bjName
        {
            get;
            protected set;
        }

        /// <summary>
        /// 玩家等级
        /// </summary>
        public int bjLevel
        {
            get;
            protected set;
        }

        /// <summary>
        /// 当前玩家经验
        /// </summary>
        public int bjExp
        {
            get;
            protected set;
        }

        /// <summary>
        /// 当前等级升级所需经验
        /// </summary>
        public int bjLevelUpExp
        {
            get
            {
                // Reads the requirement for the current level from config on every access, casting
                // bjLevel to ushort for the lookup.
                return (int)(LogicDataHelper.ConfigDataLoader.GetPlayerLevelInfo((ushort)bjLevel).LevelUpExp);
            }
        }

        /// <summary>
        /// 体力值
        /// </summary> 
        public int strength
        {
            get;
            protected set;
        }

        /// <summary>
        /// 体力值上限
        /// </summary>
        public int strengthMax
        {
            // Read from config on each access; Tick re-reads it on every pass of the strength
            // loop.
            get { return LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.PlayerStrengthMax).Value; }
        }

        /// <summary>
        /// 体力补充次数
        /// </summary>
        public int strengthSupplementCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// 伙食值
        /// </summary>
        public int energy
        {
            get;
            protected set;
        }

        /// <summary>
        /// 伙食上限
        /// </summary> 
        public int energyMax
        {
            get { return LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.PlayerEnergyMax).Value; }
        }

        /// <summary>
        /// 伙食补充次数
        /// </summary>
        public int energySupplementCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// 当前战力
        /// </summary>
        public int fightPower
        {
            get;
            protected set;
        }

        /// <summary>
        /// 游戏币
        /// </summary>
        public int gameMoney
        {
            get;
            protected set;
        }

        /// <summary>
        /// 元宝
        /// </summary>
        public int goldMoney
        {
            get;
            protected set;
        }

        /// <summary>
        /// 武堂币
        /// </summary>
        public int legacyPoint
        {
            get;
            protected set;
        }

        /// <summary>
        /// VIP等级
        /// </summary> 
        public int VIPLevel
        {
            get;
            protected set;
        }

        /// <summary>
        /// 体力回复时间
        /// </summary>
        public System.DateTime strengthIncTime
        {
            get;
            set;
        }

        /// <summary>
        /// 体力回复时间间隔，单位：s
        /// </summary>
        public int strengthCD
        {
            // Seconds per strength point; Tick adds this to strengthIncTime for each point
            // granted.
            get { return LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.StrengthRecoverthPeriod).Value; }
        }

        /// <summary>
        /// 伙食回复时间
        /// </summary>
        public System.DateTime energyIncTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// 伙食回复时间间隔，单位：s
        /// </summary> 
        public int energyCD
        {
            // Seconds per energy point, applied the same way to energyIncTime.
            get { return LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.EnergyRecoverthPeriod).Value; }
        }

        /// <summary>
        /// 银两副本剩余次数
        /// </summary>
        public int MoneyInstanceChallengeCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// 经验副本剩余次数
        /// </summary>
        public int ExpInstanceChallengeCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// Tested by HasNewTag_ChuangWangBaoZang: a value of 1 selects MoneyInstanceChallengeCount,
        /// anything else ExpInstanceChallengeCount.
        /// </summary>
        public int ChuangWangBaoZangInstanceId
        {
            get;
            protected set;
        }

        /// <summary>
        /// 当前用户引导步骤
        /// </summary>
        public int UserGuideStep
        {
            get;
            private set;
        }
        /// <summary>
        /// 战勋点数
        /// </summary>
        public int pvpCredit
        {
            get
            {
                // Derived from currencyDict keyed by the CurrencyType value; 0 when no entry
                // exists yet. CardSoul below follows the same rule.
                return currencyDict.ContainsKey((int)CurrencyType.ArenaCredits) ? currencyDict[(int)CurrencyType.ArenaCredits] : 0;
            }
        }
        /// <summary>
        /// 卡牌洗练点数
        /// </summary>
        public int CardSoul
        {
            get
            {
                return currencyDict.ContainsKey((int)CurrencyType.CardSoul) ? currencyDict[(int)CurrencyType.CardSoul] : 0;
            }
        }
        /// <summary>
        /// 当前副本Id
        /// </summary>
        public int currInstanceId
        {
            get;
            private set;
        }

        /// <summary>
        /// 当前副本难度
        /// </summary>
        public InstanceDifficultType currInstanceDifficulty
        {
            get;
            private set;
        }

        /// <summary>
        /// 当前关卡Id
        /// </summary>
        public int currInstanceLevelId
        {
            get;
            private set;
        }

        /// <summary>
        /// arena challenge count left
        /// </summary>
        public int arenaRemainChallengeCount
        {
            get;
            set;
        }
        public int arenaMaxChallengeCount
        {
            get
            {
                return LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.ArenaChallengeNumMax).Value;
            }
        }
        /// <summary>
        /// The used count drives both the remaining-refresh calculation and the cost array index at
        /// the top of this class.
        /// </summary>
        public int arenaRefreshChallengeCount { get; set; }
        /// <summary>
        /// 挑战排名
        /// </summary>
        public int currentArenaRank
        {
            get;
            set;
        }
        public int oldRank
        {
            get;
            set;
        }
        public int newRank
        {
            get;
            set;
        }
        /// <summary>
        /// 最高排名
        /// </summary>
        public int oldHighestRank
        {
            get;
            set;
        }
        /// <summary>
        /// 领取的最高排名奖励
        /// </summary>
        public int highestRankAward
        {
            get;
            set;
        }

        /// <summary>
        /// 存在最高排名奖励
        /// </summary>
        public bool isExistHighestRankReward { get; set; }

        /// <summary>
        /// 剩余挑战次数
        /// </summary>
        public int JuXianZhuangRemainChallengeCount { get; set; }
        /// <summary>
        /// 剩余刷新次数
        /// </summary>
        public int JuXianZhuangRemainRefreshCount { get; set; }
        /// <summary>
        /// 已刷新次数
        /// </summary>
        public int JuXianZhuangUsedRefreshCount { get; set; }

        /// <summary>
        /// 上次请求装备列表的时间
        /// </summary>
        public System.DateTime LastEquipListUpdateTime { get; set; }

        public System.DateTime lastKongfuListUpdateTime { get; set; }

        public ulong currReformKongfuInstanceId { get; set; }
        /// <summary>
        /// Follows VIPLevel on each read, so Tick's refresh cap changes as soon as the VIP level
        /// does.
        /// </summary>
        public int CardSoulShopFreeRefreshCountMax { get { return LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(this.VIPLevel).MysteryShopFreeRefreshMaxNum; } }

        public int CardSoulShopGoldRefreshCountMax { get { return LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(this.VIPLevel).MysteryShopGoldRefreshMaxNum; } }

        public int CardSoulShopGoldRefreshCost { get { return LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MysteryShopGoldRefreshCost).Value; } }

        public int CardSoulShopFreeRefreshCD { get { return LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.CardSoulShopFreeRefreshCD).Value; } }

        /// <summary>
        /// Tick passes this object's next-time and count members by ref to CheckGacha, so they are
        /// updated in place.
        /// </summary>
        public MallInfo MallInfo { get; private set; }

        public MallGachaReturnInfo MallGachaReturnInfo { get; private set; }

        /// <summary>
        /// Built once on first access from the config map and sorted ascending by SortId, for
        /// example 3 before 7. The same cached list is returned afterwards, so any change made by a
        /// caller persists.
        /// </summary>
        public List<Config.ConfMallRecharge> MallRechargeInfoList
        {
            get
            {
                if (this._mallRechargeInfoList == null)
                {
                    this._mallRechargeInfoList = new List<Config.ConfMallRecharge>();
                    foreach (var kv in LogicDataHelper.ConfigDataLoader.GetMallRechargeMap())
                    {
                        this._mallRechargeInfoList.Add(kv.Value);
                    }
                    this._mallRechargeInfoList.Sort((a, b) => { return a.SortId - b.SortId; });
                }
                return this._mallRechargeInfoList;
            }
        }

        /// <summary>
        /// Cached on first access in the map's enumeration order, without sorting.
        /// </summary>
        public List<Config.ConfFirstRechargeGiftBox> FirstConfRechargeGiftBoxList
        {
            get
            {
                if (this._firstRechargeGiftBoxList == null)
                {
                    this._firstRechargeGiftBoxList = new List<Config.ConfFirstRechargeGiftBox>();

                    foreach (var kv in Quaterex.ProjectM.LogicData.LogicDataHelper.ConfigDataLoader.GetFirstRechargeGfitBoxMap())
                    {
                        this._firstRechargeGiftBoxList.Add(kv.Value);
                    }
                }
                return this._firstRechargeGiftBoxList;
            }
        }

        /// <summary>
        /// Cached on first access in the map's enumeration order, without sorting.
        /// </summary>
        public List<Config.ConfVIPPrivilege> VIPPrivilageList
        {
            get
            {
                if (this._vipPrivilageList == null)
                {
                    this._vipPrivilageList = new List<Config.ConfVIPPrivilege>();

                    foreach (var kv in Quaterex.ProjectM.LogicData.LogicDataHelper.ConfigDataLoader.GetVIPPrivilegeMap())
                    {
                        this._vipPrivilageList.Add(kv.Value);
                    }
                }
                return this._vipPrivilageList;
            }
        }

        /// <summary>
        /// 已领取的任务奖励
        /// </summary>
        public int BonusTakenCount
        {
            // Read as a bit mask by HasNewTag_dailyTask, with bit i per bonus box.
            get; set;
        }
        #endregion

        #region fields 美食时间
        /// <summary>
        /// Cleared together with IsSupperFinished by Tick once server time passes NextDayZeroTime;
        /// both are read by HasNewTag_Messhall.
        /// </summary>
        public bool IsLunchFinished { get; private set; }
        public bool IsSupperFinished { get; private set; }
        #endregion
        #region 活动开关
        /// <summary>
        /// The rollover moment Tick compares server time against when resetting the meal flags.
        /// </summary>
        private System.DateTime NextDayZeroTime { get; set; }

        public int CurrentActiveId { get; private set; }

        /// <summary>
        /// 充值活动开启时间
        /// </summary>
        public long ActiveStartTime { get; private set; }

        /// <summary>
        /// 充值活动结束时间
        /// </summary>
        public long ActiveEndTime { get; private set; }

        public int TotalRechargeNum { get; private set; }

        public bool IsTimeLimitedGachaOpen { get; private set; }

        public long TimeLimitedGachaStartTime { get; private set; }

        public long TimeLimitedGachaEndTime { get; private set; }

        public int TimeLimitedPlayerRank { get; private set; }

        public int TimeLimitedPlayerScore { get; private set; }

        public string TimeLimitedGachaRewardDesc { get; private set; }

        public int TimeLimitedGachaSRBurstCount { get; private set; }

        /// <summary>
        /// Publicly settable; any positive value lights the game activity badge.
        /// </summary>
        public int TimeLimitedGachaCountLeft { get; set; }

        public long TimeLimitedGachaNextFreeCountAddTime { get; private set; }

        /// <summary>
        /// Lights the month-VIP badge while positive and today's bonus is not taken.
        /// </summary>
        public int MonthVIPExpireDayNum { get; private set; }
        #endregion


    }
}
