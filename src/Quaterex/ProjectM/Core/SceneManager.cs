using System.Collections.Generic;
using UnityEngine;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// Owns the screen layers by name and the stack of shown layers: a layer is active only while
	/// it is on the stack. Layers with isAlwaysOnTopOfStack stay above the others.
	/// </summary>
	public class SceneManager : MonoBehaviour
	{
		static SceneManager _instance;

		public static SceneManager instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("SceneManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<SceneManager>();
				}
				return _instance;
			}
		}

		Dictionary<string, LavaScreenLayer> _layers = new Dictionary<string, LavaScreenLayer>();
		List<LavaScreenLayer> _stack = new List<LavaScreenLayer>();

		public LavaScreenLayer FindOrCreateLayer(string name, ScreenLayerType type, string resPath)
		{
			return FindOrCreateLayer(name, type, new string[] { resPath });
		}

		/// <summary>
		/// Returns the layer of that name, creating it if needed; either way LoadOk follows on a
		/// later frame through the layer's events. UI and scene layers are kept alike here.
		/// </summary>
		public LavaScreenLayer FindOrCreateLayer(string name, ScreenLayerType type, string[] resPaths)
		{
			LavaScreenLayer layer;
			if (!_layers.TryGetValue(name, out layer) || layer == null)
			{
				GameObject go = new GameObject(name);
				go.transform.parent = transform;
				layer = go.AddComponent<LavaScreenLayer>();
				_layers[name] = layer;
			}
			StartCoroutine(layer.Load(resPaths));
			return layer;
		}

		/// <summary>
		/// Puts the layer on top (below always-on-top layers) and shows it. A layer already on the
		/// stack gets a second entry.
		/// </summary>
		public void PushStack(LavaScreenLayer layer)
		{
			int index = _stack.Count;
			if (!layer.isAlwaysOnTopOfStack)
			{
				while (index > 0 && _stack[index - 1].isAlwaysOnTopOfStack)
				{
					index--;
				}
			}
			_stack.Insert(index, layer);
			layer.gameObject.SetActive(true);
		}

		/// <summary>
		/// Takes every entry of the layer off the stack and hides it.
		/// </summary>
		public void RemoveFromStack(LavaScreenLayer layer)
		{
			if (layer == null)
			{
				return;
			}
			_stack.RemoveAll(l => l == layer);
			layer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Takes the topmost layer that is not always on top off the stack, destroying it if asked.
		/// </summary>
		public void PopStack(bool destroyLayer)
		{
			LavaScreenLayer top = _stack.FindLast(l => !l.isAlwaysOnTopOfStack);
			if (top == null)
			{
				return;
			}
			if (destroyLayer)
			{
				DestroyLayer(top);
			}
			else
			{
				RemoveFromStack(top);
			}
		}

		/// <summary>
		/// Index of the layer's topmost entry (0 is the bottom), or -1.
		/// </summary>
		public int GetDepthInStack(LavaScreenLayer layer)
		{
			return _stack.LastIndexOf(layer);
		}

		public void DestroyLayer(LavaScreenLayer layer)
		{
			if (layer == null)
			{
				return;
			}
			_stack.RemoveAll(l => l == layer);
			_layers.Remove(layer.name);
			Destroy(layer.gameObject);
		}

		public void DestroyLayer(string name)
		{
			LavaScreenLayer layer;
			if (_layers.TryGetValue(name, out layer))
			{
				DestroyLayer(layer);
			}
		}
	}
}
