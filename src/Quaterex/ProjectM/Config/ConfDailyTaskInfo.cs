/*
 * Holds one daily task's settings as public fields; Reward starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A daily task.
	/// </summary>
	public class ConfDailyTaskInfo
	{
		public DailyTaskType TaskType;
		public int AchieveNum;
		public string SpriteIcon;
		public List<DailyTaskInfoReward> Reward = new List<DailyTaskInfoReward>();
	}
}
