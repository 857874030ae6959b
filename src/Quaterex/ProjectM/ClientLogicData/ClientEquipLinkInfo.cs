/*
 * Pairs a card's config with one of its equipment link entries; the card icon is looked up from
 * the picture config on each read.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.ClientLogicData
{
    //装备与卡牌的缘分信息
    public class ClientEquipLinkInfo
    {
        public ClientEquipLinkInfo(ConfCardInfo card, CardInfoEquipLink link)
        {
            Card = card;
            Link = link;
        }

        public ConfCardInfo Card { get; private set; }
        public CardInfoEquipLink Link { get; private set; }

        public string LinkCardIconRes { get { return LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(Card.CardPictureId).IconRes; } }
    }
}
