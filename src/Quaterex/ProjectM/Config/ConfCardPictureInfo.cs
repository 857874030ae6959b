namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Pictures of a card.
	/// </summary>
	public class ConfCardPictureInfo
	{
		public int ID;
		public string IconRes;
		public string NormalPicRes;
		public string LongPicRes;
		public string BattlePicRes;
		public string BattleCutInRes;
		public string BookIconRes;
	}
}
