namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Targets of an active skill.
	/// </summary>
	[System.Serializable]
	public enum ActiveSkillTargetType
	{
		Single = 1,
		All = 2,
		Roundness = 3,
		Self = 4,
		SelfOffsetRect = 5,
		WorldOffsetRect = 6,
	}
}
