/*
 * Integer formulas for card stats and combat results. Ratios are in ten-thousandths, so a factor
 * written 10000 + m scales a value by 1 + m/10000. Work is done in long, every division truncates
 * toward zero before the next step, and the result is cast to int. Non-positive results become 1
 * for HP, attack, defend, damage, heal and range damage, and 0 for speed, cooldowns, critical rate
 * and hit rate. CardInfo feeds the HP, attack and defend functions with summed modifiers from
 * buffs, equipment, kongfu and overfly.
 */
using System.Diagnostics;
namespace Quaterex.ProjectM.LogicData
{
    /// <summary>
    /// 属性公式相关
    /// </summary>
    public static class Formula
    {
        public static int CalcHPMaxFinal(long hp, long hpPriorityMulti, long hpMulti, long hpAdd)
        {
            // The priority multiplier applies before the flat add and the plain multiplier after
            // it. With hp 1000, priority 2000, add 100 and multi 500: 1000 * 12000 / 10000 = 1200,
            // plus 100 is 1300, and 1300 * 10500 / 10000 = 1365.
            int final = (int)(((hp * (10000 + hpPriorityMulti) / 10000) + hpAdd) * (10000 + hpMulti) / 10000);
            return final <= 0 ? 1 : final;
        }

        public static int CalcAttackFinal(long attack, long attackPriorityMulti, long AttackMulti, long attackAdd)
        {
            int final = (int)(((attack * (10000 + attackPriorityMulti) / 10000) + attackAdd) * (10000 + AttackMulti) / 10000);

            if (final <= 0)
            {
                Debug.WriteLine("计算AttackFinal时，最终值小于零");
                return 1;
            }

            return final;
        }

        public static int CalcDefendFinal(long defend, long defendPriorityMulti, long defendMulti, long defendAdd)
        {
            int final = (int)(((defend * (10000 + defendPriorityMulti) / 10000) + defendAdd) * (10000 + defendMulti) / 10000);
            if (final <= 0)
            {
                Debug.WriteLine("计算DefendFinal时，最终值小于零");
                return 1;
            }

            return final;
        }

        public static int CalcSpeedFinal(long initSpeed, long MoveSpeedMultiInit, long MoveSpeedMulti)
        {
            int speedFinal = (int)(initSpeed * (10000 + MoveSpeedMultiInit) / 10000 * (10000 + MoveSpeedMulti) / 10000);
            if (speedFinal <= 0)
            {
                Debug.WriteLine("计算SpeedFinal时，最终值小于零");
                return 0;
            }
            return speedFinal;
        }

        public static int CalcNormalAttackCD(long initCD, long initSpeedMulti, long attackSpeedMulti)
        {
            // A positive attackSpeedMulti shortens the cooldown. With initCD 1000, initSpeedMulti
            // 0 and attackSpeedMulti 2000: 1000 * 10000 / 10000 * 8000 / 10000 = 800.
            int attackSpeed = (int)(initCD * (10000 + initSpeedMulti) / 10000 * (10000 - attackSpeedMulti) / 10000);

            if (attackSpeed <= 0)
            {
                Debug.WriteLine("计算NormalAttackCD时，最终值小于零");
                return 0;
            }

            return attackSpeed;
        }


        public static int CalcNormalHealCD(long initCD, long initSpeedMulti, long attackSpeedMulti)
        {
            int healSpeed = (int)(initCD * (10000 + initSpeedMulti) / 10000 * (10000 - attackSpeedMulti) / 10000);
            if (healSpeed <= 0)
            {
                Debug.WriteLine("计算NormalHealCD时，最终值小于零");
                return 0;
            }
            return healSpeed;
        }

        public static int CalcCriticalFinal(long initCriticalRate, long criticalRateAdd)
        {
            int criticalRate = (int)(initCriticalRate + criticalRateAdd);
            if (criticalRate <= 0)
            {
                Debug.WriteLine("计算NormalHealCD时，最终值小于零");
                return 0;
            }
            return criticalRate;
        }

        /// <summary>
        /// 公式在双方攻击计算分开，造成的伤害
        /// </summary>
        public static int CalcDamage(long srcAttackFinal, long srcDamageAdd, long srcDamageMulti, long srcDamageMultiOnActiveSkill,
            long srcCriticalDamageMulti, long srcInitCriticalDamageMulti, bool isActiveSkill, bool isCritical, long skillPower, //src
            long destDefendFinal, long destDamageRecvMulti, long destDamageRecvMultiOnActiveSkill, long destDamageRecvAdd)//dest
        {
            // Defence is subtracted before the tenfold scale-down, and the flat adds are divided
            // by 10 separately. With attack 500, defend 200 and no multipliers or adds, the result
            // is 300 / 10 = 30.
            long damage = (srcAttackFinal - destDefendFinal) / 10 * (10000 + (destDamageRecvMulti + srcDamageMulti)) / 10000 + (srcDamageAdd + destDamageRecvAdd) / 10;

            // Normal hits scale by skillPower unless critical, in which case both critical
            // multipliers apply instead. Active skills scale by skillPower and by both sides'
            // active-skill multipliers. From a base of 30, a critical with srcCriticalDamageMulti
            // 5000 and no initial multiplier gives 45.
            if (isActiveSkill == false)
            {
                if (isCritical)
                {
                    damage = damage * (10000 + srcCriticalDamageMulti) / 10000 * (10000 + srcInitCriticalDamageMulti) / 10000;
                }
                else
                {
                    damage = damage * skillPower / 10000;
                }
            }
            else
            {
                damage = damage * skillPower / 10000 * (10000 + srcDamageMultiOnActiveSkill + destDamageRecvMultiOnActiveSkill) / 10000;
            }

            // Attack at or below defence still deals 1.
            return (int)(damage <= 0 ? 1 : damage);
        }

        /// <summary>
        /// 计算范围攻击伤害
        /// </summary>
        public static int CalcDamageByRangeDamageRecvMulti(long damage, long rangeDamageRecvMulti)
        {
            int damageFinal = (int)((damage) * (10000 + rangeDamageRecvMulti) / 10000);
            if (damageFinal <= 0)
            {
                Debug.WriteLine("计算DamageByRangeDamageRecvMulti时，最终值小于零");
                return 1;
            }
            return damageFinal;
        }

        public static int CalcHitRate(long srcHitAdd, long destDodgeAdd)
        {
            int hitRate = (int)(10000 + srcHitAdd - destDodgeAdd);
            // Only the lower bound is clamped, so a hit bonus above the dodge yields more than
            // 10000.
            return hitRate <= 0 ? 0 : hitRate;
        }


        public static int CalcHeal(long srcAttackFinal, long srcDamageAdd, long srcDamageMultiOnActiveSkill,
            long srcHealMulti, bool isActiveSkill, long skillPower, long destHealRecvMulti)
        {
            // Attack contributes one twenty-fifth before the flat add: attack 1000, add 0 and no
            // multipliers give 40. Active skills then scale this by skillPower and their own
            // multiplier.
            long heal = (srcAttackFinal / 25 + srcDamageAdd) * (10000 + srcHealMulti) / 10000 * (10000 + destHealRecvMulti) / 10000;

            if (isActiveSkill == true)
            {
                heal = heal * skillPower / 10000 * (10000 + srcDamageMultiOnActiveSkill) / 10000;
            }

            if (heal <= 0)
            {
                Debug.WriteLine("计算Heal时，最终值小于零");
                return 1;
            }

            return (int)heal;
        }


        public static int CalcHotHeal(long srcAttackFinal, long srcDamageAdd, long srcHealMulti, long srcBufHotValue, long destHealRecvMulti)
        {
            // srcBufHotValue is a ten-thousandths ratio, applied before the division by 25.
            int hotHeal = (int)((srcAttackFinal + srcDamageAdd) * srcBufHotValue / 10000 / 25 * (10000 + srcHealMulti) / 10000 * (10000 + destHealRecvMulti) / 10000);

            if (hotHeal <= 0)
            {
                Debug.WriteLine("计算HotHeal时，最终值小于零");
                return 1;
            }

            return hotHeal;
        }

        public static int CalcDotDamage(long srcAttackFinal, long srcDamageAdd, long srcDamageMulti, long srcBufDotValue, long destDamageRecvMulti)
        {
            int dotDamage = (int)((srcAttackFinal + srcDamageAdd) * srcBufDotValue / 10000 / 10 * (10000 + srcDamageMulti) / 10000 * (10000 + destDamageRecvMulti) / 10000);
            if (dotDamage <= 0)
            {
                Debug.WriteLine("计算DotDamage时，最终值小于零");
                return 1;
            }
            return dotDamage;
        }
    }
}
