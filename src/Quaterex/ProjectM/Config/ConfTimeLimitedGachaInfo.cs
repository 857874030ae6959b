using System;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Time-limited gacha between StartTime and EndTime.
	/// </summary>
	public class ConfTimeLimitedGachaInfo
	{
		public int ID;
		public DateTime StartTime;
		public DateTime EndTime;
	}
}
