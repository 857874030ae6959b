/*
 * Serializable PVP fight kinds starting at 1, so zero names no member.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum PVPFightType 
	{
		Arena = 1,
		KongfuRob = 2,
	}

}
