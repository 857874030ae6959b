/*
 * Wraps a server card-fragment record for the client. The constructor copies the card id and
 * collected count, then looks up the card's config row and, through it, the picture row. Name,
 * stars and combine threshold are read live from that config row.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端卡牌碎片信息
    public class ClientCardFragmentInfo
    {
        public ClientCardFragmentInfo(ProCardFragmentInfo proInfo)
        {
            CardId = proInfo.CardId;
            CurrCount = proInfo.CollectCount;
            confCardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(proInfo.CardId);
            confCardPictureInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(confCardInfo.CardPictureId);
        }

        public ConfCardInfo confCardInfo { get; private set; }

        public ConfCardPictureInfo confCardPictureInfo { get; private set; }

        public int CardId { get; private set; }

        public string CardName { get { return confCardInfo.CharacterName; } }

        public uint CurrCount { get; set; }
        public int CombineCount { get { return confCardInfo.FragmentCount; } }

        public int Star { get { return confCardInfo.Star; } }
        public int SubStar { get { return confCardInfo.SubStar; } }

        /// <summary>
        /// True once the collected count reaches the config's FragmentCount; for example, 30
        /// collected against 30 needed.
        /// </summary>
        internal bool IsCombineable() { return CurrCount >= CombineCount; }
    }
}
