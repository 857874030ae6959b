/*
 * Serializable kinds of mall item, where Invalid is zero.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum MallItemType 
	{
		Invalid = 0,
		ITEM = 1,
		GIFT = 2,
		VIPSpecialGift = 3,
	}

}
