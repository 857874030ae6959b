/*
 * Serializable targets a mail can link to, where Invalid is zero.
 */
namespace Quaterex.ProjectM.Config
{

	[System.Serializable]
	public enum MailGotoFunctionType 
	{
		Invalid = 0,
		Juxianzhuang = 1,
		RechargeActive = 2,
		Mall = 3,
	}

}
