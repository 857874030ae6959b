using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Chest of the daily tasks; rows in box order.
	/// </summary>
	public class ConfDailyTaskBonusBox
	{
		public int AchieveNum;
		public List<DailyTaskBonusBoxReward> Reward = new List<DailyTaskBonusBoxReward>();
	}
}
