/*
 * Holds one monster's settings as public fields with no behaviour. It shares with ConfCardInfo the
 * avatar, skill, profession, growth and initial property fields.
 */
namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A monster.
	/// </summary>
	public class ConfMonsterInfo
	{
		public int MonsterId;
		public int AvatarInfoId;
		public int ActiveSkillId;
		public int NormalActiveSkillId;
		public int MeleeActiveSkillId4Shooter;
		public ProfessionType ProfessionType;
		public int PropertiesGrowsTemplateId;
		public int InitPropertiesHP;
		public int InitPropertiesAttack;
		public int InitPropertiesDefend;
	}
}
