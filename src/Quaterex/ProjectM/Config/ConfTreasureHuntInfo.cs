using System;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Treasure hunt between StartTime and EndTime.
	/// </summary>
	public class ConfTreasureHuntInfo
	{
		public int ID;
		public DateTime StartTime;
		public DateTime EndTime;
	}
}
