namespace Quaterex.ProjectM
{
	/// <summary>
	/// The name Debug inside the Quaterex.ProjectM namespaces: the project's log calls (PMDebug),
	/// found there before UnityEngine.Debug.
	/// </summary>
	public class Debug : CommonUtility.PMDebug
	{
	}
}
