namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Ids of special ConfMallRecharge rows.
	/// </summary>
	[System.Serializable]
	public enum MallRechargeTypeId
	{
		MonthVIP = 1,
	}
}
