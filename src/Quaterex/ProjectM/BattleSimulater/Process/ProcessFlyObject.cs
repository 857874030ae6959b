using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.BattleSimulater.Process
{
    /// <summary>
    /// A projectile sent by a process: it follows its target at BattleDefine.FlyObjectSpeed and
    /// lands the skill when it reaches it, or ends with no hit if the target is gone.
    /// </summary>
    public class ProcessFlyObject : ProcessBase
    {
        public class FlyObject
        {
            public Vector2D CurrLocation;
            public int Direction;
            public ConfFlyObjectInfo ConfFlyObjectInfo;
        }

        private FightActor mTarget;

        public ProcessFlyObject(ProcessBase parent, ConfFlyObjectInfo flyInfo, FightActor target)
            : base(parent.OwnerActor, parent.SrcSkill, FightProcessType.FlyObject, target, parent.Source.IsCritical)
        {
            mTarget = target;
            Source.IsRange = parent.Source.IsRange;
            InsideFlyObject = new FlyObject { CurrLocation = parent.OwnerActor.CurrLocation, Direction = Direction, ConfFlyObjectInfo = flyInfo };
        }

        public FlyObject InsideFlyObject { get; private set; }

        internal override void Tick(int now)
        {
            if (mTarget.IsDead || !mTarget.IsOnField)
            {
                IsEnd = true;
                return;
            }
            int step = BattleDefine.FlyObjectSpeed * OwnerActor.Battle.TickDeltaTime / 1000;
            InsideFlyObject.CurrLocation = LogicTypes.MoveTowards(InsideFlyObject.CurrLocation, mTarget.CurrLocation, step);
            if (InsideFlyObject.CurrLocation == mTarget.CurrLocation)
            {
                IsEnd = true;
                mTarget.OnHitBy(Source);
            }
        }
    }
}
