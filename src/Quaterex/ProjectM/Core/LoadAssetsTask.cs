using System.Collections.Generic;
using UnityEngine;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// Starts itself; on its first tick loads every path through ResourceManager into
	/// loadedAssets (paths that fail are logged and left out) and stops, raising onStop.
	/// </summary>
	public class LoadAssetsTask : Task
	{
		List<string> _paths;

		public Dictionary<string, Object> loadedAssets { get; private set; }

		public LoadAssetsTask(string name, IEnumerable<string> paths, Dictionary<string, Object> resDict)
			: base(name ?? typeof(LoadAssetsTask).Name, (int)TaskPriority.Loading)
		{
			_paths = new List<string>(paths);
			loadedAssets = resDict;
			Start();
		}

		protected override bool OnTick()
		{
			foreach (string path in _paths)
			{
				Object asset = ResourceManager.instance.LoadAsset(path);
				if (asset == null)
				{
					Debug.LogError("LoadAssetsTask can not load " + path);
					continue;
				}
				loadedAssets[path] = asset;
			}
			Stop();
			return true;
		}
	}
}
