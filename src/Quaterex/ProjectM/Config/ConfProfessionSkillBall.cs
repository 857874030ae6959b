namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Skill ball of a profession.
	/// </summary>
	public class ConfProfessionSkillBall
	{
		public ProfessionType ProfessionType;
		public string SkillBallPath;
	}
}
