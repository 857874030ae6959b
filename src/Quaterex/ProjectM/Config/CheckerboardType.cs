namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Event of a treasure hunt square.
	/// </summary>
	[System.Serializable]
	public enum CheckerboardType
	{
		Invalid = 0,
		GetItem = 1,
		DoubleReward = 2,
		AddFood = 3,
		FinalPrize = 4,
	}
}
