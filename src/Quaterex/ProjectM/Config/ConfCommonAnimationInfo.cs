namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A shared animation.
	/// </summary>
	public class ConfCommonAnimationInfo
	{
		public int ID;
	}
}
