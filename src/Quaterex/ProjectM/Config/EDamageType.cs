namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Kind of a number shown over a hit; critical is ordinary + 2.
	/// </summary>
	[System.Serializable]
	public enum EDamageType
	{
		eOrdinary = 0,
		eHealing = 1,
		eCriticalStrike = 2,
		eHurtByActiveSkill = 3,
		ePoison = 4,
		eDodge = 5,
		eCritical = eCriticalStrike,
		eCiritical = eCriticalStrike,
	}
}
