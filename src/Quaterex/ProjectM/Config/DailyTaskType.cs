namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Kind of a daily task, one ConfDailyTaskInfo row each.
	/// </summary>
	[System.Serializable]
	public enum DailyTaskType
	{
		Invalid = 0,
		PVEInstance = 1,
		ArenaFight = 2,
		KongfuRob = 3,
		Gacha = 4,
		EquipReform = 5,
		MessHall = 6,
		ActiveInstance = 7,
		JuxianzhuangTask = 8,
		MoJiaoRuQinTask = 9,
		CompleteOtherDailyTask = 10,
	}
}
