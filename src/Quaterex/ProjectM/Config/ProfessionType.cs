/*
 * Serializable profession kinds; eProfessionUnknown is an alias of Invalid, and both are zero.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum ProfessionType 
	{
		Invalid = 0,
		eProfessionUnknown = Invalid,
		Attacker = 1,
		Defender = 2,
		Shooter = 3,
		Healer = 4,
	}

}
