using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater.Process
{
    /// <summary>
    /// One timed action of an actor: it lands its skill at HitTime and ends at Duration. A skill
    /// with a fly object sends one per target instead of landing at once. CastingEffect and
    /// FallingObjectEffect processes only mark effects and end as they start; a falling object's
    /// OwnerActor is the actor it falls on.
    /// </summary>
    public class ProcessBase
    {
        private FightActor mMainTarget;
        private bool mHitDone;

        public ProcessBase(FightActor owner, ActiveSkill skill, FightProcessType processType, FightActor mainTarget, bool isCritical)
        {
            OwnerActor = owner;
            SrcSkill = skill;
            ProcessType = processType;
            mMainTarget = mainTarget;
            Source = new ProcessSource { SrcActor = skill.OwnerActor, SrcSkill = skill, IsCritical = isCritical };
            Direction = skill.OwnerActor.GetSkillDirection(skill);
            StartTime = owner.Battle.CurrTime;
            Duration = BattleDefine.ProcessDuration;
            HitTime = BattleDefine.ProcessHitTime;
        }

        public FightActor OwnerActor { get; private set; }
        public ActiveSkill SrcSkill { get; private set; }
        public FightProcessType ProcessType { get; protected set; }
        /// <summary>
        /// -1 or 1: the side the process faces.
        /// </summary>
        public int Direction { get; protected set; }
        public ProcessSource Source { get; private set; }
        public int StartTime { get; private set; }
        public int Duration { get; protected set; }
        public int HitTime { get; protected set; }
        public bool IsEnd { get; protected set; }

        internal virtual void Tick(int now)
        {
            if (!mHitDone && now >= StartTime + HitTime)
            {
                mHitDone = true;
                OnHit();
            }
            if (now >= StartTime + Duration)
            {
                IsEnd = true;
            }
        }

        private void OnHit()
        {
            FightActor caster = Source.SrcActor;
            BattleBase battle = caster.Battle;
            ConfActiveSkillInfo conf = SrcSkill.ConfActiveSkillInfo;
            List<FightActor> targets = SrcSkill.TargetCtxx.SelectTargets(mMainTarget);
            Source.IsRange = targets.Count > 1;
            ConfFlyObjectInfo flyInfo = LogicDataHelper.ConfigDataLoader.GetFlyObjectInfo(conf.FlyObjectId);
            foreach (FightActor target in targets)
            {
                if (!string.IsNullOrEmpty(conf.FallingObjectEffect))
                {
                    battle.PlayInstantProcess(caster, new ProcessBase(target, SrcSkill, FightProcessType.FallingObjectEffect, target, false));
                }
                if (flyInfo != null)
                {
                    battle.StartProcess(caster, new ProcessFlyObject(this, flyInfo, target));
                }
                else
                {
                    target.OnHitBy(Source);
                }
            }
        }
    }
}
