namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Equipment slot kind; 0 means none.
	/// </summary>
	[System.Serializable]
	public enum EquipSubType
	{
		Invalid = 0,
		Weapon = 1,
		Armor = 2,
		Jewelry = 3,
	}
}
