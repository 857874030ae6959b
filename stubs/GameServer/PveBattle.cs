// Stands in for the game's server: the start and the result check of an instance level's fight, which
// replays the fight on the project's simulator from its seed and inputs.
using System;
using System.Linq;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// The level whose fight the client started and has not reported yet; 0 for none.
        /// </summary>
        public int PveFightLevelId;
    }

    public partial class GameServer
    {
        /// <summary>
        /// Results of a fight check besides the instance results: the replay ended in a loss, or it did
        /// not end as the client says.
        /// </summary>
        public const int PveFightLost = 4, PveFightNotReproduced = 5;

        /// <summary>
        /// Battle time a replay may run before it counts as not ending.
        /// </summary>
        public const int PveReplayMaxTime = 30 * 60 * 1000;

        /// <summary>
        /// Remembers the level of the fight the client starts; it has no answer.
        /// </summary>
        void Handle(Session s, PVECommonFightStartReq req)
        {
            Account.PveFightLevelId = req.LevelId;
        }

        /// <summary>
        /// Checks a started fight of an open level with a challenge and the strength left: replays it
        /// with the team, the seed and the inputs, and takes only the end it reproduces. A win gives the
        /// level its stars (three less one per fallen card, at least one), unlocks the chests they reach
        /// and is paid (PayPveWin).
        /// </summary>
        void Handle(Session s, PVECommonFightResultVerifyReq req)
        {
            Account a = Account;
            a.InstanceDailyReset(DateTime.Now);
            a.Recover(DateTime.Now, Config);
            PveLevelRef r = FindPveLevel(req.PveInstanceId, req.InstanceDifficulty, req.PveLevelId);
            ProPveLevelInfo level = r == null ? null : a.InstanceLevel(req.PveInstanceId, req.InstanceDifficulty, req.PveLevelId);
            int result = r == null || req.SimCtx == null ? InstanceUnknown
                : !IsPveLevelOpen(r) || a.PveFightLevelId != req.PveLevelId || ChallengesLeft(r, level) <= 0 ? InstanceRefused
                : a.Strength < r.Level.StrengthCost ? InstanceNotEnough : 0;
            a.PveFightLevelId = 0;
            uint stars = 0;
            if (result == 0)
            {
                PveBattle battle = ReplayPveFight(req, r.Level.MonsterLevel);
                result = !battle.IsBattleEnd || battle.SimCtx.WinTeam != req.SimCtx.Result ? PveFightNotReproduced
                    : battle.SimCtx.WinTeam != TeamId.ARMY ? PveFightLost : 0;
                stars = (uint)Math.Max(1, 3 - battle.GetTeamActorList(TeamId.ARMY).Count(x => x.IsDead));
            }
            var ack = new PVECommonFightResultVerifyAck { Result = result };
            if (result == 0)
            {
                ProPveInstanceDifficultInfo d = a.InstanceDifficulty(req.PveInstanceId, req.InstanceDifficulty, r.List);
                if (level == null)
                {
                    d.LevelList.Add(level = new ProPveLevelInfo { LevelId = req.PveLevelId });
                }
                ack.DropInfo = PayPveWin(s, r, !level.IsCompleted);
                level.IsCompleted = true;
                level.StarNum = Math.Max(level.StarNum, stars);
                level.CompletedCountToday++;
                long total = d.LevelList.Sum(l => l.StarNum);
                for (int i = 0; i < r.List.Reward.Count; i++)
                {
                    if (d.BoxState[i] == (int)BoxState.BoxState_Locked && r.List.Reward[i].StarNum <= total)
                    {
                        d.BoxState[i] = (int)BoxState.BoxState_Ready;
                    }
                }
                ack.StarNum = stars;
            }
            Log("fight result level " + req.PveLevelId + " (client says team " + (req.SimCtx == null ? -1 : req.SimCtx.Result) + " won): " + result + ", stars " + stars);
            s.Send(ack);
        }

        /// <summary>
        /// Runs the fight again, without a listener, from the account's team, the request's seed and
        /// inputs, up to PveReplayMaxTime.
        /// </summary>
        public PveBattle ReplayPveFight(PVECommonFightResultVerifyReq req, int monsterLevel)
        {
            if (LogicDataHelper.ConfigDataLoader == null)
            {
                LogicDataHelper.ConfigDataLoader = Config;
            }
            var team = new PlayerBattleTeamInfo();
            PlayerContext.InitTeamInfoFromSlotInfo(team, BattleTeamInfo().Cards);
            var simCtx = new PveBattleSimCtx();
            foreach (ProPlayerInputCmd p in req.SimCtx.PlayerInput)
            {
                PlayerInputCmdType type;
                Enum.TryParse(p.CmdType, out type);
                simCtx.PlayerInputCmdList.Add(new PlayerInputCmd
                {
                    CmdType = type,
                    SrcActor = (ushort)p.SrcActor,
                    Param = p.Param,
                    InputTime = p.InputTime,
                    DestGridIndex = p.DestGridIndex == null ? new Vector2D() : new Vector2D(p.DestGridIndex.X, p.DestGridIndex.Y),
                    DestLocation = p.DestLocation == null ? new Vector2D() : new Vector2D(p.DestLocation.X, p.DestLocation.Y),
                });
            }
            var battle = new PveBattle(1, ConstDefine.BattleTickFrameTime, req.RandomSeed, monsterLevel, simCtx, null, req.PveLevelId, team, true);
            while (!battle.IsBattleEnd && battle.CurrTime < PveReplayMaxTime)
            {
                battle.TickFrame();
            }
            return battle;
        }
    }
}
