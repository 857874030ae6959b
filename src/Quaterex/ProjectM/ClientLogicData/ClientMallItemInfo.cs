/*
 * Copies one server mall product into client fields at construction and resolves its icon and
 * description through the item lookup by type and id. Nothing here reads the server object later.
 * Only the buy counts can change afterwards.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端商城商品信息
    public class ClientMallItemInfo
    {
        public ClientMallItemInfo(MallItemListAck.ProMallItem proInfo)
        {
            MallItemID = proInfo.MallItemId;
            Name = proInfo.MallItemName;
            SortID = proInfo.SortID;
            // The server's number is cast straight to ItemType.
            ItemType = (ItemType)proInfo.ItemType;
            ItemID = proInfo.ItemId;
            ItemCount = proInfo.ItemNum;
            CurrentGoldPrice = proInfo.CurrentPrice;
            TodayBuyCount = proInfo.TodayPurchaseNum;
            TodayBuyCountMax = proInfo.TodayPurchaseMax;
            TotalBuyCount = proInfo.TotalPurchaseNum;
            TotalBuyCountMax = proInfo.TotalPurchaseMax;

            string icon, itemName, desc;
            bool isFragment = false;
            // Only the icon and description from the lookup are kept; Name stays the mall product
            // name the server sent.
            PlayerContext.GetDetailFromItemIdAndType(ItemType, ItemID, out icon, out itemName, out desc, ref isFragment);
            IconRes = icon;
            DetailDesc = desc;
        }

        public int MallItemID { get; private set; }
        public string Name { get; private set; }
        public int SortID { get; private set; }
        public ItemType ItemType { get; private set; }
        public int ItemID { get; private set; }
        public int ItemCount { get; private set; }
        public string IconRes { get; private set; }
        public string DetailDesc { get; private set; }
        public int CurrentGoldPrice { get; private set; }

        /// <summary>
        /// A max of 0 means no limit of that kind.
        /// </summary>
        public int TodayBuyCount { get; set; }
        /// <summary>
        /// The maxima stay as the server sent them, while the counts above and below can be set
        /// after construction.
        /// </summary>
        public int TodayBuyCountMax { get; private set; }
        public int TotalBuyCount { get; set; }
        public int TotalBuyCountMax { get; private set; }
    }
}
