namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A projectile.
	/// </summary>
	public class ConfFlyObjectInfo
	{
		public int ID;
		public string FlyObjectResource;
	}
}
