using System;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Bonus of activity instances between StartTime and EndTime.
	/// </summary>
	public class ConfActiveInstanceBonus
	{
		public int ID;
		public DateTime StartTime;
		public DateTime EndTime;
	}
}
