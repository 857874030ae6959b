/*
 * Serializable ids for unit properties, numbered 1 to 37 with Invalid as zero. HP, Attack and
 * Defend each take a run of four consecutive ids in the same order: base, Multi, Add and
 * PriorityMulti. IConfigDataLoader looks up property name records by these values.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum PropertiesId 
	{
		Invalid = 0,
		HP = 1,
		HPMulti = 2,
		HPAdd = 3,
		HPPriorityMulti = 4,
		Attack = 5,
		AttackMulti = 6,
		AttackAdd = 7,
		AttackPriorityMulti = 8,
		Defend = 9,
		DefendMulti = 10,
		DefendAdd = 11,
		DefendPriorityMulti = 12,
		DodgeAdd = 13,
		HitAdd = 14,
		CriticalRate = 15,
		CriticalRateAdd = 16,
		CriticalDamageMulti = 17,
		DamageAdd = 18,
		DamageMultiOnActiveSkill = 19,
		DamageRecvMultiOnActiveSkill = 20,
		DamageRecvAdd = 21,
		HealMulti = 22,
		HealRecvMulti = 23,
		NormalHealRangMulti = 24,
		RangeDamageRecvMulti = 25,
		MoveSpeedMulti = 26,
		MoveAnimationSpeedMulti = 27,
		AttackSpeedMulti = 28,
		BattleGameMoneyDropMulti = 29,
		BattleBoxDropMulti = 30,
		BattleExpMulti = 31,
		WaveSkillBall2RateMulti = 32,
		WaveSkillBall3RateMulti = 33,
		DamageRecvMuiti = 34,
		DamageMulti = 35,
		/// <summary>
		/// The Init variants of the two speed multipliers take ids 36 and 37, separate from
		/// MoveSpeedMulti (26) and MoveAnimationSpeedMulti (27).
		/// </summary>
		MoveSpeedMultiInit = 36,
		MoveAnimationSpeedMultiInit = 37,
	}

}
