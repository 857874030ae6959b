/*
 * Holds an item id and a count, with the item's config read once at construction; Count may change
 * later, but the config stays fixed.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端道具信息
    public class ClientItemInfo
    {
        public ClientItemInfo(int itemId, uint count)
        {
            ItemId = itemId;
            confItem = LogicDataHelper.ConfigDataLoader.GetItemInfo(itemId);
            Count = count;
        }

        public int ItemId { get; private set; }

        public ConfItem confItem { get; private set; }

        public uint Count { get; set; }
    }
}
