/*
 * Builds a PVE monster from its config: the initial HP, attack and defend are copied, raised by
 * the grows template named in the config, and then InitFight receives the profession and the three
 * skill ids. The base class gets the stored totals through the overridden HPBase, AttackBase and
 * DefendBase.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater.FightActorNs
{
    /// <summary>
    /// A monster of a PVE wave. Its stats grow with the level as card stats do: the
    /// PropertiesGrowsTemplate values once per level above 1.
    /// </summary>
    public class MonsterFightActor : FightActor
    {
        private int mHPBase;
        private int mAttackBase;
        private int mDefendBase;

        public MonsterFightActor(BattleBase battle, ushort actorId, int teamId, ConfMonsterInfo confMonsterInfo, int level)
            : base(battle, actorId, teamId)
        {
            ConfMonsterInfo = confMonsterInfo;
            Level = level;
            mHPBase = confMonsterInfo.InitPropertiesHP;
            mAttackBase = confMonsterInfo.InitPropertiesAttack;
            mDefendBase = confMonsterInfo.InitPropertiesDefend;
            ConfPropertiesGrowsTemplate grows = LogicDataHelper.ConfigDataLoader.GetPropertiesGrowsTemplate(confMonsterInfo.PropertiesGrowsTemplateId);
            // With no template for the id, the monster keeps its initial stats at any level.
            if (grows != null)
            {
                // Level 5 with InitPropertiesHP 500 and PropertiesHPGrows 40 gives 500 + 40 * 4 =
                // 660; level 1 adds nothing.
                mHPBase += grows.PropertiesHPGrows * (level - 1);
                mAttackBase += grows.PropertiesAttackGrows * (level - 1);
                mDefendBase += grows.PropertiesDefendGrows * (level - 1);
            }
            InitFight(confMonsterInfo.ProfessionType, confMonsterInfo.NormalActiveSkillId, confMonsterInfo.MeleeActiveSkillId4Shooter, confMonsterInfo.ActiveSkillId);
        }

        public ConfMonsterInfo ConfMonsterInfo { get; private set; }
        public int Level { get; private set; }

        protected override int HPBase { get { return mHPBase; } }
        protected override int AttackBase { get { return mAttackBase; } }
        protected override int DefendBase { get { return mDefendBase; } }
    }
}
