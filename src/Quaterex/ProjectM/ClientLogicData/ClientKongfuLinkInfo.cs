/*
 * Pairs a card's config with one of its kongfu link entries. The card icon is looked up from the
 * picture config on each read of LinkCardIconRes.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.ClientLogicData
{
    //功法与卡牌的缘分信息
    public class ClientKongfuLinkInfo
    {
        public ClientKongfuLinkInfo(ConfCardInfo card, CardInfoKongfuLink link)
        {
            Card = card;
            Link = link;
        }

        public ConfCardInfo Card { get; private set; }
        public CardInfoKongfuLink Link { get; private set; }

        public string LinkCardIconRes { get { return LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(Card.CardPictureId).IconRes; } }
    }
}
