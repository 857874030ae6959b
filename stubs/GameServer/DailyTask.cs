// Stands in for the game's server: daily tasks and their bonus boxes, the daily sign-in, the
// player-level profit and the time reward.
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
        /// The day the daily counts, rewards and taken boxes (bit i = box i) belong to.
        /// </summary>
        public DateTime DailyDate;
        public readonly Dictionary<DailyTaskType, int> DailyCounts = new Dictionary<DailyTaskType, int>();
        public readonly HashSet<DailyTaskType> DailyRewarded = new HashSet<DailyTaskType>();
        public int DailyBonusTaken;
        /// <summary>
        /// Days signed in this seven-day round, and the date of the last one.
        /// </summary>
        public int SignInDays;
        public DateTime LastSignIn;
        /// <summary>
        /// Bit i: the level profit of index i is taken.
        /// </summary>
        public int LevelProfitTaken;
        /// <summary>
        /// Time rewards waiting, and when the next one comes (while below the maximum).
        /// </summary>
        public int TimeRewardCount;
        public DateTime TimeRewardTime;

        /// <summary>
        /// Starts the daily tasks over on a new day.
        /// </summary>
        public void DailyReset(DateTime now)
        {
            if (DailyDate == now.Date)
                return;
            DailyDate = now.Date;
            DailyCounts.Clear();
            DailyRewarded.Clear();
            DailyBonusTaken = 0;
        }

        public int DailyCount(DailyTaskType type)
        {
            int n;
            return DailyCounts.TryGetValue(type, out n) ? n : 0;
        }
    }

    public partial class GameServer
    {
        /// <summary>
        /// One time reward comes back per period, up to the maximum; a new account has the first at once.
        /// </summary>
        public const int TimeRewardPeriod = 1800, TimeRewardMax = 3;
        public const int LevelProfitTaken = -1;
        public const int LevelProfitLowLevel = -2;

        /// <summary>
        /// A successful ack of these counts once for its daily task.
        /// </summary>
        static readonly Dictionary<Type, DailyTaskType> DailyTaskAcks = new Dictionary<Type, DailyTaskType>
        {
            { typeof(PVECommonFightResultVerifyAck), DailyTaskType.PVEInstance },
            { typeof(ArenaPVPFightAck), DailyTaskType.ArenaFight },
            { typeof(KognfuRobPVPFightAck), DailyTaskType.KongfuRob },
            { typeof(MallGachaAck), DailyTaskType.Gacha },
            { typeof(TimeLimitedGachaAck), DailyTaskType.Gacha },
            { typeof(EquipReformAck), DailyTaskType.EquipReform },
            { typeof(MesshallMealAck), DailyTaskType.MessHall },
            { typeof(PVEActiveFightResultVerifyAck), DailyTaskType.ActiveInstance },
            { typeof(JuxianzhuangFightResultVerifyAck), DailyTaskType.JuxianzhuangTask },
        };

        /// <summary>
        /// Called by the session after each message it sends: what the account did (a successful ack
        /// above) counts for its daily task, and the client gets the new daily task info; cards,
        /// equipment and kongfu the client is told of join the gallery.
        /// </summary>
        internal void Sent(Session s, object msg)
        {
            NoteHad(msg);
            DailyTaskType type;
            if (!DailyTaskAcks.TryGetValue(msg.GetType(), out type) || (int)msg.GetType().GetProperty("Result").GetValue(msg) != 0)
                return;
            Account.DailyReset(DateTime.Now);
            Account.DailyCounts[type] = Account.DailyCount(type) + 1;
            if (Config.GetDailyTaskInfo(type) != null)
                s.Send(DailyTaskInfo());
        }

        /// <summary>
        /// Sent with the initial data: the daily tasks, the sign-in state and the time rewards waiting.
        /// </summary>
        void SendDailyInfo(Session s)
        {
            s.Send(DailyTaskInfo());
            s.Send(SignInfo(DateTime.Now));
            s.Send(new TimeRewardNumberNtf { RewardNum = TimeRewards(DateTime.Now) });
        }

        /// <summary>
        /// Every configured daily task with today's count.
        /// </summary>
        DailyTaskInfoAck DailyTaskInfo()
        {
            Account.DailyReset(DateTime.Now);
            var ack = new DailyTaskInfoAck { BonusTaken = Account.DailyBonusTaken };
            foreach (ConfDailyTaskInfo t in Config.All<ConfDailyTaskInfo>())
                ack.TaskInfo.Add(DailyTask(t.TaskType));
            return ack;
        }

        ProDailyTaskInfo DailyTask(DailyTaskType type)
        {
            return new ProDailyTaskInfo { Type = (int)type, CompletedNumToday = Account.DailyCount(type), HasRewarded = Account.DailyRewarded.Contains(type) };
        }

        void Handle(Session s, DailyTaskInfoReq req)
        {
            s.Send(DailyTaskInfo());
        }

        /// <summary>
        /// A task done AchieveNum times today gives its reward once.
        /// </summary>
        void Handle(Session s, DailyTaskSingleRewardReq req)
        {
            Account.DailyReset(DateTime.Now);
            var type = (DailyTaskType)req.Type;
            ConfDailyTaskInfo conf = Config.GetDailyTaskInfo(type);
            if (conf == null || Account.DailyCount(type) < conf.AchieveNum || Account.DailyRewarded.Contains(type))
            {
                s.Send(new DailyTaskSingleRewardAck { Result = RewardRefused, TaskInfo = DailyTask(type) });
                return;
            }
            Account.DailyRewarded.Add(type);
            List<ProDropItemInfo> drops = conf.Reward.Select(r => new ProDropItemInfo { Type = (int)r.Type, Id = r.Id, Num = r.Num }).ToList();
            GiveDrops(s, drops);
            var ack = new DailyTaskSingleRewardAck { Result = 0, TaskInfo = DailyTask(type) };
            ack.DropItem.AddRange(drops);
            s.Send(ack);
        }

        /// <summary>
        /// Box i opens once when today's finished tasks reach its AchieveNum.
        /// </summary>
        void Handle(Session s, DailyTaskBonusBoxReq req)
        {
            Account.DailyReset(DateTime.Now);
            ConfDailyTaskBonusBox box = Config.GetDailyTaskBonusBox(req.BoxIndex);
            int finished = Config.All<ConfDailyTaskInfo>().Count(t => Account.DailyCount(t.TaskType) >= t.AchieveNum);
            if (box == null || (Account.DailyBonusTaken & (1 << req.BoxIndex)) != 0 || finished < box.AchieveNum)
            {
                s.Send(new DailyTaskBonusBoxAck { Result = RewardRefused, BonusTaken = Account.DailyBonusTaken });
                return;
            }
            Account.DailyBonusTaken |= 1 << req.BoxIndex;
            List<ProDropItemInfo> drops = box.Reward.Select(r => new ProDropItemInfo { Type = (int)r.Type, Id = r.Id, Num = r.Num }).ToList();
            GiveDrops(s, drops);
            var ack = new DailyTaskBonusBoxAck { Result = 0, BonusTaken = Account.DailyBonusTaken };
            ack.DropItem.AddRange(drops);
            s.Send(ack);
        }

        /// <summary>
        /// The days of the round (one per ConfSignInInfo row), signed or not; a full round starts over the next day.
        /// </summary>
        PlayerSignInfoAck SignInfo(DateTime now)
        {
            Account a = Account;
            int days = Config.All<ConfSignInInfo>().Count;
            if (a.SignInDays >= days && a.LastSignIn.Date != now.Date)
                a.SignInDays = 0;
            var ack = new PlayerSignInfoAck { HasSignInToday = a.LastSignIn.Date == now.Date };
            for (int day = 1; day <= days; day++)
                ack.SignInfo.Add(new ProSignInInfo { SignInDay = day, HasSignIn = day <= a.SignInDays });
            return ack;
        }

        void Handle(Session s, PlayerSignInfoReq req)
        {
            s.Send(SignInfo(DateTime.Now));
        }

        /// <summary>
        /// Once a day: the next day of the round gives its content.
        /// </summary>
        void Handle(Session s, PlayerSignInRewardReq req)
        {
            DateTime now = DateTime.Now;
            PlayerSignInfoAck info = SignInfo(now);
            ConfSignInInfo conf = Config.GetSignInInfo(Account.SignInDays + 1);
            if (info.HasSignInToday || conf == null)
            {
                var refused = new PlayerSignInRewardAck { Result = RewardRefused };
                refused.SignInfo.AddRange(info.SignInfo);
                s.Send(refused);
                return;
            }
            Account.SignInDays++;
            Account.LastSignIn = now;
            List<ProDropItemInfo> drops = conf.Content.Select(c => new ProDropItemInfo { Type = (int)c.Type, Id = c.Id, Num = c.Num }).ToList();
            GiveDrops(s, drops);
            var ack = new PlayerSignInRewardAck { Result = 0 };
            ack.SignInfo.AddRange(SignInfo(now).SignInfo);
            ack.DropInfo.AddRange(drops);
            s.Send(ack);
        }

        void Handle(Session s, PlayerLevelProfitInfoReq req)
        {
            s.Send(new PlayerLevelProfitInfoAck { ProfitTaken = Account.LevelProfitTaken });
        }

        /// <summary>
        /// The profit of an index gives its diamonds once, from its NeedLevel on.
        /// </summary>
        void Handle(Session s, PlayerLevelProfitGetReq req)
        {
            Account a = Account;
            ConfPlayerLevelProfit conf = Config.GetPlayerLevelProfitInfoByIndex(req.Index);
            int result = conf == null ? RewardRefused
                : (a.LevelProfitTaken & (1 << req.Index)) != 0 ? LevelProfitTaken
                : a.Level < conf.NeedLevel ? LevelProfitLowLevel : 0;
            if (result != 0)
            {
                s.Send(new PlayerLevelProfitGetAck { Result = result, ProfitTaken = a.LevelProfitTaken });
                return;
            }
            a.LevelProfitTaken |= 1 << req.Index;
            GiveDrops(s, new[] { new ProDropItemInfo { Type = (int)ItemType.GoldMoney, Num = conf.GoldMoneyNum } });
            s.Send(new PlayerLevelProfitGetAck { Result = 0, ProfitTaken = a.LevelProfitTaken });
        }

        /// <summary>
        /// The time rewards waiting by now.
        /// </summary>
        int TimeRewards(DateTime now)
        {
            Account a = Account;
            if (a.TimeRewardTime == default(DateTime))
                a.TimeRewardTime = now;
            while (a.TimeRewardCount < TimeRewardMax && now >= a.TimeRewardTime)
            {
                a.TimeRewardCount++;
                a.TimeRewardTime = a.TimeRewardTime.AddSeconds(TimeRewardPeriod);
            }
            if (a.TimeRewardCount >= TimeRewardMax)
                a.TimeRewardTime = now.AddSeconds(TimeRewardPeriod);
            return a.TimeRewardCount;
        }

        readonly Random _timeRewardRandom = new Random();

        /// <summary>
        /// A waiting time reward gives the content of the static box that ConfTimeRewardDropInfo picks by weight.
        /// </summary>
        void Handle(Session s, TimeRewardReq req)
        {
            ConfTimeRewardDropInfo pick = Config.GetTimeRewardDropInfo(_timeRewardRandom);
            ConfStaticBox box = pick == null ? null : Config.GetStaticBoxInfo(pick.ID);
            if (TimeRewards(DateTime.Now) == 0 || box == null)
            {
                s.Send(new TimeRewardAck { Result = RewardRefused });
                return;
            }
            Account.TimeRewardCount--;
            List<ProDropItemInfo> drops = BoxContent(pick.ID);
            GiveDrops(s, drops);
            var ack = new TimeRewardAck { Result = 0 };
            ack.ItemList.AddRange(drops);
            s.Send(ack);
        }
    }
}
