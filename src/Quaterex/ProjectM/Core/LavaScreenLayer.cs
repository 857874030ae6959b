global using QuaterexScreenLayer = Quaterex.ProjectM.Core.LavaScreenLayer;

using System.Collections;
using UnityEngine;

namespace Quaterex.ProjectM.Core
{
	public enum ScreenLayerType
	{
		UI,
		Scene,
	}

	/// <summary>
	/// Event names a layer reports through LavaScreenLayer.events.
	/// </summary>
	public static class ScreenLayerEvent
	{
		public const string LoadOk = "LoadOk";
	}

	public delegate void ScreenLayerDelegate(string layerName, string eventName, string param);

	/// <summary>
	/// A named screen layer made by SceneManager: a game object holding the instances of its
	/// prefabs. It is shown (active) only while it is on the SceneManager's stack.
	/// </summary>
	public class LavaScreenLayer : MonoBehaviour
	{
		public event ScreenLayerDelegate events;

		public bool isLoaded { get; private set; }

		/// <summary>
		/// Kept above the other layers when they are pushed.
		/// </summary>
		public bool isAlwaysOnTopOfStack { get; set; }

		/// <summary>
		/// Position on the stack, or -1 when the layer is not on it.
		/// </summary>
		public int depth
		{
			get { return SceneManager.instance.GetDepthInStack(this); }
		}

		/// <summary>
		/// Run by SceneManager (this object may be inactive): one frame later loads the prefabs
		/// once, then raises LoadOk; a layer already loaded raises LoadOk again, for whoever
		/// subscribed since.
		/// </summary>
		internal IEnumerator Load(string[] resPaths)
		{
			yield return null;
			if (this == null)
			{
				yield break;
			}
			if (!isLoaded)
			{
				foreach (string path in resPaths)
				{
					GameObject prefab = ResourceManager.instance.LoadAsset(path) as GameObject;
					if (prefab == null)
					{
						Debug.LogError("LavaScreenLayer " + name + " can not load " + path);
						yield break;
					}
					GameObject go = (GameObject)Instantiate(prefab);
					go.name = prefab.name;
					go.transform.parent = transform;
				}
				isLoaded = true;
				gameObject.SetActive(depth >= 0);
			}
			if (events != null)
			{
				events(name, ScreenLayerEvent.LoadOk, null);
			}
		}
	}
}
