/*
 * Serializable kongfu subtypes with fixed values, where Invalid is zero.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum KongfuSubType 
	{
		Invalid = 0,
		WaiGong = 1,
		NeiGong = 2,
		QingGong = 3,
		QiTaGong = 4,
	}

}
