namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Sound settings; only named by an alias in the demo battle, which reads nothing from it.
	/// </summary>
	public static class AudioConfig
	{
	}
}
