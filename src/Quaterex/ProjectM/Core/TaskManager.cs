using System.Collections.Generic;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// Holds the running and paused tasks and ticks the running ones, lowest priority value first
	/// and in start order within one priority. Its Tick is called each frame by GameClientBehaviour.
	/// </summary>
	public class TaskManager
	{
		static TaskManager _instance;

		public static TaskManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new TaskManager();
				}
				return _instance;
			}
		}

		List<Task> _tasks = new List<Task>();

		internal void Add(Task task)
		{
			// Insert after every task of the same or a lower priority value.
			int index = _tasks.FindLastIndex(t => t.priority <= task.priority);
			_tasks.Insert(index + 1, task);
		}

		internal void Remove(Task task)
		{
			_tasks.Remove(task);
		}

		/// <summary>
		/// The first running or paused task with that name, or null.
		/// </summary>
		public Task FindTask(string name)
		{
			return _tasks.Find(t => t.name == name);
		}

		/// <summary>
		/// Tasks started during this tick are first ticked in the next one.
		/// </summary>
		public void Tick()
		{
			foreach (Task task in _tasks.ToArray())
			{
				if (task.state == TaskState.Running)
				{
					task.Tick();
				}
			}
		}
	}
}
