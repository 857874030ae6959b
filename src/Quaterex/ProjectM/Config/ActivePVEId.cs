namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Ids of the ConfActiveInstanceInfo rows of the two activity instances.
	/// </summary>
	public static class ActivePVEId
	{
		public const int MONEY = 1;
		public const int EXPERINCE = 2;
	}
}
