namespace Quaterex.ProjectM.CommonUtility
{
	/// <summary>
	/// Constants shared by the screens.
	/// </summary>
	public static class PMConstDefine
	{
		/// <summary>
		/// Buttons of a modal tip; TipsBoxTask.Show takes it as a display option.
		/// </summary>
		public enum ModalDialogButtonType { Confirm }
	}
}
