/*
 * Task lifecycle states valued 0 to 3; Init is the default value.
 */
namespace Quaterex.ProjectM.Core
{
	public enum TaskState
	{
		Init,
		Running,
		Paused,
		Stopped,
	}
}
