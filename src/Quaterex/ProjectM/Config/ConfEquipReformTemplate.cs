namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Reform maxima of an equipment, growing every GrowupInterval enhance levels.
	/// </summary>
	public class ConfEquipReformTemplate
	{
		public int ID;
		public int GrowupInterval;
		public int HPMaxInit;
		public int HPMaxGrows;
		public int AttackMaxInit;
		public int AttackMaxGrows;
		public int DamageRecvAddMaxInit;
		public int DamageRecvAddMaxGrows;
		public int DamageAddMaxInit;
		public int DamageAddMaxGrows;
	}
}
