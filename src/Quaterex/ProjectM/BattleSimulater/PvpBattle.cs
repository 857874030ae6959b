/*
 * Runs a PvP fight with no player input: both teams enter at the start, and OnTick only hands out
 * skill balls on each actor's own timer. Each actor keeps its own ball count, which the casting
 * overrides read and spend. A subclass can turn balls off through UseSkillBall, which makes OnTick
 * do nothing and every cast affordable. CheckBattleEnd decides the winner by defeat or, at the
 * time limit, by the share of HP left.
 */
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// Two players' teams fighting on their own: team 0 on the right, team 1 on the left. Every
    /// actor takes a skill ball each PvpSkillBallInterval and casts its active skill once it holds
    /// the cost. A team wins when the other has no one left; at PvpBattleTimeMax the side with the
    /// larger share of its HP left wins, team 1 on a tie.
    /// </summary>
    public class PvpBattle : BattleBase
    {
        private IPvpBattleListener mListener;
        private int mTimeMax;

        public PvpBattle(ulong battleId, int tickDeltaTime, int randSeed, PvpBattleSimCtx simCtx, IPvpBattleListener listener,
            PlayerBattleTeamInfo team0, PlayerBattleTeamInfo team1)
            : base(battleId, tickDeltaTime, randSeed, simCtx, listener)
        {
            SimCtx = simCtx;
            mListener = listener;
            CreateTeam(TeamId.ARMY, team0);
            CreateTeam(TeamId.BANDIT, team1);
            // The time limit comes from config, falling back to BattleDefine.PvpBattleTimeMax.
            mTimeMax = BattleDefine.GetConst(ConfigableConstId.PvpBattleTimeMax, BattleDefine.PvpBattleTimeMax);
        }

        public PvpBattleSimCtx SimCtx { get; private set; }

        /// <summary>
        /// False where casts do not depend on skill balls.
        /// </summary>
        protected virtual bool UseSkillBall
        {
            get { return true; }
        }

        protected override void OnBattleStart()
        {
            TeamEnter(TeamId.ARMY);
            TeamEnter(TeamId.BANDIT);
            foreach (FightActor actor in mActorList)
            {
                // The first ball lands at a random time in [Interval/2, 3*Interval/2), e.g. 2000
                // to 5999 for an interval of 4000, so actors are not all served on the same tick.
                actor.NextSkillBallTime = BattleDefine.PvpSkillBallInterval / 2 + Random.Next(BattleDefine.PvpSkillBallInterval);
            }
            mListener?.OnPvpFightStart();
        }

        protected override void OnTick()
        {
            if (!UseSkillBall)
            {
                return;
            }
            int now = CurrTime;
            foreach (FightActor actor in mActorList)
            {
                if (!actor.IsOnField || actor.IsDead)
                {
                    continue;
                }
                // The early notice fires once per cycle, PVPSkillBallPreNtfTime before the ball is
                // due, and only while the actor has room.
                if (!actor.SkillBallPreNotified && actor.SkillBallCount < ConstDefine.SkillBallCountMax && now >= actor.NextSkillBallTime - ConstDefine.PVPSkillBallPreNtfTime)
                {
                    actor.SkillBallPreNotified = true;
                    mListener?.OnPvpFightActorTakeSkillBallPreNtf(actor);
                }
                if (now >= actor.NextSkillBallTime)
                {
                    bool taken = actor.SkillBallCount < ConstDefine.SkillBallCountMax;
                    if (taken)
                    {
                        actor.SkillBallCount++;
                    }
                    actor.SkillBallPreNotified = false;
                    // The timer moves on by a fixed step even when the ball did not fit, so a full
                    // actor loses that ball rather than getting it later.
                    actor.NextSkillBallTime += BattleDefine.PvpSkillBallInterval;
                    mListener?.OnPvpFightActorTakeSkillBall(taken, actor);
                }
            }
        }

        protected override void CheckBattleEnd()
        {
            // The army's defeat is checked first, so team 1 wins when both teams fall before the
            // same check.
            if (IsTeamDefeated(TeamId.ARMY))
            {
                EndBattle(TeamId.BANDIT);
            }
            else if (IsTeamDefeated(TeamId.BANDIT))
            {
                EndBattle(TeamId.ARMY);
            }
            else if (CurrTime >= mTimeMax)
            {
                long hp0 = 0, max0 = 0, hp1 = 0, max1 = 0;
                foreach (FightActor actor in mActorList)
                {
                    if (actor.TeamId == TeamId.ARMY)
                    {
                        hp0 += actor.CurrHP;
                        max0 += actor.MaxHP;
                    }
                    else
                    {
                        hp1 += actor.CurrHP;
                        max1 += actor.MaxHP;
                    }
                }
                // Compares the HP shares by cross-multiplying in long instead of dividing; e.g.
                // 300/1000 against 200/500 gives 150000 against 200000, so team 1 wins, and equal
                // products also go to team 1.
                EndBattle(hp0 * max1 > hp1 * max0 ? TeamId.ARMY : TeamId.BANDIT);
            }
        }

        internal override bool HasEnoughSkillBall(FightActor actor, int cost)
        {
            return !UseSkillBall || actor.SkillBallCount >= cost;
        }

        internal override void ConsumeSkillBall(FightActor actor, int cost)
        {
            if (UseSkillBall)
            {
                actor.SkillBallCount -= cost;
                mListener?.OnPvpDecreaseSkillBall(actor, cost);
            }
        }

        internal override void OnBufAddSkillBallOnKill(FightActor actor)
        {
            bool isTake = actor.SkillBallCount < ConstDefine.SkillBallCountMax;
            if (isTake)
            {
                actor.SkillBallCount++;
            }
            Listener?.OnBufAddSkillBallOnKill(actor.ProfessionType, isTake, actor);
        }

        internal override void OnActorDead(FightActor actor, FightActor killer)
        {
            base.OnActorDead(actor, killer);
            // Both sides bring in a reinforcement for each fallen actor.
            EnterReinforcement(actor);
        }
    }
}
