namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// Inside Quaterex.ProjectM.Tasks the name Timer would find the namespace Quaterex.ProjectM.Timer;
	/// this gives the tasks the clock class under that name.
	/// </summary>
	public class Timer : Quaterex.ProjectM.Timer.Timer
	{
	}
}
