// Stands in for the game's server: PVE instance progress, star chests, sweeps, challenge refreshes
// and what a won fight pays.
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// The day the levels' daily challenge and refresh counts belong to.
        /// </summary>
        public DateTime InstanceDay;

        /// <summary>
        /// A new day clears every level's challenge and refresh counts.
        /// </summary>
        public void InstanceDailyReset(DateTime now)
        {
            if (InstanceDay == now.Date)
            {
                return;
            }
            InstanceDay = now.Date;
            foreach (ProPveLevelInfo level in Chapters.SelectMany(c => c.DifficultList).SelectMany(d => d.LevelList))
            {
                level.CompletedCountToday = 0;
                level.RefreshCountToday = 0;
            }
        }

        /// <summary>
        /// The progress entry of a difficulty, made (boxes locked) when missing.
        /// </summary>
        public ProPveInstanceDifficultInfo InstanceDifficulty(int instanceId, uint difficulty, ConfPveLevelListInfo list)
        {
            ProPveInstanceInfo chapter = Chapters.FirstOrDefault(c => c.InstanceId == instanceId);
            if (chapter == null)
            {
                Chapters.Add(chapter = new ProPveInstanceInfo { InstanceId = instanceId });
            }
            ProPveInstanceDifficultInfo d = chapter.DifficultList.FirstOrDefault(x => x.Difficulty == difficulty);
            if (d == null)
            {
                chapter.DifficultList.Add(d = new ProPveInstanceDifficultInfo { Difficulty = difficulty });
                d.BoxState.AddRange(list.Reward.Select(r => (int)BoxState.BoxState_Locked));
            }
            return d;
        }

        /// <summary>
        /// The progress of a level, or null when it has none yet.
        /// </summary>
        public ProPveLevelInfo InstanceLevel(int instanceId, uint difficulty, int levelId)
        {
            ProPveInstanceInfo chapter = Chapters.FirstOrDefault(c => c.InstanceId == instanceId);
            ProPveInstanceDifficultInfo d = chapter == null ? null : chapter.DifficultList.FirstOrDefault(x => x.Difficulty == difficulty);
            return d == null ? null : d.LevelList.FirstOrDefault(l => l.LevelId == levelId);
        }
    }

    public partial class GameServer
    {
        /// <summary>
        /// Results of the instance requests: the instance, difficulty or level is unknown or not open,
        /// the request breaks a rule (stars, level, VIP, challenges left, box state), or the strength or
        /// gold is short.
        /// </summary>
        public const int InstanceUnknown = 1, InstanceRefused = 2, InstanceNotEnough = 3;

        /// <summary>
        /// A won fight pays the strength spent as player exp, GameMoneyPerMonsterLevel money and
        /// CardExpPerMonsterLevel exp to each fighting card per monster level.
        /// </summary>
        public const int GameMoneyPerMonsterLevel = 50, CardExpPerMonsterLevel = 20;

        /// <summary>
        /// A level as the config places it: its instance's difficulty list and its position there.
        /// </summary>
        public class PveLevelRef
        {
            public ConfPveInstanceInfo Instance;
            public ConfPveLevelListInfo List;
            public ConfPveLevelInfo Level;
            public uint Difficulty;
            public int Index;
        }

        /// <summary>
        /// Difficulty n (Easy = 1) is the instance's n-th level list; null when the config has no such level there.
        /// </summary>
        public PveLevelRef FindPveLevel(int instanceId, uint difficulty, int levelId)
        {
            ConfPveInstanceInfo instance = Config.GetPveInstanceInfo(instanceId);
            if (instance == null || difficulty < 1 || difficulty > instance.InstanceDifficultList.Count)
            {
                return null;
            }
            ConfPveLevelListInfo list = Config.GetPveLevelListInfo(instance.InstanceDifficultList[(int)difficulty - 1]);
            int index = list == null ? -1 : list.SortLevelList.IndexOf(levelId);
            if (index < 0)
            {
                return null;
            }
            return new PveLevelRef { Instance = instance, List = list, Level = Config.GetPveLevelInfo(levelId), Difficulty = difficulty, Index = index };
        }

        /// <summary>
        /// Open as the client unlocks levels: after the level before it; a first Easy level with its
        /// instance (the first, or the one after a completed instance); a first Hard or Hell level
        /// once the difficulty below is completed with every star.
        /// </summary>
        public bool IsPveLevelOpen(PveLevelRef r)
        {
            if (r.Index > 0)
            {
                ProPveLevelInfo prev = Account.InstanceLevel(r.Instance.InstanceId, r.Difficulty, r.List.SortLevelList[r.Index - 1]);
                return prev != null && prev.IsCompleted;
            }
            if (r.Difficulty == (uint)InstanceDifficultType.Easy)
            {
                return r.Instance.UnlockInstanceId == 0 || IsDifficultyCleared(r.Instance.UnlockInstanceId, r.Difficulty, false);
            }
            return IsDifficultyCleared(r.Instance.InstanceId, r.Difficulty - 1, true);
        }

        bool IsDifficultyCleared(int instanceId, uint difficulty, bool allStars)
        {
            ConfPveInstanceInfo instance = Config.GetPveInstanceInfo(instanceId);
            ConfPveLevelListInfo list = instance == null || difficulty > instance.InstanceDifficultList.Count ? null : Config.GetPveLevelListInfo(instance.InstanceDifficultList[(int)difficulty - 1]);
            if (list == null || list.SortLevelList.Count == 0)
            {
                return false;
            }
            List<ProPveLevelInfo> levels = list.SortLevelList.Select(id => Account.InstanceLevel(instanceId, difficulty, id)).ToList();
            return levels.Last() != null && levels.Last().IsCompleted && (!allStars || levels.All(l => l != null && l.StarNum == 3));
        }

        /// <summary>
        /// Challenges left today.
        /// </summary>
        static int ChallengesLeft(PveLevelRef r, ProPveLevelInfo progress)
        {
            return r.Level.MaxChallengeCount - (progress == null ? 0 : progress.CompletedCountToday);
        }

        /// <summary>
        /// Pays one won fight of the level (sweeps included): strength, player exp with level-ups, money,
        /// card exp to the fighting cards, one of each item drop, and the boss drops (an essence level's
        /// only on its first clear). Sends the notices and returns what was paid.
        /// </summary>
        public ProFightDropInfo PayPveWin(Session s, PveLevelRef r, bool firstClear)
        {
            Account a = Account;
            DateTime now = DateTime.Now;
            a.Recover(now, Config);
            a.Strength -= r.Level.StrengthCost;
            s.Send(StrengthEnergyNtf(now));

            var drop = new ProFightDropInfo { OrgPlayerLevel = a.Level, PlayerExp = r.Level.StrengthCost, GameMoney = GameMoneyPerMonsterLevel * r.Level.MonsterLevel };
            a.Exp += drop.PlayerExp;
            ConfPlayerLevelInfo levelInfo;
            while ((levelInfo = Config.GetPlayerLevelInfo(a.Level)) != null && Config.GetPlayerLevelInfo(a.Level + 1) != null && a.Exp >= levelInfo.LevelUpExp)
            {
                a.Exp -= levelInfo.LevelUpExp;
                a.Level++;
            }
            drop.NewPlayerLevel = a.Level;
            drop.IsPlayerLevelUp = drop.NewPlayerLevel > drop.OrgPlayerLevel;
            s.Send(new PlayerExpNtf { CurrentLevel = (uint)a.Level, Exp = a.Exp });

            foreach (TeamSlot slot in a.Team.Where(t => t.Index < ConstDefine.BattleTeamFightingCount))
            {
                ProCardInfo card = a.Cards.First(c => c.InstanceId == slot.CardInstanceId);
                int gain = CardExpPerMonsterLevel * r.Level.MonsterLevel;
                card.Exp += gain;
                ConfCardLevelInfo cardLevel;
                while ((cardLevel = Config.GetCardLevelInfo(card.Level)) != null && card.Exp >= cardLevel.Exp && card.Level < a.Level && Config.GetCardLevelInfo(card.Level + 1) != null)
                {
                    card.Exp -= cardLevel.Exp;
                    card.Level++;
                }
                if (cardLevel != null)
                {
                    card.Exp = Math.Min(card.Exp, cardLevel.Exp);
                }
                drop.CardExp.Add(new ProCardExpInfo { CardInstanceId = card.InstanceId, Exp = gain });
                s.Send(new CardExpNtf { CardInstanceId = card.InstanceId, Exp = card.Exp, Level = card.Level });
            }

            AddDrop(drop.ItemDrop, ItemType.GameMoney, 0, (uint)drop.GameMoney);
            foreach (PveLevelDropItem item in r.Level.ItemDropList)
            {
                AddDrop(drop.ItemDrop, item.Type, item.Id, 1);
            }
            if (!r.Level.IsEssenceLevel || firstClear)
            {
                foreach (PveLevelDropItem item in r.Level.BossItemDropList)
                {
                    AddDrop(drop.ItemDrop, item.Type, item.Id, 1);
                }
            }
            GiveDrops(s, drop.ItemDrop);
            drop.ItemDrop.RemoveAll(d => d.Type == (int)ItemType.GameMoney);
            return drop;
        }

        /// <summary>
        /// Sweeps a level already won with at least one star, SweepCount times: from the player level
        /// InstanceSweepOnePlayerLevel, more than once a request only from the VIP level
        /// InstanceSweepTenVIPLevel, within the challenges left and the strength.
        /// </summary>
        void Handle(Session s, InstanceSweepReq req)
        {
            Account a = Account;
            a.InstanceDailyReset(DateTime.Now);
            a.Recover(DateTime.Now, Config);
            PveLevelRef r = FindPveLevel(req.InstanceId, req.InstanceDifficulty, req.LevelId);
            ProPveLevelInfo level = r == null ? null : a.InstanceLevel(req.InstanceId, req.InstanceDifficulty, req.LevelId);
            int count = (int)req.SweepCount;
            int result = r == null ? InstanceUnknown
                : level == null || level.StarNum == 0 || count < 1 || a.Level < Config.Const(ConfigableConstId.InstanceSweepOnePlayerLevel)
                  || (count > 1 && a.VIPLevel < Config.Const(ConfigableConstId.InstanceSweepTenVIPLevel)) || ChallengesLeft(r, level) < count ? InstanceRefused
                : a.Strength < r.Level.StrengthCost * count ? InstanceNotEnough : 0;
            var ack = new InstanceSeepAck { Result = result };
            if (result == 0)
            {
                for (int i = 0; i < count; i++)
                {
                    ack.DropInfo.Add(PayPveWin(s, r, false));
                    level.CompletedCountToday++;
                }
                ack.CompletedCountToday = level.CompletedCountToday;
            }
            Log("sweep level " + req.LevelId + " x" + count + ": " + result);
            s.Send(ack);
        }

        /// <summary>
        /// Opens a star chest of a difficulty once its stars are reached (BoxState_Ready): pays the
        /// static box of the reward's ItemId.
        /// </summary>
        void Handle(Session s, InstanceChestRewardReq req)
        {
            ConfPveInstanceInfo instance = Config.GetPveInstanceInfo(req.InstanceId);
            ConfPveLevelListInfo list = instance == null || req.InstanceDifficulty < 1 || req.InstanceDifficulty > instance.InstanceDifficultList.Count ? null
                : Config.GetPveLevelListInfo(instance.InstanceDifficultList[(int)req.InstanceDifficulty - 1]);
            ConfStaticBox box = list == null || req.StarBonusIndex >= list.Reward.Count ? null : Config.GetStaticBoxInfo(list.Reward[(int)req.StarBonusIndex].ItemId);
            ProPveInstanceDifficultInfo d = box == null ? null : Account.InstanceDifficulty(req.InstanceId, req.InstanceDifficulty, list);
            int result = box == null ? InstanceUnknown : d.BoxState[(int)req.StarBonusIndex] != (int)BoxState.BoxState_Ready ? InstanceRefused : 0;
            var ack = new InstanceChestRewardAck { Result = result };
            if (result == 0)
            {
                d.BoxState[(int)req.StarBonusIndex] = (int)BoxState.BoxState_Got;
                ack.ItemList.AddRange(BoxContent(list.Reward[(int)req.StarBonusIndex].ItemId));
                GiveDrops(s, ack.ItemList);
            }
            Log("star chest " + req.InstanceId + "/" + req.InstanceDifficulty + "/" + req.StarBonusIndex + ": " + result);
            s.Send(ack);
        }

        /// <summary>
        /// Gives a level whose challenges are used up today its challenges again, for the VIP level's
        /// price of this refresh (InstanceChallengeRefreshCost by refreshes done today), up to
        /// InstanceChallengeRefreshCount a day.
        /// </summary>
        void Handle(Session s, InstanceChallengeRefreshReq req)
        {
            Account a = Account;
            a.InstanceDailyReset(DateTime.Now);
            PveLevelRef r = FindPveLevel(req.InstanceId, req.InstanceDifficulty, req.LevelId);
            ProPveLevelInfo level = r == null ? null : a.InstanceLevel(req.InstanceId, req.InstanceDifficulty, req.LevelId);
            ConfVIPPrivilege vip = Config.GetVIPPrivilege(a.VIPLevel);
            int result = level == null ? InstanceUnknown
                : ChallengesLeft(r, level) > 0 || level.RefreshCountToday >= vip.InstanceChallengeRefreshCount ? InstanceRefused
                : a.GoldMoney < vip.InstanceChallengeRefreshCost[level.RefreshCountToday] ? InstanceNotEnough : 0;
            var ack = new InstanceChallengeRefreshAck { Result = result };
            if (result == 0)
            {
                a.GoldMoney -= vip.InstanceChallengeRefreshCost[level.RefreshCountToday];
                level.RefreshCountToday++;
                level.CompletedCountToday = 0;
                ack.ChallengeNumSupply = level.RefreshCountToday;
                s.Send(a.MoneyNtf());
            }
            Log("challenge refresh level " + req.LevelId + ": " + result);
            s.Send(ack);
        }
    }
}
