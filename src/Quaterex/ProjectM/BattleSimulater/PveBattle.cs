/*
 * Runs a PvE fight as a wave state machine driven by OnTick. Each wave goes StartDelay, Fighting,
 * End, and the phase becomes None after the last wave. StartWave resolves the wave's monster
 * configs, EndWaveStartDelay hands out skill balls and opens the fight, monsters enter on their
 * own timers, and IsWaveCleared moves the wave to End and then to the next wave or a win. The army
 * shares one pool of profession-coloured skill balls that the casting overrides read and spend,
 * while monsters ignore it. Player commands pass through RunPlayerInputCmds at the start of each
 * OnTick, so a command takes effect before that tick's wave logic.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// The player's team (team 0) against the waves of a level's battle. Each wave opens with a
    /// skill ball draw that ends on WaveStartDelayStop or after WaveStartDelayMax; then its
    /// monsters walk in by lane. Clearing the last wave wins; losing every card loses. Player
    /// commands are recorded in SimCtx with their tick time; a replay (isReplay) runs them from
    /// there instead of taking new ones.
    /// </summary>
    public class PveBattle : BattleBase
    {
        /// <summary>
        /// The wave cycle: None before the first wave and after the last, StartDelay while the wave
        /// waits on its ball draw, Fighting while monsters enter and fight, End during
        /// WaveEndDelay.
        /// </summary>
        private enum WavePhase
        {
            None,
            StartDelay,
            Fighting,
            End,
        }

        /// <summary>
        /// One monster slot of the current wave; Actor stays null until MonsterEnter spawns it,
        /// which is how OnTick makes each monster enter only once.
        /// </summary>
        private class WaveMonster
        {
            public ConfBattleWaveMonsterInfo Conf;
            public ConfMonsterInfo MonsterInfo;
            public MonsterFightActor Actor;
        }

        private IPveBattleListener mListener;
        private int mPveLevel;
        private bool mIsReplay;
        /// <summary>
        /// Next position in SimCtx.PlayerInputCmdList to run during a replay; the recorded list is
        /// read in order and never emptied.
        /// </summary>
        private int mReplayCmdIndex;
        /// <summary>
        /// Commands pushed live and not yet run; each one is also recorded in
        /// SimCtx.PlayerInputCmdList.
        /// </summary>
        private List<PlayerInputCmd> mPendingCmdList = new List<PlayerInputCmd>();
        private WavePhase mPhase;
        /// <summary>
        /// Battle time at which mPhase was last entered; each phase measures its delays from it.
        /// </summary>
        private int mPhaseTime;
        private List<WaveMonster> mWaveMonsterList = new List<WaveMonster>();
        /// <summary>
        /// Distinct professions of the army, one entry each, so a draw picks every profession with
        /// equal odds no matter how many cards share it.
        /// </summary>
        private List<ProfessionType> mTeamProfessions = new List<ProfessionType>();
        /// <summary>
        /// Toggled by ChangeAutoFightState and starts off, so the army casts active skills only on
        /// request until the first toggle.
        /// </summary>
        private bool mAutoFight;
        /// <summary>
        /// State of the boss-wave flying ball: whether it is up, when it appeared, when its colour
        /// next changes, when the next one may appear, and its current colour.
        /// </summary>
        private bool mRandomBallActive;
        private int mRandomBallStartTime;
        private int mRandomBallColorTime;
        private int mNextRandomBallTime;
        private ProfessionType mRandomBallColor;
        /// <summary>
        /// Melee guard radii and the X line that picks between them, read once from config in the
        /// constructor.
        /// </summary>
        private int mGuardRadius;
        private int mGuardRadiusBig;
        private int mGuardLineX;

        public PveBattle(ulong battleId, int tickDeltaTime, int randSeed, int pveLevel, PveBattleSimCtx simCtx,
            IPveBattleListener listener, int levelId, PlayerBattleTeamInfo team, bool isReplay)
            : base(battleId, tickDeltaTime, randSeed, simCtx, listener)
        {
            SimCtx = simCtx;
            mListener = listener;
            // The level handed to every monster is at least 1.
            mPveLevel = Math.Max(1, pveLevel);
            mIsReplay = isReplay;
            if (!isReplay)
            {
                // A live battle starts a fresh record; a replay keeps the recorded commands so
                // RunPlayerInputCmds can run them again.
                simCtx.PlayerInputCmdList.Clear();
            }

            // The whole level config is loaded and checked before any actor exists, throwing
            // InvalidConfIdException on the first missing level, battle or wave id.
            ConfPveLevelInfo levelInfo = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(levelId);
            if (levelInfo == null)
            {
                throw new InvalidConfIdException("Invalid LevelId", levelId);
            }
            ConfBattleInfo battleInfo = LogicDataHelper.ConfigDataLoader.GetBattleInfo(levelInfo.BattleId);
            if (battleInfo == null)
            {
                throw new InvalidConfIdException("Invalid BattleId", levelInfo.BattleId);
            }
            ConfWaveList = new List<ConfBattleWaveInfo>();
            foreach (int waveId in battleInfo.WaveIdList)
            {
                ConfBattleWaveInfo waveInfo = LogicDataHelper.ConfigDataLoader.GetBattleWaveInfo(waveId);
                if (waveInfo == null)
                {
                    throw new InvalidConfIdException("Invalid BattleWaveId", waveId);
                }
                ConfWaveList.Add(waveInfo);
            }

            CreateTeam(TeamId.ARMY, team);
            // This runs right after the army is created and before any monster enters, so it
            // gathers the army's professions.
            foreach (FightActor actor in mActorList)
            {
                if (!mTeamProfessions.Contains(actor.ProfessionType))
                {
                    mTeamProfessions.Add(actor.ProfessionType);
                }
            }
            mGuardRadius = BattleDefine.GetConst(ConfigableConstId.MeleeCardFightActorGuardRadius, BattleDefine.MeleeGuardRadius);
            // The big radius falls back to the same default as the normal one when it is not
            // configured.
            mGuardRadiusBig = BattleDefine.GetConst(ConfigableConstId.MeleeCardFightActorGuardRadiusBig, BattleDefine.MeleeGuardRadius);
            mGuardLineX = BattleDefine.GetConst(ConfigableConstId.GuardRangeChangeLineX, 0);
        }

        public PveBattleSimCtx SimCtx { get; private set; }
        public List<ConfBattleWaveInfo> ConfWaveList { get; private set; }
        public int WaveCount { get { return ConfWaveList.Count; } }
        public int CurrWaveIndex { get; private set; }

        /// <summary>
        /// The team's skill balls, one profession colour each.
        /// </summary>
        protected List<ProfessionType> SkillBallPool = new List<ProfessionType>();

        /// <summary>
        /// Battle time at which the current wave's fight began; -1 outside a wave's fight.
        /// </summary>
        protected int WaveFightStartTime
        {
            get { return mPhase == WavePhase.Fighting ? mPhaseTime : -1; }
        }

        /// <summary>
        /// Queues a command for the next tick and records it; false once the battle has ended or
        /// when replaying.
        /// </summary>
        public virtual bool PushPlayerInputCmd(PlayerInputCmd cmd)
        {
            // Rejected commands are neither recorded nor queued.
            if (IsBattleEnd || mIsReplay)
            {
                return false;
            }
            // Inside a tick the current time is already being processed, so the command is stamped
            // for the next one; e.g. pushed during the tick at 1000 with TickDeltaTime 50, it runs
            // at 1050, and a replay runs it at 1050 too.
            cmd.InputTime = IsInTick ? CurrTime + TickDeltaTime : CurrTime;
            SimCtx.PlayerInputCmdList.Add(cmd);
            mPendingCmdList.Add(cmd);
            return true;
        }

        protected override void OnBattleStart()
        {
            // The army goes on the field and gets its opening balls, then wave 0 begins its start
            // delay; with no waves the phase stays None.
            TeamEnter(TeamId.ARMY);
            List<ProfessionType> record = DrawSkillBalls(BattleDefine.BattleStartSkillBallCount);
            // The listener gets the full draw and the number of balls that fit into the pool.
            mListener?.OnPveTakeSkillBallOnBattleStart(record, TakeSkillBalls(record));
            if (WaveCount > 0)
            {
                StartWave(0);
            }
        }

        protected override void OnTick()
        {
            // Commands run first so that a WaveStartDelayStop or a pick-up takes effect before
            // this tick's timers are checked.
            RunPlayerInputCmds();
            int now = CurrTime;
            switch (mPhase)
            {
                case WavePhase.StartDelay:
                    // The delay ends on its own after WaveStartDelayMax if no stop command came
                    // first.
                    if (now >= mPhaseTime + BattleDefine.WaveStartDelayMax)
                    {
                        EndWaveStartDelay();
                    }
                    break;
                case WavePhase.Fighting:
                    foreach (WaveMonster monster in mWaveMonsterList)
                    {
                        // Entry times count from the fight start plus MonsterPreEnterTime; e.g.
                        // EnterTime 2000 with the fight begun at 10000 spawns the monster on the
                        // first tick at or after 10000 + MonsterPreEnterTime + 2000.
                        if (monster.Actor == null && now >= mPhaseTime + BattleDefine.MonsterPreEnterTime + monster.Conf.EnterTime)
                        {
                            MonsterEnter(monster);
                        }
                    }
                    if (ConfWaveList[CurrWaveIndex].IsBossWave == 1)
                    {
                        TickRandomBall(now);
                    }
                    // Checked after spawning, and true only once every monster of the wave has
                    // entered and died.
                    if (IsWaveCleared())
                    {
                        // A flying ball still up when the wave clears is withdrawn.
                        if (mRandomBallActive)
                        {
                            mRandomBallActive = false;
                            mListener?.OnRandomBallDisappear();
                        }
                        mPhase = WavePhase.End;
                        mPhaseTime = now;
                    }
                    break;
                case WavePhase.End:
                    // After WaveEndDelay, the next wave starts its delay, or the army wins after
                    // the last wave.
                    if (now >= mPhaseTime + BattleDefine.WaveEndDelay)
                    {
                        mListener?.OnPveWaveEnd(CurrWaveIndex);
                        if (CurrWaveIndex + 1 < WaveCount)
                        {
                            StartWave(CurrWaveIndex + 1);
                        }
                        else
                        {
                            // None stops all further phase handling.
                            mPhase = WavePhase.None;
                            EndBattle(TeamId.ARMY);
                        }
                    }
                    break;
            }
        }

        protected override void CheckBattleEnd()
        {
            // Only the loss is checked here; the win comes from the End phase of the last wave.
            if (IsTeamDefeated(TeamId.ARMY))
            {
                EndBattle(TeamId.BANDIT);
            }
        }

        /// <summary>
        /// Resolves every monster of the wave up front, so a bad WaveMonsterId or MonsterId throws
        /// as the wave starts rather than when that monster is due.
        /// </summary>
        private void StartWave(int index)
        {
            CurrWaveIndex = index;
            mPhase = WavePhase.StartDelay;
            mPhaseTime = CurrTime;
            // The previous wave's slots are dropped before the new ones are built.
            mWaveMonsterList.Clear();
            foreach (int waveMonsterId in ConfWaveList[index].WaveMonsterIdList)
            {
                ConfBattleWaveMonsterInfo conf = LogicDataHelper.ConfigDataLoader.GetBattleWaveMonsterInfo(waveMonsterId);
                if (conf == null)
                {
                    throw new InvalidConfIdException("Invalid WaveMonsterId", waveMonsterId);
                }
                ConfMonsterInfo monsterInfo = LogicDataHelper.ConfigDataLoader.GetMonsterInfo(conf.MonsterId);
                if (monsterInfo == null)
                {
                    throw new InvalidConfIdException("Invalid MonsterId", conf.MonsterId);
                }
                mWaveMonsterList.Add(new WaveMonster { Conf = conf, MonsterInfo = monsterInfo });
            }
            mListener?.OnPveWaveStart(index, ConfWaveList[index]);
        }

        /// <summary>
        /// Draws the wave's balls (two on a boss wave), announces the lanes and starts the fight.
        /// </summary>
        private void EndWaveStartDelay()
        {
            bool isBossWave = ConfWaveList[CurrWaveIndex].IsBossWave == 1;
            List<ProfessionType> record = DrawSkillBalls(isBossWave ? BattleDefine.BossWaveSkillBallCount : BattleDefine.WaveSkillBallCount);
            mListener?.OnPveWaveStartDelayEnd(record, TakeSkillBalls(record));
            mPhase = WavePhase.Fighting;
            mPhaseTime = CurrTime;
            // The first flying ball of a boss wave can appear one RandomBallInterval after the
            // fight begins.
            mNextRandomBallTime = CurrTime + BattleDefine.RandomBallInterval;
            List<int> lines = new List<int>();
            // Each lane is announced once, in the order its first monster is listed.
            foreach (WaveMonster monster in mWaveMonsterList)
            {
                if (!lines.Contains(monster.Conf.Line))
                {
                    lines.Add(monster.Conf.Line);
                    mListener?.OnPveMonsterPreEnterBattle(monster.Conf.Line);
                }
            }
        }

        private void MonsterEnter(WaveMonster monster)
        {
            // Every monster joins team BANDIT with the battle's clamped level.
            monster.Actor = new MonsterFightActor(this, AllocActorId(), TeamId.BANDIT, monster.MonsterInfo, mPveLevel);
            if (monster.Actor.ActiveSkill != null)
            {
                // A monster's active skill waits one full CD after it enters before it can be
                // cast.
                monster.Actor.ActiveSkill.NextCastTime = CurrTime + monster.Actor.ActiveSkill.ConfActiveSkillInfo.CD;
            }
            Vector2D location = new Vector2D(BattleFieldDefine.MonsterEnterX, BattleFieldDefine.GridOriginY + monster.Conf.Line * BattleFieldDefine.GridSize);
            ActorEnter(monster.Actor, location, null);
        }

        /// <summary>
        /// A monster still waiting to enter keeps the wave open; a wave with no monsters counts as
        /// cleared on its first fighting tick.
        /// </summary>
        private bool IsWaveCleared()
        {
            foreach (WaveMonster monster in mWaveMonsterList)
            {
                if (monster.Actor == null || !monster.Actor.IsDead)
                {
                    return false;
                }
            }
            return true;
        }

        private ProfessionType RandomProfession()
        {
            // Callers reach this only while mTeamProfessions has entries.
            return mTeamProfessions[Random.Next(mTeamProfessions.Count)];
        }

        private List<ProfessionType> DrawSkillBalls(int count)
        {
            List<ProfessionType> record = new List<ProfessionType>();
            // Stops at once with an empty list when the team has no professions.
            for (int i = 0; i < count && mTeamProfessions.Count > 0; ++i)
            {
                record.Add(RandomProfession());
            }
            return record;
        }

        /// <summary>
        /// Puts as many of the drawn balls in the pool as it has room for; returns how many.
        /// </summary>
        private int TakeSkillBalls(List<ProfessionType> record)
        {
            // E.g. a pool one short of SkillBallCountMax and a draw of three takes only the first
            // ball, while the whole draw is still reported; Math.Max keeps the count at zero if
            // the pool already holds more than the max.
            int take = Math.Max(0, Math.Min(record.Count, ConstDefine.SkillBallCountMax - SkillBallPool.Count));
            SkillBallPool.AddRange(record.GetRange(0, take));
            return take;
        }

        /// <summary>
        /// On a boss wave a ball flies in every RandomBallInterval, changes colour every
        /// RandomBallColorTime and leaves after RandomBallLifeTime unless picked up.
        /// </summary>
        private void TickRandomBall(int now)
        {
            // Only one ball is up at a time; a new one needs the previous one gone and its
            // interval passed.
            if (!mRandomBallActive)
            {
                if (now >= mNextRandomBallTime && mTeamProfessions.Count > 0)
                {
                    mRandomBallActive = true;
                    mRandomBallStartTime = now;
                    // The colour first changes one RandomBallColorTime after the ball appears.
                    mRandomBallColorTime = now + BattleDefine.RandomBallColorTime;
                    mRandomBallColor = RandomProfession();
                    mListener?.OnRandomBallStart();
                    mListener?.OnRandomBallChangeColor(mRandomBallColor);
                }
            }
            else if (now >= mRandomBallStartTime + BattleDefine.RandomBallLifeTime)
            {
                // Expiry is checked before the colour change, so on a tick where both are due the
                // ball just leaves, and the next one is timed from now.
                mRandomBallActive = false;
                mNextRandomBallTime = now + BattleDefine.RandomBallInterval;
                mListener?.OnRandomBallDisappear();
            }
            else if (now >= mRandomBallColorTime)
            {
                // Advancing from the previous change time rather than from now keeps the colour
                // changes on a fixed beat even when a tick lands late.
                mRandomBallColorTime += BattleDefine.RandomBallColorTime;
                mRandomBallColor = RandomProfession();
                mListener?.OnRandomBallChangeColor(mRandomBallColor);
            }
        }

        private void RunPlayerInputCmds()
        {
            if (mIsReplay)
            {
                List<PlayerInputCmd> list = SimCtx.PlayerInputCmdList;
                // A replay runs recorded commands in list order and stops at the first one stamped
                // later than the current time.
                while (mReplayCmdIndex < list.Count && list[mReplayCmdIndex].InputTime <= CurrTime)
                {
                    RunPlayerInputCmd(list[mReplayCmdIndex++]);
                }
                return;
            }
            // Iterates a copy because due commands are removed from the live list inside the loop;
            // due commands run in the order they were pushed.
            foreach (PlayerInputCmd cmd in mPendingCmdList.ToArray())
            {
                if (cmd.InputTime <= CurrTime)
                {
                    mPendingCmdList.Remove(cmd);
                    RunPlayerInputCmd(cmd);
                }
            }
        }

        private void RunPlayerInputCmd(PlayerInputCmd cmd)
        {
            // Team-wide commands are handled here and return; every other command needs a living
            // army actor on the field, named by SrcActor.
            switch (cmd.CmdType)
            {
                case PlayerInputCmdType.WaveStartDelayStop:
                    if (mPhase == WavePhase.StartDelay)
                    {
                        EndWaveStartDelay();
                    }
                    return;
                case PlayerInputCmdType.ChangeAutoFightState:
                    mAutoFight = !mAutoFight;
                    return;
                case PlayerInputCmdType.PickUpFlySkillBall:
                    if (mRandomBallActive)
                    {
                        mRandomBallActive = false;
                        mNextRandomBallTime = CurrTime + BattleDefine.RandomBallInterval;
                        // With a full pool the ball is still picked up and gone, and the listener
                        // is told it did not fit.
                        bool isFull = SkillBallPool.Count >= ConstDefine.SkillBallCountMax;
                        if (!isFull)
                        {
                            SkillBallPool.Add(mRandomBallColor);
                        }
                        mListener?.OnRandomBallEnd(mRandomBallColor, isFull);
                    }
                    return;
            }
            FightActor actor = GetFightActorByActorId(cmd.SrcActor);
            if (actor == null || actor.TeamId != TeamId.ARMY || actor.IsDead || !actor.IsOnField)
            {
                return;
            }
            switch (cmd.CmdType)
            {
                case PlayerInputCmdType.ActorMove2Grid:
                    // A move to an invalid grid index is dropped.
                    if (BattleFieldDefine.IsValidGrid(cmd.DestGridIndex))
                    {
                        actor.MoveTo(BattleFieldDefine.GetGridLocation(cmd.DestGridIndex), cmd.DestGridIndex);
                    }
                    break;
                case PlayerInputCmdType.ActorMove2Location:
                    actor.MoveTo(cmd.DestLocation, null);
                    break;
                case PlayerInputCmdType.ActorAttack:
                    // Param carries the target's actor id; the command does nothing unless that
                    // target is an enemy that is alive and on the field.
                    FightActor target = GetFightActorByActorId((ushort)cmd.Param);
                    if (target != null && target.TeamId != TeamId.ARMY && !target.IsDead && target.IsOnField)
                    {
                        actor.SetForcedTarget(target);
                    }
                    break;
                case PlayerInputCmdType.ActorCastSkill:
                    actor.RequestCastActiveSkill();
                    break;
            }
        }

        /// <summary>
        /// The army holds its cells: it fights what its normal skill reaches, and melee cards also
        /// go for what comes within the guard radius (the big one left of GuardRangeChangeLineX).
        /// </summary>
        protected override bool IsInEngageRange(FightActor actor, ActiveSkill skill, FightActor target)
        {
            // Monsters engage whatever is offered to them; an army actor always engages what its
            // skill reaches.
            if (actor.TeamId != TeamId.ARMY || skill.TargetCtxx.IsInRange(target))
            {
                return true;
            }
            // Shooters and healers engage only within their skill range.
            if (IsRangedProfession(actor))
            {
                return false;
            }
            // The radius is a long so that squaring it cannot overflow int; e.g. an actor whose X
            // lies below GuardRangeChangeLineX uses the big radius.
            long radius = actor.CurrLocation.X < mGuardLineX ? mGuardRadiusBig : mGuardRadius;
            return LogicTypes.DistanceSquare(actor.CurrLocation, target.CurrLocation) <= radius * radius;
        }

        internal override bool CanChase(FightActor actor)
        {
            // Ranged army cards hold their place; melee cards and all monsters may chase.
            return actor.TeamId != TeamId.ARMY || !IsRangedProfession(actor);
        }

        private static bool IsRangedProfession(FightActor actor)
        {
            return actor.ProfessionType == ProfessionType.Shooter || actor.ProfessionType == ProfessionType.Healer;
        }

        /// <summary>
        /// Monsters use their active skill whenever it is ready; the army only on auto fight.
        /// </summary>
        internal override bool CanAutoCastActiveSkill(FightActor actor)
        {
            return actor.TeamId != TeamId.ARMY || mAutoFight;
        }

        internal override bool HasEnoughSkillBall(FightActor actor, int cost)
        {
            // Army cards count only the balls of their own profession in the shared pool; e.g. a
            // pool of Shooter, Healer, Shooter lets a Shooter pay a cost of 2 but not a Healer,
            // while monsters never need balls.
            return actor.TeamId != TeamId.ARMY || SkillBallPool.FindAll(ball => ball == actor.ProfessionType).Count >= cost;
        }

        internal override void ConsumeSkillBall(FightActor actor, int cost)
        {
            if (actor.TeamId != TeamId.ARMY)
            {
                return;
            }
            for (int i = 0; i < cost; ++i)
            {
                // Each Remove takes out one ball of the caster's profession, so the loop removes
                // up to cost of them.
                SkillBallPool.Remove(actor.ProfessionType);
            }
            mListener?.OnPveDecreaseTeamSkillBall(actor.ProfessionType, cost);
        }

        internal override void OnBufAddSkillBallOnKill(FightActor actor)
        {
            // The ball has this actor's profession and joins the shared pool only when there is
            // room; the listener hears of it either way.
            bool isTake = SkillBallPool.Count < ConstDefine.SkillBallCountMax;
            if (isTake)
            {
                SkillBallPool.Add(actor.ProfessionType);
            }
            mListener?.OnBufAddSkillBallOnKill(actor.ProfessionType, isTake, actor);
        }

        internal override void OnActorDead(FightActor actor, FightActor killer)
        {
            base.OnActorDead(actor, killer);
            // Army deaths bring in a reinforcement; the drop goes with the monster whose death
            // leaves the wave cleared, before OnTick moves the phase to End.
            if (actor.TeamId == TeamId.ARMY)
            {
                EnterReinforcement(actor);
            }
            else if (mPhase == WavePhase.Fighting && IsWaveCleared())
            {
                mListener?.OnWaveEndDropItem(actor as MonsterFightActor, ConfWaveList[CurrWaveIndex].IsBossWave == 1);
            }
        }
    }
}
