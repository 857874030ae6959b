namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Name parts GetRandomName combines.
	/// </summary>
	public class ConfRandomName
	{
		public string FamilyName;
		public string GivenName;
	}
}
