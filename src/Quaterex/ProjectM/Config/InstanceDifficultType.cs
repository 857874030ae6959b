namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Difficulty of a pve instance.
	/// </summary>
	[System.Serializable]
	public enum InstanceDifficultType
	{
		Invalid = 0,
		Easy = 1,
		Hard = 2,
		Hell = 3,
		InstanceDifficult_Easy = Easy,
		InstanceDifficult_Hard = Hard,
		InstanceDifficult_Hell = Hell,
	}
}
