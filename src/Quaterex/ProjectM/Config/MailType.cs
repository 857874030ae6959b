/*
 * Serializable mail categories; None is an alias of Invalid, and both are zero.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum MailType 
	{
		Invalid = 0,
		None = Invalid,
		Reward = 1,
		ActiveTips = 2,
		SystemNotice = 3,
		Operating = 4,
	}

}
