using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater.Skill
{
    /// <summary>
    /// One skill of an actor: its active skill or one of its normal attacks.
    /// </summary>
    public class ActiveSkill
    {
        private bool mIsActiveSkill;

        public ActiveSkill(FightActor owner, ConfActiveSkillInfo conf, bool isActiveSkill)
        {
            OwnerActor = owner;
            ConfActiveSkillInfo = conf;
            mIsActiveSkill = isActiveSkill;
            TargetCtxx = new SkillTargetCtx(this);
        }

        public FightActor OwnerActor { get; private set; }
        public ConfActiveSkillInfo ConfActiveSkillInfo { get; private set; }
        public SkillTargetCtx TargetCtxx { get; private set; }

        /// <summary>
        /// Battle time from which the skill may be used again.
        /// </summary>
        public int NextCastTime { get; internal set; }

        /// <summary>
        /// False for normal attacks.
        /// </summary>
        public bool IsActiveSkill()
        {
            return mIsActiveSkill;
        }

        /// <summary>
        /// Active skills wait their configured CD; normal attacks and heals are shortened by the
        /// owner's AttackSpeedMulti.
        /// </summary>
        internal int GetCD()
        {
            if (mIsActiveSkill)
            {
                return ConfActiveSkillInfo.CD;
            }
            int speedMulti = OwnerActor.GetProperty(PropertiesId.AttackSpeedMulti);
            return ConfActiveSkillInfo.Target2Friend
                ? Formula.CalcNormalHealCD(ConfActiveSkillInfo.CD, 0, speedMulti)
                : Formula.CalcNormalAttackCD(ConfActiveSkillInfo.CD, 0, speedMulti);
        }
    }

    /// <summary>
    /// Where a skill reaches and whom it takes. TargetParam1 is the radius of Single and Roundness;
    /// the rectangles are TargetParam1 (offset), TargetParam2 (length) and TargetParam3 (height).
    /// </summary>
    public class SkillTargetCtx
    {
        private ActiveSkill mSkill;

        internal SkillTargetCtx(ActiveSkill skill)
        {
            mSkill = skill;
        }

        /// <summary>
        /// How far the skill reaches from its owner; int.MaxValue when the whole field.
        /// </summary>
        public int GetRadius()
        {
            ConfActiveSkillInfo conf = mSkill.ConfActiveSkillInfo;
            switch (conf.TargetType)
            {
                case ActiveSkillTargetType.Single:
                case ActiveSkillTargetType.Roundness:
                    return conf.TargetParam1;
                case ActiveSkillTargetType.SelfOffsetRect:
                    return conf.TargetParam1 + conf.TargetParam2;
                default:
                    return int.MaxValue;
            }
        }

        public bool IsInRange(FightActor target)
        {
            FightActor owner = mSkill.OwnerActor;
            ConfActiveSkillInfo conf = mSkill.ConfActiveSkillInfo;
            switch (conf.TargetType)
            {
                case ActiveSkillTargetType.SelfOffsetRect:
                    int dx = (target.CurrLocation.X - owner.CurrLocation.X) * owner.GetSkillDirection(mSkill);
                    return dx >= conf.TargetParam1 && dx <= conf.TargetParam1 + conf.TargetParam2
                        && System.Math.Abs(target.CurrLocation.Y - owner.CurrLocation.Y) * 2 <= conf.TargetParam3;
                case ActiveSkillTargetType.WorldOffsetRect:
                    int cx = conf.TargetParam1 * BattleFieldDefine.TeamDirections[owner.TeamId];
                    return System.Math.Abs(target.CurrLocation.X - cx) * 2 <= conf.TargetParam2
                        && System.Math.Abs(target.CurrLocation.Y) * 2 <= conf.TargetParam3;
                default:
                    long radius = GetRadius();
                    return LogicTypes.DistanceSquare(owner.CurrLocation, target.CurrLocation) <= radius * radius;
            }
        }

        /// <summary>
        /// The actors the skill takes when it lands. Single keeps mainTarget while it still stands,
        /// else takes the nearest one in reach.
        /// </summary>
        internal List<FightActor> SelectTargets(FightActor mainTarget)
        {
            FightActor owner = mSkill.OwnerActor;
            ConfActiveSkillInfo conf = mSkill.ConfActiveSkillInfo;
            List<FightActor> result = new List<FightActor>();
            if (conf.TargetType == ActiveSkillTargetType.Self)
            {
                result.Add(owner);
                return result;
            }
            List<FightActor> candidates = conf.Target2Friend ? owner.Battle.GetTeamActorsOnField(owner.TeamId) : owner.Battle.GetTeamActorsOnField(1 - owner.TeamId);
            if (conf.TargetType == ActiveSkillTargetType.Single)
            {
                if (mainTarget != null && candidates.Contains(mainTarget))
                {
                    result.Add(mainTarget);
                }
                else
                {
                    FightActor nearest = owner.Battle.GetNearestActor(candidates, owner.CurrLocation, GetRadius());
                    if (nearest != null)
                    {
                        result.Add(nearest);
                    }
                }
                return result;
            }
            foreach (FightActor actor in candidates)
            {
                if (conf.TargetType == ActiveSkillTargetType.All || IsInRange(actor))
                {
                    result.Add(actor);
                }
            }
            return result;
        }
    }
}
