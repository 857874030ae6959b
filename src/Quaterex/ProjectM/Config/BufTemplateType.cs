namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// What a buf does.
	/// </summary>
	[System.Serializable]
	public enum BufTemplateType
	{
		Invalid = 0,
		PropertiesModify = 1,
		AttachBuf2TargetOnNormalAttack = 2,
		Dot = 3,
		Hot = 4,
		Stun = 5,
		AddSkillBallOnKill = 6,
	}
}
