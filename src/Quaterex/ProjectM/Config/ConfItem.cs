namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An item.
	/// </summary>
	public class ConfItem
	{
		public int ID;
		public string Name;
		public string Icon;
		public string BriefDesc;
		public string DetailDesc;
		public string UseSuccessDesc;
		public ItemUseFunctionType UseFunId;
		public int UseParam;
		/// <summary>
		/// Key item needed to use it, 0 for none.
		/// </summary>
		public int NeedItemId;
	}
}
