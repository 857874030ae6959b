namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Property an equipment reform can add.
	/// </summary>
	[System.Serializable]
	public enum EquipReformPropertyId
	{
		Invalid = 0,
		HP = 1,
		Attack = 2,
		DamageRecvAdd = 3,
		DamageAdd = 4,
	}
}
