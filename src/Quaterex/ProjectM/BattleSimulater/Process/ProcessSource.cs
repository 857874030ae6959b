using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Skill;

namespace Quaterex.ProjectM.BattleSimulater.Process
{
    /// <summary>
    /// Where a hit comes from. IsRange marks a skill that took several targets, whose damage
    /// RangeDamageRecvMulti scales.
    /// </summary>
    public class ProcessSource
    {
        public FightActor SrcActor;
        public ActiveSkill SrcSkill;
        public bool IsCritical;
        public bool IsRange;
    }
}
