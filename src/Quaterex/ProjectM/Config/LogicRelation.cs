/*
 * Serializable comparison kinds starting at 1, so the default zero names no member.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum LogicRelation 
	{
		Equal = 1,
		GreaterThan = 2,
		LowerThan = 3,
	}

}
