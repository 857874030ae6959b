namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Presentation process of an attack or skill.
	/// </summary>
	[System.Serializable]
	public enum FightProcessType
	{
		Invalid = 0,
		Slash = 1,
		SlashCritical = 2,
		SlashTwice = 3,
		MultiSlash = 4,
		Shoot = 5,
		ShootCritical = 6,
		FlyObject = 7,
		CastMagic = 8,
		CastingEffect = 9,
		FallingObjectEffect = 10,
		Heal = 11,
		Sing = 12,
		Charge = 13,
		PowerMeleeAttack = 14,
		PowerRangeAttack = 15,
	}
}
