namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Priority multipliers (ten-thousandths) of an over-fly level.
	/// </summary>
	public class ConfCardOverFlyLevelInfo
	{
		public int OverFlyLevel;
		public int HPMaxRatio;
		public int AttackRatio;
		public int DefendRatio;
	}
}
