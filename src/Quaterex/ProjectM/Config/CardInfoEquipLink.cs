namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Equipment link of a card: wearing EquipId adds BufId.
	/// </summary>
	public class CardInfoEquipLink
	{
		public int EquipId;
		public int BufId;
		public string LinkName;
		public string LinkDes;
	}
}
