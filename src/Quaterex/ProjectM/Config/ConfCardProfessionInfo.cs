namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A profession.
	/// </summary>
	public class ConfCardProfessionInfo
	{
		public ProfessionType ProfessionType;
		public string ProfessionName;
	}
}
