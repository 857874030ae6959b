namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Orders of card and equipment lists.
	/// </summary>
	[System.Serializable]
	public enum SortType
	{
		Default = 0,
		Level = 1,
		Star = 2,
		SubStarDec = 3,
		Hp = 4,
		Attack = 5,
		Profession = 6,
		Type = 7,
	}
}
