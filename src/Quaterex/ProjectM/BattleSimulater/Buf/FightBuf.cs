using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater.Buf
{
    /// <summary>
    /// A buf on an actor in the fight. It lasts ConfBufInfo.Duration ms (0: until the owner dies);
    /// Dot and Hot bufs act every Interval ms with the caster's stats taken when attached. Passive
    /// bufs come from the owner's passive skills, whose properties CardInfo already counts.
    /// </summary>
    public class FightBuf
    {
        private LogicData.BufInfo mBufInfo;
        private int mNextEffectTime;
        private int mSrcAttack;
        private int mSrcDamageAdd;
        private int mSrcDamageMulti;
        private int mSrcHealMulti;

        public FightBuf(int bufId, FightActor owner, FightActor srcActor, ActiveSkill srcSkill, bool isPassive)
        {
            mBufInfo = new LogicData.BufInfo(bufId);
            OwnerActor = owner;
            SrcActor = srcActor;
            SrcSkill = srcSkill;
            IsPassive = isPassive;
            int now = owner.Battle.CurrTime;
            EndTime = BufInfo.Duration > 0 ? now + BufInfo.Duration : int.MaxValue;
            mNextEffectTime = now + BufInfo.Interval;
            mSrcAttack = srcActor.Attack;
            mSrcDamageAdd = srcActor.GetProperty(PropertiesId.DamageAdd);
            mSrcDamageMulti = srcActor.GetProperty(PropertiesId.DamageMulti);
            mSrcHealMulti = srcActor.GetProperty(PropertiesId.HealMulti);
            BufType = BufInfo.BuffType == BufTemplateType.Stun ? BufDefine.BufType.Stun : BufDefine.BufType.None;
        }

        public ConfBufInfo BufInfo { get { return mBufInfo.ConfBufInfo; } }
        public int BufId { get { return mBufInfo.BufId; } }
        public FightActor OwnerActor { get; private set; }
        public FightActor SrcActor { get; private set; }
        public ActiveSkill SrcSkill { get; private set; }
        public bool IsPassive { get; private set; }
        public BufDefine.BufType BufType { get; private set; }
        public int EndTime { get; private set; }

        /// <summary>
        /// Passive bufs add nothing here, since the card's own stats already hold them.
        /// </summary>
        public int GetPropertiesById(PropertiesId propertiesId)
        {
            return !IsPassive && mBufInfo.IsPropertiesModifyBuf() ? mBufInfo.GetPropertiesById(propertiesId) : 0;
        }

        /// <summary>
        /// Runs the periodic effect if due; true once the buf has expired.
        /// </summary>
        internal bool Tick(int now)
        {
            if (BufInfo.Interval > 0 && now >= mNextEffectTime && now < EndTime)
            {
                mNextEffectTime += BufInfo.Interval;
                IBattleListener listener = OwnerActor.Battle.Listener;
                if (BufInfo.BuffType == BufTemplateType.Dot)
                {
                    int damage = Formula.CalcDotDamage(mSrcAttack, mSrcDamageAdd, mSrcDamageMulti, BufInfo.BufParam, OwnerActor.GetProperty(PropertiesId.DamageRecvMuiti));
                    listener?.OnFightActorOnHitByBuf(this, damage);
                    OwnerActor.ChangeHP(-damage, SrcActor);
                }
                else if (BufInfo.BuffType == BufTemplateType.Hot)
                {
                    int heal = Formula.CalcHotHeal(mSrcAttack, mSrcDamageAdd, mSrcHealMulti, BufInfo.BufParam, OwnerActor.GetProperty(PropertiesId.HealRecvMulti));
                    listener?.OnFightActorOnHealByBuf(OwnerActor, this, heal);
                    OwnerActor.ChangeHP(heal, SrcActor);
                }
            }
            return now >= EndTime;
        }
    }
}
