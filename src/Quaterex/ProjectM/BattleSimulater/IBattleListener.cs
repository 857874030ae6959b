/*
 * Defines the callbacks a battle reports its events through. The base interface holds the events
 * every mode shares; the PVE and PVP interfaces add their mode's wave and skill-ball events, and
 * the demo PVP and user-guide interfaces extend those, so implementing a derived interface means
 * implementing every member above it.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater.Buf;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Process;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// Hears every step of a fight, in the order the simulation makes them.
    /// </summary>
    public interface IBattleListener
    {
        void OnBattleStart();
        void OnBattleEnd();
        void OnFightActorEnter(FightActor actor);
        /// <summary>
        /// The dying actor is the only argument; the source of the killing blow is not passed here.
        /// </summary>
        void OnFightActorDead(FightActor fightActor);
        void OnFightActorLeave(FightActor actor);
        void OnFightActorStateEnter(FightActor actor, FightActor.StateId stateId);
        void OnFightActorStateLeave(FightActor actor, FightActor.StateId stateId);
        /// <summary>
        /// Every skill use, normal attacks included.
        /// </summary>
        void OnFightActorSkillCast(FightActor actor, ActiveSkill skill);
        /// <summary>
        /// The process carries its OwnerActor, SrcSkill, StartTime, HitTime and Duration, so a
        /// listener can time effects from it.
        /// </summary>
        void OnFightActorProcessStart(FightActor actor, ProcessBase process);
        void OnFightActorProcessEnd(FightActor actor, ProcessBase process);
        void OnFightActorProcessCancel(FightActor actor, ProcessBase process);
        /// <summary>
        /// Reports one hit by a skill with its damage and critical flag; damage dealt by a buf
        /// comes through OnFightActorOnHitByBuf, which passes no actor.
        /// </summary>
        void OnFightActorOnHit(FightActor srcActor, FightActor destActor, ActiveSkill skill, int damage, bool isCritical);
        /// <summary>
        /// Takes the ProcessSource, not a skill: it holds the source actor and skill, the critical
        /// flag and IsRange, which ProcessBase sets when the skill selected more than one target.
        /// </summary>
        void OnFightActorOnDodge(FightActor dstActor, ProcessSource source);
        void OnFightActorOnHitByBuf(FightBuf buf, int damage);
        void OnFightActorOnHeal(FightActor srcActor, FightActor destActor, ActiveSkill skill, int heal);
        /// <summary>
        /// Buf attach and detach pass the skill involved; a buf that runs out is reported by
        /// OnFightActorDetachBufByTime with the buf alone.
        /// </summary>
        void OnFightActorAttachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf);
        void OnFightActorDetachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf);
        void OnFightActorDetachBufByTime(FightBuf buf);
        void OnFightActorOnHealByBuf(FightActor destActor, FightBuf buf, int heal);
        void OnFightActorAttachBufByBuf(FightActor fightActor, FightBuf buf);
        void OnBufAddSkillBallOnKill(ProfessionType collor, bool isTake, FightActor fightActor);
        void OnFightActorPassiveSkillActive(FightActor actor, FightBuf buf);
    }

    public interface IPveBattleListener : IBattleListener
    {
        void OnPveWaveStart(int index, ConfBattleWaveInfo confWaveInfo);
        void OnPveWaveEnd(int index);
        void OnWaveEndDropItem(MonsterFightActor deadActor, bool isBossDrop);
        /// <summary>
        /// The wave's skill balls as drawn; the first skillBallTakeCount of them entered the pool.
        /// </summary>
        void OnPveWaveStartDelayEnd(List<ProfessionType> skillBallRandomRecord, int skillBallTakeCount);
        void OnPveTakeSkillBallOnBattleStart(List<ProfessionType> skillBallRandomRecord, int skillBallTakeCount);
        void OnPveMonsterPreEnterBattle(int startLine);
        void OnPveDecreaseTeamSkillBall(ProfessionType professionType, int cost);
        void OnRandomBallStart();
        void OnRandomBallEnd(ProfessionType endColor, bool isFullBallCapacity);
        void OnRandomBallDisappear();
        void OnRandomBallChangeColor(ProfessionType newColor);
    }

    /// <summary>
    /// Here a skill-ball cost is tied to an actor, while the PVE interface charges a cost per
    /// profession type for the team.
    /// </summary>
    public interface IPvpBattleListener : IBattleListener
    {
        /// <summary>
        /// ConstDefine.PVPSkillBallPreNtfTime before an actor takes a skill ball.
        /// </summary>
        void OnPvpFightActorTakeSkillBallPreNtf(FightActor actor);
        /// <summary>
        /// Comes after OnPvpFightActorTakeSkillBallPreNtf for the same actor.
        /// </summary>
        void OnPvpFightActorTakeSkillBall(bool taken, FightActor actor);
        void OnPvpDecreaseSkillBall(FightActor actor, int cost);
        void OnPvpFightStart();
    }

    public interface IDemoPvpBattleListener : IPvpBattleListener
    {
        void OnDemoPvpBattleStartStroyBoard(int storyBoardId);
        void OnDemoPvpBattleFadeout();
    }

    /// <summary>
    /// A guide item has come up; the caller holds the battle until UserGuidePveBattle.OnUserGuideEnd.
    /// </summary>
    public interface IUserGuidePveBattleListener : IPveBattleListener
    {
        void OnUserGuidePveBattleStartXiaoman(UserGuidePveBattleScriptItem userGuide);
        void OnUserGuidePveBattleUserGuideStart(UserGuidePveBattleScriptItem userGuide);
        void OnUserGuidePveBattleResetSkillBall(List<ProfessionType> skillBallList);
    }
}
