using System.IO;
using UnityEngine;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// File helpers for the download manager.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// The path of relativePath under the persistent data folder.
		/// </summary>
		public static string GetFilePersistentPath(string relativePath)
		{
			return Application.persistentDataPath + "/" + relativePath;
		}

		public static void PrepareDirectory(string path)
		{
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
		}

		/// <summary>
		/// The platform folder name of the patch files on the download server.
		/// </summary>
		public static string GetCurrentPlatform()
		{
			return "Android";
		}
	}
}
