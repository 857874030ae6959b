using System;
using System.Collections.Generic;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// A unit of work with a life cycle (Init, Running, Paused, Stopped). While it is running or
	/// paused it is held by the TaskManager, which ticks running tasks once a frame.
	/// </summary>
	public class Task
	{
		/// <summary>
		/// A null name means the class name.
		/// </summary>
		public Task(string name, int priority = (int)TaskPriority.UI)
		{
			this.name = name ?? GetType().Name;
			this.priority = priority;
		}

		public string name { get; private set; }

		/// <summary>
		/// Tasks with a lower value are ticked first (see TaskPriority).
		/// </summary>
		public int priority { get; private set; }

		public TaskState state { get; private set; }

		/// <summary>
		/// Raised once, after OnStop.
		/// </summary>
		public event Action<Task> onStop;

		List<KeyValuePair<int, Action>> _delayedActions = new List<KeyValuePair<int, Action>>();
		TaskCoroutineHost _coroutineManager;

		/// <summary>
		/// Runs this task's coroutines; made on first use, destroyed with them at Stop.
		/// </summary>
		protected UnityEngine.MonoBehaviour coroutineManager
		{
			get
			{
				if (_coroutineManager == null)
				{
					_coroutineManager = new UnityEngine.GameObject(name).AddComponent<TaskCoroutineHost>();
				}
				return _coroutineManager;
			}
		}

		/// <summary>
		/// Only a task in Init starts. A task whose OnStart fails is stopped at once.
		/// </summary>
		public bool Start()
		{
			if (state != TaskState.Init)
			{
				return false;
			}
			state = TaskState.Running;
			TaskManager.instance.Add(this);
			if (!OnStart())
			{
				Stop();
				return false;
			}
			return true;
		}

		public bool Pause()
		{
			if (state != TaskState.Running)
			{
				return false;
			}
			state = TaskState.Paused;
			OnPause();
			return true;
		}

		public bool Resume()
		{
			if (state != TaskState.Paused)
			{
				return false;
			}
			state = TaskState.Running;
			return OnResume();
		}

		/// <summary>
		/// Stops a running or paused task; pending ExecAfterTicks actions are dropped.
		/// </summary>
		public void Stop()
		{
			if (state != TaskState.Running && state != TaskState.Paused)
			{
				return;
			}
			state = TaskState.Stopped;
			_delayedActions.Clear();
			if (_coroutineManager != null)
			{
				UnityEngine.Object.Destroy(_coroutineManager.gameObject);
			}
			TaskManager.instance.Remove(this);
			OnStop();
			if (onStop != null)
			{
				onStop(this);
			}
		}

		protected void ClearOnStopEvent()
		{
			onStop = null;
		}

		/// <summary>
		/// Runs action at the start of the ticks-th tick from now; only ticks while running count.
		/// </summary>
		protected void ExecAfterTicks(Action action, int ticks)
		{
			_delayedActions.Add(new KeyValuePair<int, Action>(ticks, action));
		}

		/// <summary>
		/// Called by the TaskManager once a frame while the task runs. OnTick returning false stops
		/// the task.
		/// </summary>
		internal void Tick()
		{
			if (_delayedActions.Count != 0)
			{
				List<KeyValuePair<int, Action>> current = _delayedActions;
				_delayedActions = new List<KeyValuePair<int, Action>>();
				foreach (KeyValuePair<int, Action> entry in current)
				{
					if (state != TaskState.Running)
					{
						// A pause or stop during an action keeps (or, on stop, drops) the rest.
						if (state == TaskState.Paused)
						{
							_delayedActions.Add(entry);
						}
						continue;
					}
					if (entry.Key <= 1)
					{
						entry.Value();
					}
					else
					{
						_delayedActions.Add(new KeyValuePair<int, Action>(entry.Key - 1, entry.Value));
					}
				}
			}
			if (state == TaskState.Running && !OnTick())
			{
				Stop();
			}
		}

		protected virtual bool OnStart() { return true; }

		protected virtual void OnStop() { }

		protected virtual void OnPause() { }

		protected virtual bool OnResume() { return true; }

		protected virtual bool OnTick() { return true; }
	}

	/// <summary>
	/// Holder of a task's coroutines (Task.coroutineManager).
	/// </summary>
	public class TaskCoroutineHost : UnityEngine.MonoBehaviour
	{
	}
}
