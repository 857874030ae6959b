using System;
using System.Collections.Generic;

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
		/// <summary>
		/// The cards drawn and shown; every SRGachaOutBurstThreshold-th draw gives one of the top star.
		/// </summary>
		public List<int> CardList = new List<int>();
		/// <summary>
		/// Score for each card drawn.
		/// </summary>
		public int DrawScore;
		/// <summary>
		/// The score boxes, three.
		/// </summary>
		public List<TimeLimitedGachaScoreReward> ScoreReward = new List<TimeLimitedGachaScoreReward>();
	}
}
