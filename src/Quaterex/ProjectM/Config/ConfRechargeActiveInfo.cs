using System;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Recharge event between StartTime and EndTime.
	/// </summary>
	public class ConfRechargeActiveInfo
	{
		public int ID;
		public DateTime StartTime;
		public DateTime EndTime;
	}
}
