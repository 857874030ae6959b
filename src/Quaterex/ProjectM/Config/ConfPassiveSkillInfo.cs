using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A passive skill and its bufs.
	/// </summary>
	public class ConfPassiveSkillInfo
	{
		public int PassiveSkillId;
		public string SkillName;
		public string SkillDesc;
		public string SkillLockIcon;
		public string SkillUnlockIcon;
		public List<int> BufIdList = new List<int>();
	}
}
