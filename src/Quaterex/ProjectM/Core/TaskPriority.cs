/*
 * Five task priority categories, valued 0 to 4 in declaration order.
 */
namespace Quaterex.ProjectM.Core
{
	public enum TaskPriority
	{
		Network,
		Input,
		UI,
		Scene,
		Loading,
	}
}
