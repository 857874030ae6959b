namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Active skill of a card or monster.
	/// </summary>
	public class ConfActiveSkillInfo
	{
		public int ID;
		public string SkillName;
		public string SkillDesc;
		/// <summary>
		/// Skill balls the skill costs.
		/// </summary>
		public int Cost;
		public FightProcessType CastingProcessType;
		public ActiveSkillTargetType TargetType;
		public bool Target2Friend;
		public int TargetParam1;
		public int TargetParam2;
		public int TargetParam3;
		public int BufId;
		public int FlyObjectId;
		public string CastingEffect;
		public string CastingStartEffect;
		public string CastingStartEffectSlave;
		/// <summary>
		/// Milliseconds.
		/// </summary>
		public int CastingStartEffectSlaveDelay;
		public string FallingObjectEffect;
		public string OnHitEffect;
		/// <summary>
		/// Milliseconds between casts.
		/// </summary>
		public int CD;
		/// <summary>
		/// Damage or heal scale, ten-thousandths.
		/// </summary>
		public int SkillPower;
	}
}
