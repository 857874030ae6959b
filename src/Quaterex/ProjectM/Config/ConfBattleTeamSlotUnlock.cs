namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Player level that opens a battle team slot; rows in slot order.
	/// </summary>
	public class ConfBattleTeamSlotUnlock
	{
		public int UnlockPlayerLevel;
	}
}
