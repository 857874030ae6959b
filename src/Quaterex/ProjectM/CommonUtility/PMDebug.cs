namespace Quaterex.ProjectM.CommonUtility
{
	/// <summary>
	/// The project's log calls (also named Quaterex.ProjectM.Debug); they go to the engine log, any
	/// details after the message appended to it.
	/// </summary>
	public class PMDebug
	{
		protected PMDebug() { }

		public static void Log(object message, params object[] details)
		{
			UnityEngine.Debug.Log(Join(message, details));
		}

		public static void LogWarning(object message, params object[] details)
		{
			UnityEngine.Debug.LogWarning(Join(message, details));
		}

		public static void LogError(object message, params object[] details)
		{
			UnityEngine.Debug.LogError(Join(message, details));
		}

		public static void WriteLine(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		/// <summary>
		/// A caught exception's parts (message, stack trace), logged as one error.
		/// </summary>
		public static void SystemLogException(params object[] parts)
		{
			UnityEngine.Debug.LogError(string.Join("\n", parts));
		}

		static string Join(object message, object[] details)
		{
			return details.Length == 0 ? message + "" : message + " " + string.Join(" ", details);
		}
	}
}
