/*
 * Simulates one fighter, ticked by BattleBase. Tick first runs bufs and handles death and leaving.
 * It then advances or cancels the current process and picks at most one action: the active skill,
 * an ordered move, a normal attack, a chase, or the walk home. GetProperty adds the static values
 * read in InitFight to the sum over the current bufs, and it does this on every call. Hits arrive
 * through OnHitBy, which rolls dodge and damage with the battle's seeded Random and may knock back
 * or attach a buf. All HP changes pass through ChangeHP so that death happens once. ChangeState
 * tells the listener only about real state changes.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater.Buf;
using Quaterex.ProjectM.BattleSimulater.Process;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater.FightActorNs
{
    /// <summary>
    /// A fighter on the field. Each tick it runs its bufs and process, then chooses: its active
    /// skill when asked or allowed, a player-ordered move, a normal attack on its target in reach,
    /// a move toward that target, or the way home.
    /// </summary>
    public abstract class FightActor
    {
        public enum StateId
        {
            Idle,
            AttackingIdle,
            Move,
            CastingSkill,
            HoldShield,
            KnockBack,
            StunIdle,
        }

        private int[] mStaticProperties;
        private ActiveSkill mNormalSkill;
        /// <summary>
        /// The melee skill a shooter uses instead of its normal skill when the target is within its
        /// range; null when not configured.
        /// </summary>
        private ActiveSkill mMeleeSkill4Shooter;
        /// <summary>
        /// The process of the actor's current cast, or null. Tick only starts a new one once this
        /// is null, so an actor has at most one at a time.
        /// </summary>
        private ProcessBase mProcess;
        private List<FightBuf> mBufList = new List<FightBuf>();
        private FightActor mTarget;
        /// <summary>
        /// A target ordered by the player. It wins over SelectTarget until it dies or leaves the
        /// field.
        /// </summary>
        private FightActor mForcedTarget;
        /// <summary>
        /// A destination ordered by the player. While it is set, the actor only walks there, though
        /// a ready active skill still goes first.
        /// </summary>
        private Vector2D? mMoveDest;
        /// <summary>
        /// A one-shot request, cleared by the next Tick whether or not the cast starts.
        /// </summary>
        private bool mCastRequested;
        /// <summary>
        /// -1 or 1; it starts as the team's facing.
        /// </summary>
        private int mDirection;
        /// <summary>
        /// Time of death. The actor leaves ActorLeaveDelay (1000 ms) later.
        /// </summary>
        private int mDeadTime;
        private int mKnockBackEndTime;

        protected FightActor(BattleBase battle, ushort actorId, int teamId)
        {
            Battle = battle;
            ActorId = actorId;
            TeamId = teamId;
            // TeamDirections has two entries, so teamId must be 0 or 1.
            mDirection = BattleFieldDefine.TeamDirections[teamId];
        }

        /// <summary>
        /// Sets the skills and full HP; subclasses call it once their base stats are known.
        /// </summary>
        protected void InitFight(ProfessionType professionType, int normalSkillId, int meleeSkillId4Shooter, int activeSkillId)
        {
            ProfessionType = professionType;
            // Indexed by the int value of PropertiesId, with MoveAnimationSpeedMultiInit as the
            // last slot.
            mStaticProperties = new int[(int)PropertiesId.MoveAnimationSpeedMultiInit + 1];
            // Calls the virtual GetStaticProperty. CardFightActor sets CardInfo before calling
            // InitFight, so its override can read it here.
            foreach (PropertiesId id in System.Enum.GetValues(typeof(PropertiesId)))
            {
                mStaticProperties[(int)id] = GetStaticProperty(id);
            }
            // A skill id with no config gives a null skill. Tick makes no normal attack when
            // mNormalSkill is null.
            mNormalSkill = CreateSkill(normalSkillId, false);
            mMeleeSkill4Shooter = CreateSkill(meleeSkillId4Shooter, false);
            ActiveSkill = CreateSkill(activeSkillId, true);
            // Computed after the static properties are filled, because GetProperty reads them. No
            // buf is attached yet, so only static values count here.
            MaxHP = Formula.CalcHPMaxFinal(HPBase, GetProperty(PropertiesId.HPPriorityMulti), GetProperty(PropertiesId.HPMulti), GetProperty(PropertiesId.HPAdd));
            CurrHP = MaxHP;
        }

        private ActiveSkill CreateSkill(int skillId, bool isActiveSkill)
        {
            ConfActiveSkillInfo conf = LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(skillId);
            return conf == null ? null : new ActiveSkill(this, conf, isActiveSkill);
        }

        public BattleBase Battle { get; private set; }
        public ushort ActorId { get; private set; }
        public int TeamId { get; private set; }
        public ProfessionType ProfessionType { get; private set; }
        public ActiveSkill ActiveSkill { get; private set; }
        public Vector2D CurrLocation { get; internal set; }
        /// <summary>
        /// The cell the actor holds, or null when sent to a free location.
        /// </summary>
        public Vector2D? BaseGridIndex { get; internal set; }
        public int MaxHP { get; private set; }
        public int CurrHP { get; private set; }
        public StateId CurrState { get; private set; }
        public bool IsDead { get { return CurrHP <= 0; } }
        /// <summary>
        /// A team member waiting to replace a fallen one.
        /// </summary>
        public bool IsInReinforcement { get; internal set; }
        public bool IsOnField { get; private set; }
        /// <summary>
        /// Where the actor goes back to when it has nothing to fight.
        /// </summary>
        public Vector2D HomeLocation { get; private set; }
        /// <summary>
        /// Skill balls the actor holds (PVP only).
        /// </summary>
        public int SkillBallCount { get; internal set; }
        internal int NextSkillBallTime;
        internal bool SkillBallPreNotified;

        protected abstract int HPBase { get; }
        protected abstract int AttackBase { get; }
        protected abstract int DefendBase { get; }

        /// <summary>
        /// Properties from outside the fight (equipment, passive skills); read once at creation.
        /// </summary>
        protected virtual int GetStaticProperty(PropertiesId propertiesId)
        {
            return 0;
        }

        public int GetProperty(PropertiesId propertiesId)
        {
            // For example, a static 500 plus non-passive bufs of 200 and -100 gives 600. Passive
            // bufs add 0.
            int value = mStaticProperties[(int)propertiesId];
            foreach (FightBuf buf in mBufList)
            {
                value += buf.GetPropertiesById(propertiesId);
            }
            return value;
        }

        public int Attack
        {
            get { return Formula.CalcAttackFinal(AttackBase, GetProperty(PropertiesId.AttackPriorityMulti), GetProperty(PropertiesId.AttackMulti), GetProperty(PropertiesId.AttackAdd)); }
        }

        public int Defend
        {
            get { return Formula.CalcDefendFinal(DefendBase, GetProperty(PropertiesId.DefendPriorityMulti), GetProperty(PropertiesId.DefendMulti), GetProperty(PropertiesId.DefendAdd)); }
        }

        public bool IsVisible()
        {
            return IsOnField;
        }

        /// <summary>
        /// -1 or 1: toward the actor's current target when a skill is given and the target is off
        /// to one side, else the way it last faced.
        /// </summary>
        public int GetSkillDirection(ActiveSkill skill)
        {
            // A target equal to this actor, as after a friendly cast on oneself, gives no
            // direction, and neither does one at the same X.
            if (skill != null && mTarget != null && mTarget != this)
            {
                int dir = LogicTypes.Sign(mTarget.CurrLocation.X - CurrLocation.X);
                if (dir != 0)
                {
                    return dir;
                }
            }
            return mDirection;
        }

        /// <summary>
        /// Whether the active skill can start now; with checkSkillBall the battle must also hold
        /// the balls it costs.
        /// </summary>
        public bool IsActiveSkillAvailable(bool checkSkillBall)
        {
            // The last checks block a second active cast while the actor's own active-skill
            // process runs, and those balls are only checked when asked.
            return ActiveSkill != null && IsOnField && !IsDead && !IsStunned()
                && Battle.CurrTime >= ActiveSkill.NextCastTime
                && (mProcess == null || mProcess.SrcSkill != ActiveSkill)
                && (!checkSkillBall || Battle.HasEnoughSkillBall(this, ActiveSkill.ConfActiveSkillInfo.Cost));
        }

        public ActiveSkill GetNormalActiveSkill()
        {
            return mNormalSkill;
        }

        public bool IsOnBaseGrid()
        {
            return BaseGridIndex.HasValue && CurrLocation == BattleFieldDefine.GetGridLocation(BaseGridIndex.Value);
        }

        internal void Enter(Vector2D location, Vector2D? grid)
        {
            IsInReinforcement = false;
            IsOnField = true;
            CurrLocation = location;
            HomeLocation = location;
            BaseGridIndex = grid;
        }

        internal void Leave()
        {
            IsOnField = false;
        }

        /// <summary>
        /// Starts the passive skills that act in the fight.
        /// </summary>
        internal virtual void ActivatePassiveSkills()
        {
        }

        internal void MoveTo(Vector2D location, Vector2D? grid)
        {
            HomeLocation = location;
            BaseGridIndex = grid;
            mMoveDest = location;
            mForcedTarget = null;
        }

        internal void SetForcedTarget(FightActor target)
        {
            mForcedTarget = target;
            mMoveDest = null;
        }

        internal void RequestCastActiveSkill()
        {
            mCastRequested = true;
        }

        internal void Tick()
        {
            int now = Battle.CurrTime;
            // Bufs run first, so a damage-over-time buf can kill before the actor acts. Die
            // empties the buf list, so a dead actor's later ticks skip this.
            TickBufs(now);
            if (IsDead)
            {
                // For example, an actor that died at 4000 leaves on the first tick at 5000 or
                // later. Leave clears IsOnField, so BattleBase stops ticking it.
                if (now >= mDeadTime + BattleDefine.ActorLeaveDelay)
                {
                    Battle.ActorLeave(this);
                }
                return;
            }
            bool stunned = IsStunned();
            if (mProcess != null)
            {
                if (stunned)
                {
                    // A stun drops the running process without ticking it further, and the
                    // listener gets a cancel.
                    CancelProcess();
                }
                else
                {
                    mProcess.Tick(now);
                    if (!mProcess.IsEnd)
                    {
                        // A process still running takes the whole tick.
                        return;
                    }
                    ProcessBase ended = mProcess;
                    mProcess = null;
                    Battle.Listener?.OnFightActorProcessEnd(this, ended);
                }
            }
            if (stunned)
            {
                ChangeState(StateId.StunIdle);
                return;
            }
            // A knock-back freezes the actor until mKnockBackEndTime, KnockBackTime (300 ms) after
            // the hit.
            if (CurrState == StateId.KnockBack && now < mKnockBackEndTime)
            {
                return;
            }
            if (mCastRequested || Battle.CanAutoCastActiveSkill(this))
            {
                mCastRequested = false;
                if (IsActiveSkillAvailable(true))
                {
                    CastActiveSkill();
                    return;
                }
            }
            if (mMoveDest.HasValue)
            {
                // With stop distance 0, the actor arrives only at the exact point. The step is
                // capped at the remaining distance, so it does get there.
                if (!MoveTowards(mMoveDest.Value, 0))
                {
                    return;
                }
                mMoveDest = null;
            }
            // A forced target that has died or left is dropped, and target choice falls back to
            // SelectTarget.
            if (mForcedTarget != null && (mForcedTarget.IsDead || !mForcedTarget.IsOnField))
            {
                mForcedTarget = null;
            }
            mTarget = mForcedTarget ?? Battle.SelectTarget(this, mNormalSkill);
            if (mTarget != null && mNormalSkill != null)
            {
                // A shooter uses its melee skill when the target is within that skill's range;
                // otherwise it uses the normal skill.
                ActiveSkill skill = mMeleeSkill4Shooter != null && mMeleeSkill4Shooter.TargetCtxx.IsInRange(mTarget) ? mMeleeSkill4Shooter : mNormalSkill;
                if (skill.TargetCtxx.IsInRange(mTarget))
                {
                    mDirection = GetSkillDirection(skill);
                    if (now >= skill.NextCastTime)
                    {
                        StartNormalAttack(skill);
                    }
                    else
                    {
                        // In range but on cooldown: defenders hold their shield, others wait in
                        // attacking idle.
                        ChangeState(ProfessionType == ProfessionType.Defender ? StateId.HoldShield : StateId.AttackingIdle);
                    }
                    return;
                }
                if (mForcedTarget != null || Battle.CanChase(this))
                {
                    // Stops ArriveDistance (50) inside the skill's radius so the target is in
                    // range on arrival. A radius of 1500 stops at 1450. MoveTowards raises a
                    // negative stop distance to 0.
                    MoveTowards(mTarget.CurrLocation, skill.TargetCtxx.GetRadius() - BattleDefine.ArriveDistance);
                    return;
                }
            }
            // With no target, or a target it may not chase, the actor walks home. Once there it is
            // Idle, or AttackingIdle if it still has a target.
            if (MoveTowards(HomeLocation, 0))
            {
                ChangeState(mTarget == null ? StateId.Idle : StateId.AttackingIdle);
            }
        }

        /// <summary>
        /// One step toward dest; true once within stopDistance.
        /// </summary>
        private bool MoveTowards(Vector2D dest, int stopDistance)
        {
            int dist = LogicTypes.Distance(CurrLocation, dest);
            if (dist <= Math.Max(stopDistance, 0))
            {
                return true;
            }
            int dir = LogicTypes.Sign(dest.X - CurrLocation.X);
            if (dir != 0)
            {
                mDirection = dir;
            }
            ChangeState(StateId.Move);
            // Per-tick step is the final speed times tick ms divided by 1000. A final speed of
            // 3000 with a 100 ms tick gives 300 units.
            int step = Formula.CalcSpeedFinal(BattleDefine.MoveSpeed, GetProperty(PropertiesId.MoveSpeedMultiInit), GetProperty(PropertiesId.MoveSpeedMulti)) * Battle.TickDeltaTime / 1000;
            // The step is capped so the actor stops exactly at the stop distance. With distance
            // 200, stop 0 and step 300, it moves 200.
            CurrLocation = LogicTypes.MoveTowards(CurrLocation, dest, Math.Min(step, dist - Math.Max(stopDistance, 0)));
            return false;
        }

        private void StartNormalAttack(ActiveSkill skill)
        {
            bool isHeal = skill.ConfActiveSkillInfo.Target2Friend;
            // The critical chance is in ten-thousandths. Heals skip the roll and draw no random
            // number, which keeps the order of Random draws tied to the same inputs.
            bool isCritical = !isHeal && Battle.Random.Next(10000) < Formula.CalcCriticalFinal(GetProperty(PropertiesId.CriticalRate), GetProperty(PropertiesId.CriticalRateAdd));
            FightProcessType type;
            if (isHeal)
            {
                type = FightProcessType.Heal;
            }
            else if (skill == mMeleeSkill4Shooter || ProfessionType == ProfessionType.Attacker || ProfessionType == ProfessionType.Defender)
            {
                type = isCritical ? FightProcessType.SlashCritical : FightProcessType.Slash;
            }
            else
            {
                type = isCritical ? FightProcessType.ShootCritical : FightProcessType.Shoot;
            }
            // The cooldown counts from the tick the attack starts.
            skill.NextCastTime = Battle.CurrTime + skill.GetCD();
            StartProcess(skill, type, isCritical);
        }

        private void CastActiveSkill()
        {
            ConfActiveSkillInfo conf = ActiveSkill.ConfActiveSkillInfo;
            // Balls are spent and the cooldown set before a target is chosen.
            Battle.ConsumeSkillBall(this, conf.Cost);
            ActiveSkill.NextCastTime = Battle.CurrTime + conf.CD;
            if (conf.Target2Friend)
            {
                // A friendly skill falls back to the caster itself when no hurt friend is in
                // reach.
                mTarget = Battle.SelectTarget(this, ActiveSkill) ?? this;
            }
            else if (mTarget == null || mTarget.TeamId == TeamId || mTarget.IsDead || !mTarget.IsOnField)
            {
                // A hostile skill keeps a living enemy target on the field. Otherwise it takes the
                // nearest enemy at any distance, and that can still be null when no enemy is on
                // the field.
                mTarget = Battle.GetNearestActor(Battle.GetTeamActorsOnField(1 - TeamId), CurrLocation, int.MaxValue);
            }
            // A skill whose casting process type is Invalid is played as Slash.
            StartProcess(ActiveSkill, conf.CastingProcessType == FightProcessType.Invalid ? FightProcessType.Slash : conf.CastingProcessType, false);
            if (!string.IsNullOrEmpty(conf.CastingEffect))
            {
                // An extra process that starts and ends at once, only to let the listener show the
                // casting effect.
                Battle.PlayInstantProcess(this, new ProcessBase(this, ActiveSkill, FightProcessType.CastingEffect, mTarget, false));
            }
        }

        private void StartProcess(ActiveSkill skill, FightProcessType type, bool isCritical)
        {
            Battle.Listener?.OnFightActorSkillCast(this, skill);
            ChangeState(StateId.CastingSkill);
            mProcess = new ProcessBase(this, skill, type, mTarget, isCritical);
            Battle.Listener?.OnFightActorProcessStart(this, mProcess);
        }

        private void CancelProcess()
        {
            if (mProcess != null)
            {
                ProcessBase canceled = mProcess;
                mProcess = null;
                Battle.Listener?.OnFightActorProcessCancel(this, canceled);
            }
        }

        private void ChangeState(StateId stateId)
        {
            // Setting the current state again sends no events.
            if (CurrState != stateId)
            {
                StateId old = CurrState;
                CurrState = stateId;
                Battle.Listener?.OnFightActorStateLeave(this, old);
                Battle.Listener?.OnFightActorStateEnter(this, stateId);
            }
        }

        /// <summary>
        /// Lands a skill on this actor: a heal for friendly skills with power, else a dodge roll
        /// and damage by Formula, then the skill's buf.
        /// </summary>
        internal void OnHitBy(ProcessSource source)
        {
            // Hits on dead or off-field actors have no effect.
            if (IsDead || !IsOnField)
            {
                return;
            }
            FightActor src = source.SrcActor;
            ActiveSkill skill = source.SrcSkill;
            ConfActiveSkillInfo conf = skill.ConfActiveSkillInfo;
            bool isActiveSkill = skill.IsActiveSkill();
            if (conf.Target2Friend)
            {
                // A friendly skill without power only gives its buf.
                if (conf.SkillPower > 0)
                {
                    int heal = Formula.CalcHeal(src.Attack, src.GetProperty(PropertiesId.DamageAdd), src.GetProperty(PropertiesId.DamageMultiOnActiveSkill),
                        src.GetProperty(PropertiesId.HealMulti), isActiveSkill, conf.SkillPower, GetProperty(PropertiesId.HealRecvMulti));
                    Battle.Listener?.OnFightActorOnHeal(src, this, skill, heal);
                    ChangeHP(heal, src);
                }
            }
            else
            {
                // The hit rate is in ten-thousandths. A roll at or above it is a dodge, which
                // skips both damage and buf.
                if (Battle.Random.Next(10000) >= Formula.CalcHitRate(src.GetProperty(PropertiesId.HitAdd), GetProperty(PropertiesId.DodgeAdd)))
                {
                    Battle.Listener?.OnFightActorOnDodge(this, source);
                    return;
                }
                int damage = Formula.CalcDamage(src.Attack, src.GetProperty(PropertiesId.DamageAdd), src.GetProperty(PropertiesId.DamageMulti),
                    src.GetProperty(PropertiesId.DamageMultiOnActiveSkill), src.GetProperty(PropertiesId.CriticalDamageMulti), BattleDefine.InitCriticalDamageMulti,
                    isActiveSkill, source.IsCritical, conf.SkillPower,
                    Defend, GetProperty(PropertiesId.DamageRecvMuiti), GetProperty(PropertiesId.DamageRecvMultiOnActiveSkill), GetProperty(PropertiesId.DamageRecvAdd));
                if (source.IsRange)
                {
                    damage = Formula.CalcDamageByRangeDamageRecvMulti(damage, GetProperty(PropertiesId.RangeDamageRecvMulti));
                }
                Battle.Listener?.OnFightActorOnHit(src, this, skill, damage, source.IsCritical);
                ChangeHP(-damage, src);
                // An actor killed by this hit gets no knock-back and no buf.
                if (IsDead)
                {
                    return;
                }
                if (!isActiveSkill)
                {
                    // Each normal hit lets the attacker's on-hit bufs act on this target.
                    src.OnNormalAttackHit(this);
                }
                else if (mProcess == null || !mProcess.SrcSkill.IsActiveSkill())
                {
                    // An active skill knocks the target back unless the target is itself casting
                    // an active skill.
                    KnockBack(src);
                }
            }
            // Reached after a heal, a friendly skill without power, or damage that was not dodged.
            if (conf.BufId != ConstDefine.BufIdInvalid && !IsDead)
            {
                FightBuf buf = new FightBuf(conf.BufId, this, src, skill, false);
                AttachBuf(buf);
                Battle.Listener?.OnFightActorAttachBuf(this, skill, buf);
            }
        }

        private void OnNormalAttackHit(FightActor target)
        {
            foreach (FightBuf buf in mBufList.ToArray())
            {
                if (buf.BufInfo.BuffType == BufTemplateType.AttachBuf2TargetOnNormalAttack && !target.IsDead)
                {
                    // For this buf type, BufParam is the id of the buf given to the target.
                    FightBuf newBuf = new FightBuf(buf.BufInfo.BufParam, target, this, null, false);
                    target.AttachBuf(newBuf);
                    Battle.Listener?.OnFightActorAttachBufByBuf(target, newBuf);
                }
            }
        }

        private void KnockBack(FightActor src)
        {
            CancelProcess();
            // Pushed away from the source. When both stand at the same X, the actor moves against
            // its team's facing.
            int dir = LogicTypes.Sign(CurrLocation.X - src.CurrLocation.X);
            if (dir == 0)
            {
                dir = -BattleFieldDefine.TeamDirections[TeamId];
            }
            int x = CurrLocation.X + dir * BattleDefine.KnockBackDistance;
            // Keeps x inside FieldMinX and FieldMaxX, without pulling back an actor already
            // outside. From 5900 a push of +300 ends at 6000. From 6100 the actor stays at 6100.
            x = Math.Max(Math.Min(CurrLocation.X, BattleFieldDefine.FieldMinX), Math.Min(Math.Max(CurrLocation.X, BattleFieldDefine.FieldMaxX), x));
            CurrLocation = new Vector2D(x, CurrLocation.Y);
            mKnockBackEndTime = Battle.CurrTime + BattleDefine.KnockBackTime;
            ChangeState(StateId.KnockBack);
        }

        /// <summary>
        /// Changes HP within 0 and MaxHP; reaching 0 kills the actor, src counting as the killer.
        /// </summary>
        internal void ChangeHP(int delta, FightActor src)
        {
            // A dead actor can be neither healed nor killed again.
            if (IsDead)
            {
                return;
            }
            // For example, HP 100 with delta -250 becomes 0 and the actor dies; heals stop at
            // MaxHP.
            CurrHP = Math.Min(MaxHP, Math.Max(0, CurrHP + delta));
            if (CurrHP == 0)
            {
                Die(src);
            }
        }

        private void Die(FightActor killer)
        {
            mDeadTime = Battle.CurrTime;
            // Drops every order and buf, telling the listener of each detach. OnActorDead then
            // lets the killer's kill effects run.
            CancelProcess();
            mMoveDest = null;
            mForcedTarget = null;
            mTarget = null;
            mCastRequested = false;
            foreach (FightBuf buf in mBufList)
            {
                Battle.Listener?.OnFightActorDetachBuf(this, buf.SrcSkill, buf);
            }
            mBufList.Clear();
            Battle.Listener?.OnFightActorDead(this);
            Battle.OnActorDead(this, killer);
        }

        /// <summary>
        /// Runs the kill-triggered passive bufs of a killer.
        /// </summary>
        internal void OnKill()
        {
            // Makes one call per matching buf, so two such bufs give two calls.
            foreach (FightBuf buf in mBufList)
            {
                if (buf.BufInfo.BuffType == BufTemplateType.AddSkillBallOnKill)
                {
                    Battle.OnBufAddSkillBallOnKill(this);
                }
            }
        }

        /// <summary>
        /// A buf of the same id already on the actor is replaced.
        /// </summary>
        internal void AttachBuf(FightBuf buf)
        {
            // The old buf of the same id is removed with a detach event, and the new one goes to
            // the end of the list.
            FightBuf old = mBufList.Find(b => b.BufId == buf.BufId);
            if (old != null)
            {
                mBufList.Remove(old);
                Battle.Listener?.OnFightActorDetachBuf(this, old.SrcSkill, old);
            }
            mBufList.Add(buf);
        }

        private void TickBufs(int now)
        {
            if (mBufList.Count == 0)
            {
                return;
            }
            // Loops over a copy because expired bufs are removed while it runs. The dead check
            // stops the loop once a buf has killed the actor and Die has emptied the list.
            foreach (FightBuf buf in mBufList.ToArray())
            {
                if (IsDead)
                {
                    return;
                }
                // The timed detach event goes out only if the buf was still in the list.
                if (buf.Tick(now) && mBufList.Remove(buf))
                {
                    Battle.Listener?.OnFightActorDetachBufByTime(buf);
                }
            }
        }

        private bool IsStunned()
        {
            foreach (FightBuf buf in mBufList)
            {
                // Any buf whose type has a bit in DebufFightFlag counts as a stun.
                if (((uint)buf.BufType & ConstDefine.DebufFightFlag) != 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
