using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ConfigDataLoader;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// Loads the config data at startup and the assets (prefabs, atlases) named by resource path,
	/// keeping each loaded asset until UnloadUnusedAsset.
	/// </summary>
	public class ResourceManager
	{
		static ResourceManager _instance;

		public static ResourceManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ResourceManager();
				}
				return _instance;
			}
		}

		Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		/// <summary>
		/// Loads the config tables from StreamingAssets/ConfigData and hands the loader to
		/// LogicDataHelper and GameClient. Stepped once a frame by TaskLauncher.
		/// </summary>
		public IEnumerator DealWithStreamingAssetPreProcess()
		{
			ClientConfigDataLoader loader = new ClientConfigDataLoader();
			yield return null;
			loader.Load(Application.streamingAssetsPath + "/ConfigData");
			LogicDataHelper.ConfigDataLoader = loader;
			GameClient.instance.configLoader = loader;
		}

		/// <summary>
		/// The asset at a resource path (e.g. a prefab "Assets/.../X.prefab"), or null.
		/// </summary>
		public Object LoadAsset(string path)
		{
			Object asset;
			if (!_assets.TryGetValue(path, out asset) || asset == null)
			{
				asset = Resources.Load(path);
				if (asset != null)
				{
					_assets[path] = asset;
				}
			}
			return asset;
		}

		/// <summary>
		/// Forgets the loaded assets; layers keep their own instances.
		/// </summary>
		public void UnloadUnusedAsset()
		{
			_assets.Clear();
		}
	}
}
