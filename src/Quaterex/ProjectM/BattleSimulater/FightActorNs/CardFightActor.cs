using Quaterex.ProjectM.BattleSimulater.Buf;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater.FightActorNs
{
    /// <summary>
    /// A player's card in the fight. Its stats are the card's, so equipment, kongfu, over-fly and
    /// the passive skills of its evolution level all count.
    /// </summary>
    public class CardFightActor : FightActor
    {
        public CardFightActor(BattleBase battle, ushort actorId, int teamId, CardInfo cardInfo)
            : base(battle, actorId, teamId)
        {
            CardInfo = cardInfo;
            ConfCardInfo conf = cardInfo.ConfCardInfo;
            InitFight(conf.ProfessionType, conf.NormalActiveSkillId, conf.MeleeActiveSkillId4Shooter, conf.ActiveSkillId);
        }

        public CardInfo CardInfo { get; private set; }

        protected override int HPBase { get { return CardInfo.HPMaxUnbuffered; } }
        protected override int AttackBase { get { return CardInfo.AttackUnbuffered; } }
        protected override int DefendBase { get { return CardInfo.DefendUnbuffered; } }

        protected override int GetStaticProperty(PropertiesId propertiesId)
        {
            return CardInfo.CalcPropertiesFromAll(propertiesId);
        }

        /// <summary>
        /// Evolution level n unlocks the first n passive skills; their bufs other than plain
        /// property changes are attached for the fight.
        /// </summary>
        internal override void ActivatePassiveSkills()
        {
            for (int i = 0; i < CardInfo.EvolutionLevel && i < CardInfo.ConfPassiveSkillInfoList.Count; ++i)
            {
                ConfPassiveSkillInfo passiveSkillInfo = CardInfo.ConfPassiveSkillInfoList[i];
                if (passiveSkillInfo == null)
                {
                    continue;
                }
                foreach (int bufId in passiveSkillInfo.BufIdList)
                {
                    FightBuf buf = new FightBuf(bufId, this, this, null, true);
                    if (buf.BufInfo.BuffType != BufTemplateType.PropertiesModify)
                    {
                        AttachBuf(buf);
                        Battle.Listener?.OnFightActorPassiveSkillActive(this, buf);
                    }
                }
            }
        }
    }
}
