/*
 * Holds one card's settings as plain public fields with no behaviour. Its list fields start as
 * empty lists rather than null, so a card without passive skills, links or talk text can still be
 * iterated.
 */
using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A card.
	/// </summary>
	public class ConfCardInfo
	{
		public int CardId;
		public string CharacterName;
		public string CharacterNameSpell;
		public string CharacterDesc;
		public string PainterName;
		public int Star;
		public int SubStar;
		public ProfessionType ProfessionType;
		public int AvatarInfoId;
		public int CardPictureId;
		public int PropertiesGrowsTemplateId;
		public int EvolutionTemplateId;
		public int OverFlyTemplateId;
		public int InitPropertiesHP;
		public int InitPropertiesAttack;
		public int InitPropertiesDefend;
		public int ActiveSkillId;
		public int NormalActiveSkillId;
		public int MeleeActiveSkillId4Shooter;
		/// <summary>
		/// Passive skill i opens at evolution i+1.
		/// </summary>
		public List<int> PassiveSkillIds = new List<int>();
		/// <summary>
		/// Each entry names an equipment that adds a buf when worn. Like KongfuLink, it starts
		/// empty.
		/// </summary>
		public List<CardInfoEquipLink> EquipLink = new List<CardInfoEquipLink>();
		public List<CardInfoKongfuLink> KongfuLink = new List<CardInfoKongfuLink>();
		public int FragmentCount;
		public int SellGameMoney;
		/// <summary>
		/// -1 keeps the card out of the book.
		/// </summary>
		public int BookSort;
		public string SkillDialog;
		public string MainUIDialogList;
		public List<string> TalkText = new List<string>();
	}
}
