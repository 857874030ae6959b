namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Player level that opens a function.
	/// </summary>
	public class ConfMainSceneUIFunctionLevelRequirement
	{
		public UIFunctionType FunctionType;
		public int NeedLevel;
		public string FunctionName;
		/// <summary>
		/// Shown while the level is too low.
		/// </summary>
		public string LowerLevelInfo;
	}
}
