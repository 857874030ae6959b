using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Process;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// A fight stepped by TickFrame, each call one tick of TickDeltaTime ms. All randomness comes
    /// from the seed, so the same seed and inputs give the same fight.
    /// </summary>
    public abstract class BattleBase
    {
        protected List<FightActor> mActorList = new List<FightActor>();
        private List<ProcessBase> mProcessList = new List<ProcessBase>();
        private BattleSimCtx mSimCtx;
        private ushort mNextActorId = 1;
        private bool mIsStarted;

        protected BattleBase(ulong battleId, int tickDeltaTime, int randSeed, BattleSimCtx simCtx, IBattleListener listener)
        {
            BattleId = battleId;
            TickDeltaTime = tickDeltaTime;
            Random = new RandomInt(randSeed);
            Listener = listener;
            mSimCtx = simCtx;
            simCtx.RandomSeed = randSeed;
            simCtx.WinTeam = -1;
        }

        public ulong BattleId { get; private set; }
        public int TickDeltaTime { get; private set; }
        /// <summary>
        /// Battle time in ms of the tick to run next.
        /// </summary>
        public int CurrTime { get; private set; }
        public RandomInt Random { get; private set; }
        public IBattleListener Listener { get; private set; }
        public bool IsBattleEnd { get; private set; }
        /// <summary>
        /// True while TickFrame runs.
        /// </summary>
        protected bool IsInTick { get; private set; }

        public void TickFrame()
        {
            if (IsBattleEnd)
            {
                return;
            }
            IsInTick = true;
            if (!mIsStarted)
            {
                mIsStarted = true;
                Listener?.OnBattleStart();
                OnBattleStart();
            }
            OnTick();
            // Actors that enter during the tick start moving on the next one.
            for (int i = 0, count = mActorList.Count; i < count; ++i)
            {
                if (mActorList[i].IsOnField)
                {
                    mActorList[i].Tick();
                }
            }
            for (int i = 0; i < mProcessList.Count;)
            {
                ProcessBase process = mProcessList[i];
                process.Tick(CurrTime);
                if (process.IsEnd)
                {
                    mProcessList.RemoveAt(i);
                    Listener?.OnFightActorProcessEnd(process.OwnerActor, process);
                }
                else
                {
                    ++i;
                }
            }
            if (!IsBattleEnd)
            {
                CheckBattleEnd();
            }
            CurrTime += TickDeltaTime;
            IsInTick = false;
        }

        protected virtual void OnBattleStart()
        {
        }

        protected virtual void OnTick()
        {
        }

        protected abstract void CheckBattleEnd();

        protected void EndBattle(int winTeam)
        {
            IsBattleEnd = true;
            mSimCtx.WinTeam = winTeam;
            Listener?.OnBattleEnd();
        }

        public FightActor GetFightActorByActorId(ushort actorId)
        {
            return mActorList.Find(actor => actor.ActorId == actorId);
        }

        /// <summary>
        /// The team's actors in the order they were made, the fallen included; reinforcements only
        /// once they have entered (GetTeamReinforcement gives the waiting ones).
        /// </summary>
        public List<FightActor> GetTeamActorList(int teamId)
        {
            return mActorList.FindAll(actor => actor.TeamId == teamId && !actor.IsInReinforcement);
        }

        public List<FightActor> GetTeamReinforcement(int teamId)
        {
            return mActorList.FindAll(actor => actor.TeamId == teamId && actor.IsInReinforcement);
        }

        /// <summary>
        /// The team's living actors on the field.
        /// </summary>
        public List<FightActor> GetTeamActorsOnField(int teamId)
        {
            return mActorList.FindAll(actor => actor.TeamId == teamId && actor.IsOnField && !actor.IsDead);
        }

        public FightActor GetNearestActor(List<FightActor> candidates, Vector2D center, int radius)
        {
            FightActor nearest = null;
            long best = (long)radius * radius;
            foreach (FightActor actor in candidates)
            {
                long dist = LogicTypes.DistanceSquare(actor.CurrLocation, center);
                if (dist <= best)
                {
                    best = dist;
                    nearest = actor;
                }
            }
            return nearest;
        }

        /// <summary>
        /// The living enemy of srcActor nearest to centralPoint within radius, or null.
        /// </summary>
        public FightActor GetNearestActorByCentralPoint(FightActor srcActor, Vector2D centralPoint, int radius)
        {
            return GetNearestActor(GetTeamActorsOnField(1 - srcActor.TeamId), centralPoint, radius);
        }

        /// <summary>
        /// The foot of the perpendicular from point to the line through both actors.
        /// </summary>
        public Vector2D GetVertocalCrossPoint(FightActor actorA, FightActor actorB, Vector2D point)
        {
            Vector2D a = actorA.CurrLocation;
            long dx = actorB.CurrLocation.X - a.X;
            long dy = actorB.CurrLocation.Y - a.Y;
            long lengthSquare = dx * dx + dy * dy;
            if (lengthSquare == 0)
            {
                return a;
            }
            long t = (point.X - a.X) * dx + (point.Y - a.Y) * dy;
            return new Vector2D((int)(a.X + dx * t / lengthSquare), (int)(a.Y + dy * t / lengthSquare));
        }

        /// <summary>
        /// Makes an actor for every card: those in fighting slots hold the formation cells in
        /// order, the rest wait as reinforcements.
        /// </summary>
        protected void CreateTeam(int teamId, PlayerBattleTeamInfo team)
        {
            int gridIndex = 0;
            foreach (ClientCardInfo card in team.CardInfoList)
            {
                CardFightActor actor = new CardFightActor(this, AllocActorId(), teamId, card);
                if (card.BattleTeamSlotIndex < ConstDefine.BattleTeamFightingCount && gridIndex < team.ActorInitGridIndex.Count)
                {
                    actor.BaseGridIndex = BattleFieldDefine.GetTeamGrid(teamId, team.ActorInitGridIndex[gridIndex++]);
                }
                else
                {
                    actor.IsInReinforcement = true;
                }
                mActorList.Add(actor);
            }
        }

        /// <summary>
        /// Puts a team's fighting cards on their cells.
        /// </summary>
        protected void TeamEnter(int teamId)
        {
            foreach (FightActor actor in GetTeamActorList(teamId))
            {
                if (!actor.IsInReinforcement && actor.BaseGridIndex.HasValue)
                {
                    ActorEnter(actor, BattleFieldDefine.GetGridLocation(actor.BaseGridIndex.Value), actor.BaseGridIndex);
                }
            }
        }

        protected ushort AllocActorId()
        {
            return mNextActorId++;
        }

        protected void ActorEnter(FightActor actor, Vector2D location, Vector2D? grid)
        {
            if (!mActorList.Contains(actor))
            {
                mActorList.Add(actor);
            }
            actor.Enter(location, grid);
            Listener?.OnFightActorEnter(actor);
            Listener?.OnFightActorStateEnter(actor, actor.CurrState);
            actor.ActivatePassiveSkills();
        }

        /// <summary>
        /// The first waiting reinforcement of the fallen actor's team takes its place.
        /// </summary>
        protected void EnterReinforcement(FightActor fallen)
        {
            FightActor reinforcement = mActorList.Find(actor => actor.TeamId == fallen.TeamId && actor.IsInReinforcement);
            if (reinforcement != null)
            {
                ActorEnter(reinforcement, fallen.HomeLocation, fallen.BaseGridIndex);
            }
        }

        internal void ActorLeave(FightActor actor)
        {
            actor.Leave();
            Listener?.OnFightActorLeave(actor);
        }

        /// <summary>
        /// True when the team has no living actor on the field or waiting.
        /// </summary>
        protected bool IsTeamDefeated(int teamId)
        {
            return !mActorList.Exists(actor => actor.TeamId == teamId && !actor.IsDead && (actor.IsOnField || actor.IsInReinforcement));
        }

        /// <summary>
        /// A process that only marks an effect: it starts and ends at once.
        /// </summary>
        internal void PlayInstantProcess(FightActor actor, ProcessBase process)
        {
            Listener?.OnFightActorProcessStart(actor, process);
            Listener?.OnFightActorProcessEnd(actor, process);
        }

        /// <summary>
        /// A process that runs on its own, such as a fly object.
        /// </summary>
        internal void StartProcess(FightActor actor, ProcessBase process)
        {
            mProcessList.Add(process);
            Listener?.OnFightActorProcessStart(actor, process);
        }

        /// <summary>
        /// For a friendly skill, the most hurt friend in reach; else the nearest enemy in reach.
        /// </summary>
        internal FightActor SelectTarget(FightActor actor, ActiveSkill skill)
        {
            if (skill == null)
            {
                return null;
            }
            FightActor best = null;
            long bestDist = long.MaxValue;
            bool toFriend = skill.ConfActiveSkillInfo.Target2Friend;
            foreach (FightActor other in mActorList)
            {
                if (!other.IsOnField || other.IsDead || (other.TeamId == actor.TeamId) != toFriend || !IsInEngageRange(actor, skill, other))
                {
                    continue;
                }
                if (toFriend)
                {
                    if (other.CurrHP < other.MaxHP && (best == null || (long)other.CurrHP * best.MaxHP < (long)best.CurrHP * other.MaxHP))
                    {
                        best = other;
                    }
                }
                else
                {
                    long dist = LogicTypes.DistanceSquare(actor.CurrLocation, other.CurrLocation);
                    if (dist < bestDist)
                    {
                        bestDist = dist;
                        best = other;
                    }
                }
            }
            return best;
        }

        protected virtual bool IsInEngageRange(FightActor actor, ActiveSkill skill, FightActor target)
        {
            return true;
        }

        /// <summary>
        /// Whether the actor walks after a target out of reach.
        /// </summary>
        internal virtual bool CanChase(FightActor actor)
        {
            return true;
        }

        internal virtual bool CanAutoCastActiveSkill(FightActor actor)
        {
            return true;
        }

        internal virtual bool HasEnoughSkillBall(FightActor actor, int cost)
        {
            return true;
        }

        internal virtual void ConsumeSkillBall(FightActor actor, int cost)
        {
        }

        /// <summary>
        /// A kill-triggered passive buf of actor gives a ball of its profession.
        /// </summary>
        internal virtual void OnBufAddSkillBallOnKill(FightActor actor)
        {
        }

        internal virtual void OnActorDead(FightActor actor, FightActor killer)
        {
            if (killer != null && killer.TeamId != actor.TeamId && !killer.IsDead)
            {
                killer.OnKill();
            }
        }
    }
}
