// Stands in for the game's server: the activities: the time-limited gacha and its score boxes, the
// recharge event's gift boxes, the mess hall's meals and the treasure hunt.
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// The time-limited gacha (config ID) the score, the score boxes taken (bit i), the free draws
        /// and the draws counted toward the top star belong to.
        /// </summary>
        public int TLGachaId;
        public int TLGachaScore;
        public int TLGachaBoxTaken;
        public int TLGachaFreeLeft;
        public DateTime TLGachaFreeNext;
        public int TLGachaDrawCount;
        /// <summary>
        /// Recharge paid during the current recharge event (no payment is confirmed here: only a test
        /// sets it), and the ConfRechargeActiveRewardInfo IDs of the boxes opened.
        /// </summary>
        public int ActiveRechargeNum;
        public readonly HashSet<int> ActiveBoxOpened = new HashSet<int>();
        /// <summary>
        /// The days of the last lunch and supper.
        /// </summary>
        public DateTime LunchDay;
        public DateTime SupperDay;
        /// <summary>
        /// The treasure hunt (config ID) the board, step (0: the start square), food and the
        /// multiple of the next reward belong to; what the hunt gave on TreasureItemDay.
        /// </summary>
        public int TreasureHuntId;
        public readonly List<int> TreasureBoard = new List<int>();
        public int TreasureStep;
        public int TreasureFood;
        public int TreasureMultiple = 1;
        public DateTime TreasureItemDay;
        public readonly List<ProDropItemInfo> TreasureItems = new List<ProDropItemInfo>();

        /// <summary>
        /// The time-limited gacha open now, its state started over on a new one (with the super rare
        /// gacha's free draws) and the free draws come back by now.
        /// </summary>
        public ConfTimeLimitedGachaInfo TimeLimitedGacha(ServerConfigDataLoader conf, DateTime now)
        {
            ConfTimeLimitedGachaInfo open = conf.GetCurrentTimeLimitedGachaInfo(now);
            ConfGachaInfo g = conf.GetGachaInfo((int)GachaType.SuperRareGacha);
            if (open == null)
                return null;
            if (TLGachaId != open.ID)
            {
                TLGachaId = open.ID;
                TLGachaScore = TLGachaBoxTaken = TLGachaDrawCount = 0;
                TLGachaFreeLeft = g.FreeDrawMax;
                TLGachaFreeNext = now;
            }
            Recover(ref TLGachaFreeLeft, ref TLGachaFreeNext, g.FreeDrawMax, g.FreeDrawInterval * 3600, now);
            return open;
        }
    }

    public partial class GameServer
    {
        public const int TreasureHuntClosed = -1;
        public const int TreasureHuntNoGold = -2;
        public const int MealNotYet = -1;
        public const int MealEaten = -2;
        /// <summary>
        /// Strength that a meal gives, packed or not.
        /// </summary>
        public const int MealStrength = 50;

        readonly Random _activityRandom = new Random();

        /// <summary>
        /// The static box's content as drops.
        /// </summary>
        List<ProDropItemInfo> BoxContent(int boxId)
        {
            return Config.GetStaticBoxInfo(boxId).Content.Select(c => new ProDropItemInfo { Type = (int)c.Type, Id = c.Id, Num = c.Num }).ToList();
        }

        /// <summary>
        /// With one account, the ranking holds the player once it has a score; ushort.MaxValue is
        /// the client's "not on the list".
        /// </summary>
        int TLGachaRank(List<ProScoreRank> list)
        {
            if (Account.TLGachaScore == 0)
                return ushort.MaxValue;
            list.Add(new ProScoreRank { Rank = 1, Name = Account.Name, Score = Account.TLGachaScore });
            return 1;
        }

        void Handle(Session s, TimeLimitedGachaInfoReq req)
        {
            Account a = Account;
            ConfTimeLimitedGachaInfo conf = a.TimeLimitedGacha(Config, DateTime.Now);
            var ack = new TimeLimitedGachaInfoAck { IsOpen = conf != null };
            if (conf != null)
            {
                ack.StartTime = conf.StartTime.Ticks;
                ack.EndTime = conf.EndTime.Ticks;
                ack.SuperGachaCardList.AddRange(conf.CardList);
                ack.Rank = TLGachaRank(ack.RankList);
                ack.Score = a.TLGachaScore;
                for (int i = 0; i < conf.ScoreReward.Count; i++)
                    ack.BonusBox.Add(new TimeLimitedGachaInfoAck.ScoreReward { BoxId = conf.ScoreReward[i].BoxId, Score = conf.ScoreReward[i].Score, IsTaken = (a.TLGachaBoxTaken & (1 << i)) != 0 });
                ack.RankRewardDesc = string.Join("\n", Config.All<ConfTimeLimitedGachaReward>().OrderBy(r => r.Rank).Select(r => r.Desc));
                ack.SuperRareGachaOutBurstCount = a.TLGachaDrawCount;
                ack.GachaCountLeft = a.TLGachaFreeLeft;
                ack.FreeGachaCountAddNextTime = a.TLGachaFreeNext.Ticks;
            }
            s.Send(ack);
        }

        /// <summary>
        /// One card (a free draw first, else the super rare gacha's NeedGold) or ten
        /// (SRGachaTenDrawGoldCost) at random from the gacha's CardList; every
        /// SRGachaOutBurstThreshold-th card is one of its top star. Each card adds DrawScore.
        /// </summary>
        void Handle(Session s, TimeLimitedGachaReq req)
        {
            DateTime now = DateTime.Now;
            Account a = Account;
            ConfTimeLimitedGachaInfo conf = a.TimeLimitedGacha(Config, now);
            bool free = !req.IsContinuousGacha && a.TLGachaFreeLeft > 0;
            int gold = free ? 0 : req.IsContinuousGacha ? Config.Const(ConfigableConstId.SRGachaTenDrawGoldCost) : Config.GetGachaInfo((int)GachaType.SuperRareGacha).NeedGold;
            int result = conf == null || conf.CardList.Count == 0 ? GachaRefused : a.GoldMoney < gold ? GachaNoGold : 0;
            var ack = new TimeLimitedGachaAck { Result = result };
            if (result == 0)
            {
                if (free)
                {
                    a.TLGachaFreeLeft--;
                }
                else
                {
                    a.GoldMoney -= gold;
                    s.Send(a.MoneyNtf());
                }
                List<ConfCardInfo> pool = conf.CardList.Select(id => Config.GetCardInfo(id)).ToList();
                int top = pool.Max(c => c.Star), threshold = Math.Max(1, Config.Const(ConfigableConstId.SRGachaOutBurstThreshold));
                var drops = new List<ProDropItemInfo>();
                for (int i = 0; i < (req.IsContinuousGacha ? 10 : 1); i++)
                {
                    List<ConfCardInfo> from = ++a.TLGachaDrawCount % threshold == 0 ? pool.Where(c => c.Star == top).ToList() : pool;
                    drops.Add(new ProDropItemInfo { Type = (int)ItemType.Card, Id = from[_activityRandom.Next(from.Count)].CardId, Num = 1 });
                }
                int before = a.Cards.Count;
                GiveDrops(s, drops);
                ack.CardInsIdList.AddRange(a.Cards.Skip(before).Select(c => c.InstanceId.ToString()));
                a.TLGachaScore += conf.DrawScore * drops.Count;
                a.TimeLimitedGacha(Config, now);
                ack.Rank = TLGachaRank(ack.RankList);
                ack.Score = a.TLGachaScore;
            }
            ack.SuperRareGachaOutBurstCount = a.TLGachaDrawCount;
            ack.GachaCountLeft = a.TLGachaFreeLeft;
            ack.FreeGachaCountAddNextTime = a.TLGachaFreeNext.Ticks;
            s.Send(ack);
        }

        /// <summary>
        /// A score box gives its content once, from its Score on.
        /// </summary>
        void Handle(Session s, TimeLimitedScoreRewardReq req)
        {
            Account a = Account;
            ConfTimeLimitedGachaInfo conf = a.TimeLimitedGacha(Config, DateTime.Now);
            int i = req.RewardIndex;
            if (conf == null || i < 0 || i >= conf.ScoreReward.Count || (a.TLGachaBoxTaken & (1 << i)) != 0 || a.TLGachaScore < conf.ScoreReward[i].Score)
            {
                s.Send(new TimeLimitedScoreRewardAck { Result = RewardRefused });
                return;
            }
            a.TLGachaBoxTaken |= 1 << i;
            List<ProDropItemInfo> drops = BoxContent(conf.ScoreReward[i].BoxId);
            GiveDrops(s, drops);
            var ack = new TimeLimitedScoreRewardAck { Result = 0 };
            ack.ItemList.AddRange(drops);
            s.Send(ack);
        }

        /// <summary>
        /// The recharge event open now (ActiveId 0: none) with its gift boxes.
        /// </summary>
        void Handle(Session s, RechargeActiveInfoReq req)
        {
            Account a = Account;
            ConfRechargeActiveInfo conf = Config.GetRechargeActiveInfoByTime(DateTime.Now);
            var ack = new RechargeActiveInfoAck();
            if (conf != null)
            {
                ack.ActiveId = conf.ID;
                ack.StartTime = conf.StartTime.Ticks;
                ack.EndTime = conf.EndTime.Ticks;
                ack.RechargeTotalNum = a.ActiveRechargeNum;
                foreach (ConfRechargeActiveRewardInfo r in Config.GetRechargeActiveRewardList(conf.ID))
                {
                    var box = new RechargeActiveInfoAck.GiftBoxInfo { AchieveNum = r.AchieveNum, IsOpen = a.ActiveBoxOpened.Contains(r.ID) };
                    box.BoxContent.AddRange(BoxContent(r.BoxId));
                    ack.GiftBoxList.Add(box);
                }
            }
            s.Send(ack);
        }

        /// <summary>
        /// A gift box of the event gives its content once, when the event's recharge reaches its AchieveNum.
        /// </summary>
        void Handle(Session s, RechargeActiveGiftBoxOpenReq req)
        {
            Account a = Account;
            ConfRechargeActiveInfo conf = Config.GetRechargeActiveInfoByTime(DateTime.Now);
            ConfRechargeActiveRewardInfo r = conf == null ? null : Config.GetRechargeActiveRewardList(conf.ID).FirstOrDefault(x => x.AchieveNum == req.AchieveNum);
            if (r == null || a.ActiveBoxOpened.Contains(r.ID) || a.ActiveRechargeNum < r.AchieveNum)
            {
                s.Send(new RechargeActiveGiftBoxOpenAck { Result = RewardRefused, AchieveNum = req.AchieveNum });
                return;
            }
            a.ActiveBoxOpened.Add(r.ID);
            List<ProDropItemInfo> drops = BoxContent(r.BoxId);
            GiveDrops(s, drops);
            var ack = new RechargeActiveGiftBoxOpenAck { Result = 0, AchieveNum = r.AchieveNum };
            ack.BoxContent.AddRange(drops);
            s.Send(ack);
        }

        /// <summary>
        /// Also sent with the initial data: the meals taken today.
        /// </summary>
        MesshallInfoAck MesshallInfo(DateTime now)
        {
            return new MesshallInfoAck { FinishedLunch = Account.LunchDay == now.Date, FinishedSupper = Account.SupperDay == now.Date };
        }

        void Handle(Session s, MesshallInfoReq req)
        {
            s.Send(MesshallInfo(DateTime.Now));
        }

        /// <summary>
        /// A meal once a day from its start hour (MessHall*StartTime); from its end hour on it is packed.
        /// </summary>
        void Handle(Session s, MesshallMealReq req)
        {
            DateTime now = DateTime.Now;
            Account a = Account;
            int start = Config.Const(req.IsLunch ? ConfigableConstId.MessHallLunchStartTime : ConfigableConstId.MessHallSupperStartTime);
            int end = Config.Const(req.IsLunch ? ConfigableConstId.MessHallLunchEndTime : ConfigableConstId.MessHallSupperEndTime);
            int result = now.Hour < start ? MealNotYet : (req.IsLunch ? a.LunchDay : a.SupperDay) == now.Date ? MealEaten : 0;
            if (result == 0)
            {
                if (req.IsLunch) a.LunchDay = now.Date; else a.SupperDay = now.Date;
                a.Recover(now, Config);
                a.Strength += MealStrength;
                s.Send(StrengthEnergyNtf(now));
            }
            s.Send(new MesshallMealAck { Result = result, IsLunch = req.IsLunch, IsSupper = !req.IsLunch, IsPacked = now.Hour >= end });
        }

        /// <summary>
        /// The treasure hunt open now; a new hunt starts on the start square of a new board; what it
        /// gave is kept for the day.
        /// </summary>
        ConfTreasureHuntInfo TreasureHunt(DateTime now)
        {
            Account a = Account;
            ConfTreasureHuntInfo conf = Config.GetTreasureHuntInfoByTime(now);
            if (conf != null && a.TreasureHuntId != conf.ID)
            {
                a.TreasureHuntId = conf.ID;
                a.TreasureStep = a.TreasureFood = 0;
                a.TreasureMultiple = 1;
                NewTreasureBoard(conf);
            }
            if (a.TreasureItemDay != now.Date)
            {
                a.TreasureItemDay = now.Date;
                a.TreasureItems.Clear();
            }
            return conf;
        }

        /// <summary>
        /// A circle of the hunt's group at random.
        /// </summary>
        void NewTreasureBoard(ConfTreasureHuntInfo conf)
        {
            List<int> circles = Config.GetTreasureHuntMapCircleGroupInfoById(conf.CircleGroupId).CircleList;
            Account.TreasureBoard.Clear();
            Account.TreasureBoard.AddRange(Config.GetTreasureHuntMapCircleInfoById(circles[_activityRandom.Next(circles.Count)]).CheckerboardList);
        }

        void Handle(Session s, TreasureHuntBriefInfoReq req)
        {
            ConfTreasureHuntInfo conf = TreasureHunt(DateTime.Now);
            s.Send(conf == null ? new TreasureHuntBriefInfoAck() : new TreasureHuntBriefInfoAck
            {
                Id = conf.ID, StartTime = conf.StartTime.Ticks, EndTime = conf.EndTime.Ticks,
                RewardItemType = (int)conf.RewardItemType, RewardItemId = conf.RewardItemId,
            });
        }

        void Handle(Session s, TreasureHuntDetailInfoReq req)
        {
            Account a = Account;
            ConfTreasureHuntInfo conf = TreasureHunt(DateTime.Now);
            var ack = new TreasureHuntDetailInfoAck();
            if (conf != null)
            {
                ack.StartTime = conf.StartTime.Ticks;
                ack.EndTime = conf.EndTime.Ticks;
                ack.RewardItemType = (int)conf.RewardItemType;
                ack.RewardItemId = conf.RewardItemId;
                ack.CurrentStep = a.TreasureStep;
                ack.CurrentFood = a.TreasureFood;
                ack.CheckerboardList.AddRange(a.TreasureBoard);
            }
            s.Send(ack);
        }

        /// <summary>
        /// Each of StepMoveNum moves takes one food, or StrengthSupplementNum gold without food, and
        /// rolls a die (1 to 6). The step landed on gives its item (the final prize: the hunt's
        /// treasure) times the multiple that a double-reward step set, adds food or sets the multiple.
        /// A roll past the last step ends on the start square, where a new board is laid.
        /// </summary>
        void Handle(Session s, TreasureHuntStepMoveReq req)
        {
            Account a = Account;
            ConfTreasureHuntInfo conf = TreasureHunt(DateTime.Now);
            int n = req.StepMoveNum, price = Config.Const(ConfigableConstId.StrengthSupplementNum);
            int gold = Math.Max(0, n - a.TreasureFood) * price;
            int result = conf == null || n <= 0 ? TreasureHuntClosed : a.GoldMoney < gold ? TreasureHuntNoGold : 0;
            var ack = new TreasureHuntStepMoveAck { Result = result };
            if (result == 0)
            {
                bool newBoard = false;
                var drops = new List<ProDropItemInfo>();
                for (int i = 0; i < n; i++)
                {
                    if (a.TreasureFood > 0) a.TreasureFood--; else a.GoldMoney -= price;
                    int roll = _activityRandom.Next(1, 7);
                    Log("treasure hunt: rolled " + roll + " from step " + a.TreasureStep);
                    a.TreasureStep += roll;
                    if (a.TreasureStep > a.TreasureBoard.Count)
                    {
                        a.TreasureStep = 0;
                        NewTreasureBoard(conf);
                        newBoard = true;
                        continue;
                    }
                    ConfTreasureHuntCheckerboardInfo step = Config.GetTreasureHuntCheckerboardInfoById(a.TreasureBoard[a.TreasureStep - 1]);
                    switch (step.EventType)
                    {
                        case CheckerboardType.AddFood:
                            a.TreasureFood += step.ItemNum;
                            break;
                        case CheckerboardType.DoubleReward:
                            a.TreasureMultiple = step.ItemNum;
                            break;
                        case CheckerboardType.GetItem:
                        case CheckerboardType.FinalPrize:
                            bool prize = step.EventType == CheckerboardType.FinalPrize;
                            drops.Add(new ProDropItemInfo { Type = (int)(prize ? conf.RewardItemType : step.ItemType), Id = prize ? conf.RewardItemId : step.ItemId, Num = (uint)(step.ItemNum * a.TreasureMultiple) });
                            a.TreasureMultiple = 1;
                            break;
                    }
                }
                if (gold > 0)
                    s.Send(a.MoneyNtf());
                GiveDrops(s, drops);
                a.TreasureItems.AddRange(drops);
                ack.CurrentStep = a.TreasureStep;
                ack.CurrentFood = a.TreasureFood;
                if (newBoard)
                    ack.CheckerboardList.AddRange(a.TreasureBoard);
                ack.ItemList.AddRange(drops);
            }
            s.Send(ack);
        }

        /// <summary>
        /// What the hunt gave today, one entry per item.
        /// </summary>
        void Handle(Session s, TreasureHuntItemListReq req)
        {
            TreasureHunt(DateTime.Now);
            var ack = new TreasureHuntItemListAck();
            ack.ItemList.AddRange(Account.TreasureItems.GroupBy(d => new { d.Type, d.Id }).Select(g => new ProDropItemInfo { Type = g.Key.Type, Id = g.Key.Id, Num = (uint)g.Sum(d => d.Num) }));
            s.Send(ack);
        }
    }
}
