namespace Quaterex.ProjectM.Timer
{
	/// <summary>
	/// Clock readings in seconds from the engine's frame loop.
	/// </summary>
	public class Timer
	{
		/// <summary>
		/// Real seconds since startup, unaffected by time scale.
		/// </summary>
		public static float realTime
		{
			get { return UnityEngine.Time.realtimeSinceStartup; }
		}

		public static float realtimeSinceStartup
		{
			get { return UnityEngine.Time.realtimeSinceStartup; }
		}

		/// <summary>
		/// Seconds of the last frame, scaled by time scale.
		/// </summary>
		public static float deltaTime
		{
			get { return UnityEngine.Time.deltaTime; }
		}
	}
}
