// Stands in for the game's server: the PVE events, i.e. the treasure (active) instances and the
// JuXianZhuang event: their state, the result check of their fights (replayed on the project's
// simulator), JuXianZhuang sweeps and challenge refreshes.
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// The day the event counts below belong to.
        /// </summary>
        public DateTime PveEventDay;
        /// <summary>
        /// Active instance id to fights won today.
        /// </summary>
        public readonly Dictionary<int, int> ActiveInstanceWinsToday = new Dictionary<int, int>();
        public int JuxianzhuangChallengeNumLeft;
        public int JuxianzhuangRefreshCount;
        /// <summary>
        /// JuXianZhuang levels won at least once.
        /// </summary>
        public readonly HashSet<int> JuxianzhuangCompleted = new HashSet<int>();

        /// <summary>
        /// A new day clears the active instances' wins and gives JuXianZhuang its challenges again.
        /// </summary>
        public void PveEventDailyReset(DateTime now)
        {
            if (PveEventDay == now.Date)
            {
                return;
            }
            PveEventDay = now.Date;
            ActiveInstanceWinsToday.Clear();
            JuxianzhuangChallengeNumLeft = GameServer.JuxianzhuangChallengesADay;
            JuxianzhuangRefreshCount = 0;
        }
    }

    public partial class GameServer
    {
        /// <summary>
        /// Challenges of the JuXianZhuang event a day (and after each refresh).
        /// </summary>
        public const int JuxianzhuangChallengesADay = 3;

        int FunctionLevel(UIFunctionType type)
        {
            return Config.GetMainSceneUIFunctionLevelRequirement(type).NeedLevel;
        }

        /// <summary>
        /// Open while a ConfActiveInstanceBonus row of its id covers now.
        /// </summary>
        bool IsActiveInstanceOpen(int id)
        {
            return Config.GetActiveInstanceBonus(DateTime.Now).Any(b => b.Key == id);
        }

        /// <summary>
        /// Wins left today: the largest MaxChallengeCount of its levels less today's wins.
        /// </summary>
        int ActiveInstanceChallengesLeft(ConfActiveInstanceInfo conf)
        {
            int wins;
            Account.ActiveInstanceWinsToday.TryGetValue(conf.ID, out wins);
            return conf.SortLevelList.Max(l => Config.GetPveLevelInfo(l.LevelId).MaxChallengeCount) - wins;
        }

        /// <summary>
        /// Every active instance with its open state and challenges left.
        /// </summary>
        void Handle(Session s, ActiveInstanceInfoReq req)
        {
            Account.PveEventDailyReset(DateTime.Now);
            var ack = new ActiveInstanceInfoAck();
            foreach (ConfActiveInstanceInfo conf in Config.All<ConfActiveInstanceInfo>())
            {
                ack.InstanceInfo.Add(new ProPVEActiveInstanceInfo { ActiveInstanceId = conf.ID, IsOpen = IsActiveInstanceOpen(conf.ID), ChallengeCountLeft = ActiveInstanceChallengesLeft(conf) });
            }
            s.Send(ack);
        }

        /// <summary>
        /// Replays a fight (ReplayPveFight) and gives 0 for a win it reproduces, PveFightLost for a
        /// reproduced loss, PveFightNotReproduced otherwise.
        /// </summary>
        int ReplayResult(int levelId, int monsterLevel, int seed, ProPveBattleSimCtx simCtx)
        {
            PveBattle battle = ReplayPveFight(new PVECommonFightResultVerifyReq { PveLevelId = levelId, RandomSeed = seed, SimCtx = simCtx }, monsterLevel);
            return !battle.IsBattleEnd || battle.SimCtx.WinTeam != simCtx.Result ? PveFightNotReproduced : battle.SimCtx.WinTeam != TeamId.ARMY ? PveFightLost : 0;
        }

        /// <summary>
        /// Checks a fight of a level of an open active instance that the player's level unlocks, with
        /// wins left and the strength: a reproduced win is paid (PayPveWin) and counts.
        /// </summary>
        void Handle(Session s, PVEActiveFightResultVerifyReq req)
        {
            Account a = Account;
            a.PveEventDailyReset(DateTime.Now);
            a.Recover(DateTime.Now, Config);
            ConfActiveInstanceInfo conf = Config.GetActiveInstanceInfo(req.PveInstanceId);
            ActiveInstanceLevel level = conf == null ? null : conf.SortLevelList.Find(l => l.LevelId == req.PveLevelId);
            ConfPveLevelInfo confLevel = level == null ? null : Config.GetPveLevelInfo(level.LevelId);
            int result = confLevel == null || req.SimCtx == null ? InstanceUnknown
                : !IsActiveInstanceOpen(conf.ID) || a.Level < FunctionLevel(UIFunctionType.ActiveInstance) || a.Level < level.UnlockPlayerLevel || ActiveInstanceChallengesLeft(conf) <= 0 ? InstanceRefused
                : a.Strength < confLevel.StrengthCost ? InstanceNotEnough
                : ReplayResult(confLevel.LevelId, confLevel.MonsterLevel, req.RandomSeed, req.SimCtx);
            var ack = new PVEActiveFightResultVerifyAck { Result = result, PveInstanceId = req.PveInstanceId };
            if (result == 0)
            {
                ack.DropInfo = PayPveWin(s, new PveLevelRef { Level = confLevel }, false);
                a.ActiveInstanceWinsToday[conf.ID] = a.ActiveInstanceWinsToday.GetValueOrDefault(conf.ID) + 1;
            }
            ack.ChallengeCountLeft = conf == null ? 0 : ActiveInstanceChallengesLeft(conf);
            Log("active instance " + req.PveInstanceId + " level " + req.PveLevelId + " fight result: " + result);
            s.Send(ack);
        }

        /// <summary>
        /// A level of the JuXianZhuang event: its monsters follow the player, the level's monster level
        /// plus a fifth of the player's level; the power asked for is that of its strongest wave, counted as a
        /// card's ((attack + HP) / 10 at that level).
        /// </summary>
        ProJuxianzhuangLevelInfo JuxianzhuangLevel(int instanceId, int levelId)
        {
            ConfPveLevelInfo conf = Config.GetPveLevelInfo(levelId);
            int monsterLevel = conf.MonsterLevel + Account.Level / 5;
            int power = 0;
            foreach (int waveId in Config.GetBattleInfo(conf.BattleId).WaveIdList)
            {
                int wavePower = 0;
                foreach (int id in Config.GetBattleWaveInfo(waveId).WaveMonsterIdList)
                {
                    ConfMonsterInfo m = Config.GetMonsterInfo(Config.GetBattleWaveMonsterInfo(id).MonsterId);
                    ConfPropertiesGrowsTemplate g = Config.GetPropertiesGrowsTemplate(m.PropertiesGrowsTemplateId);
                    int grows = g == null ? 0 : (g.PropertiesAttackGrows + g.PropertiesHPGrows) * (monsterLevel - 1);
                    wavePower += (m.InitPropertiesAttack + m.InitPropertiesHP + grows) / 10;
                }
                power = Math.Max(power, wavePower);
            }
            return new ProJuxianzhuangLevelInfo { InstanceId = instanceId, LevelId = levelId, IsCompleted = Account.JuxianzhuangCompleted.Contains(levelId), MonsterLevel = monsterLevel, FightPower = power };
        }

        /// <summary>
        /// The default (daily) JuXianZhuang event, from today to the next day's reset in DateTime
        /// ticks: every ConfJuxianzhuangInstanceInfo dungeon with the levels of the ConfPveLevelListInfo
        /// row of its id, one per difficulty.
        /// </summary>
        ProJuxianzhuangActiveInfo JuxianzhuangActive()
        {
            Account a = Account;
            a.PveEventDailyReset(DateTime.Now);
            var info = new ProJuxianzhuangActiveInfo { ActiveStartTime = a.PveEventDay.Ticks, ActiveEndTime = a.PveEventDay.AddDays(1).Ticks, ChallengeNumLeft = a.JuxianzhuangChallengeNumLeft, ChallengeNumSupply = a.JuxianzhuangRefreshCount };
            foreach (ConfJuxianzhuangInstanceInfo instance in Config.All<ConfJuxianzhuangInstanceInfo>())
            {
                info.InstanceIdList.Add(instance.ID);
                info.LevelInfo.AddRange(Config.GetPveLevelListInfo(instance.ID).SortLevelList.Select(id => JuxianzhuangLevel(instance.ID, id)));
            }
            return info;
        }

        /// <summary>
        /// The level of the default event (the only one this server runs), or null.
        /// </summary>
        ProJuxianzhuangLevelInfo FindJuxianzhuangLevel(bool isDefaultActive, int instanceId, int levelId)
        {
            return isDefaultActive ? JuxianzhuangActive().LevelInfo.Find(l => l.InstanceId == instanceId && l.LevelId == levelId) : null;
        }

        /// <summary>
        /// The default event; no dynamic one.
        /// </summary>
        void Handle(Session s, JuxianzhuangActiveInfoReq req)
        {
            s.Send(new JuxianzhuangActiveInfoAck { DefaultActive = JuxianzhuangActive() });
        }

        /// <summary>
        /// Checks a fight of an event level from the player level JuxianzhuangTask opens at, with a
        /// challenge left and the strength, on the level's monster level of the event: a reproduced win
        /// is paid (PayPveWin), completes the level and takes a challenge.
        /// </summary>
        void Handle(Session s, JuxianzhuangFightResultVerifyReq req)
        {
            Account a = Account;
            a.Recover(DateTime.Now, Config);
            ProJuxianzhuangLevelInfo level = FindJuxianzhuangLevel(req.IsDefaultActive, req.JuxianzhuangInstanceId, req.PveLevelId);
            ConfPveLevelInfo conf = level == null ? null : Config.GetPveLevelInfo(level.LevelId);
            int result = conf == null || req.SimCtx == null ? InstanceUnknown
                : a.Level < FunctionLevel(UIFunctionType.JuxianzhuangTask) || a.JuxianzhuangChallengeNumLeft <= 0 ? InstanceRefused
                : a.Strength < conf.StrengthCost ? InstanceNotEnough
                : ReplayResult(conf.LevelId, level.MonsterLevel, req.RandomSeed, req.SimCtx);
            var ack = new JuxianzhuangFightResultVerifyAck { Result = result };
            if (result == 0)
            {
                ack.DropInfo = PayPveWin(s, new PveLevelRef { Level = conf }, false);
                a.JuxianzhuangCompleted.Add(conf.LevelId);
                a.JuxianzhuangChallengeNumLeft--;
            }
            ack.ChallengeNumLeft = a.JuxianzhuangChallengeNumLeft;
            Log("juxianzhuang level " + req.PveLevelId + " fight result: " + result);
            s.Send(ack);
        }

        /// <summary>
        /// Sweeps a completed event level once, for a challenge and the strength.
        /// </summary>
        void Handle(Session s, JuxianzhuangSweepReq req)
        {
            Account a = Account;
            a.Recover(DateTime.Now, Config);
            ProJuxianzhuangLevelInfo level = FindJuxianzhuangLevel(req.IsDefaultActive, req.InstanceId, req.LevelId);
            ConfPveLevelInfo conf = level == null ? null : Config.GetPveLevelInfo(level.LevelId);
            int result = conf == null ? InstanceUnknown
                : !level.IsCompleted || a.JuxianzhuangChallengeNumLeft <= 0 ? InstanceRefused
                : a.Strength < conf.StrengthCost ? InstanceNotEnough : 0;
            var ack = new JuxianzhuangSweepAck { Result = result };
            if (result == 0)
            {
                ack.DropInfo.Add(PayPveWin(s, new PveLevelRef { Level = conf }, false));
                a.JuxianzhuangChallengeNumLeft--;
            }
            ack.ChallengeNumLeft = a.JuxianzhuangChallengeNumLeft;
            Log("juxianzhuang sweep level " + req.LevelId + ": " + result);
            s.Send(ack);
        }

        /// <summary>
        /// Gives the used-up event its challenges again, for the VIP level's price of this refresh
        /// (JuxianzhuangChallengeRefreshCost by refreshes done today), up to
        /// JuxianzhuangChallengeRefreshCount a day.
        /// </summary>
        void Handle(Session s, JuxianzhuangChallengeNumRefreshReq req)
        {
            Account a = Account;
            a.PveEventDailyReset(DateTime.Now);
            ConfVIPPrivilege vip = Config.GetVIPPrivilege(a.VIPLevel);
            int result = !req.IsDefaultActive ? InstanceUnknown
                : a.JuxianzhuangChallengeNumLeft > 0 || a.JuxianzhuangRefreshCount >= vip.JuxianzhuangChallengeRefreshCount ? InstanceRefused
                : a.GoldMoney < vip.JuxianzhuangChallengeRefreshCost[a.JuxianzhuangRefreshCount] ? InstanceNotEnough : 0;
            if (result == 0)
            {
                a.GoldMoney -= vip.JuxianzhuangChallengeRefreshCost[a.JuxianzhuangRefreshCount];
                a.JuxianzhuangRefreshCount++;
                a.JuxianzhuangChallengeNumLeft = JuxianzhuangChallengesADay;
                s.Send(a.MoneyNtf());
            }
            Log("juxianzhuang challenge refresh: " + result);
            s.Send(new JuxianzhuangChallengeNumRefreshAck { Result = result, ChallengeNumLeft = a.JuxianzhuangChallengeNumLeft, ChallengeNumSupply = a.JuxianzhuangRefreshCount });
        }
    }
}
