/*
 * Gives the client view of one arena or mystery shop item. Prices and limits come from config, and
 * the slot, exchange counts and sold-out flag come from the server. The constructor that takes
 * only config leaves the server fields at their defaults: slot 0, counts 0, not sold out.
 * IsExchangeable checks the item against the player's current state and returns the first reason
 * an exchange is blocked.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端商店商品信息
    public class ClientShopItemInfo
    {
        /// <summary>
        /// Why an exchange may not go ahead; Anyway means it may.
        /// </summary>
        public enum ExchangeableCondType
        {
            /// <summary>
            /// The reasons below are listed in the order IsExchangeable checks them.
            /// </summary>
            Anyway,
            ExchangeCurrencyNotEnough,
            ExchangeGoldMoneyNotEnough,
            ExchangeLevelNotEnough,
            ExchangeTodayCountNotEnough,
            ExchangeTotalCountNotEnough,
        }

        //门派商店中服务器没有发来的商品
        public ClientShopItemInfo(ConfArenaShop conf)
        {
            // Nothing from the server is set here, so Index and the counts stay 0 and IsSellout
            // stays false.
            ShopItemId = conf.ID;
            ItemType = conf.ItemType;
            ItemId = conf.ItemId;
            CurrencyType = conf.CurrencyType;
            CurrencyPrice = conf.CurrencyPrice;
            GoldMoneyPrice = conf.GoldMoneyPrice;
            NeedLevel = conf.NeedLevel;
            TodayExchangeMax = conf.TodayExchangeMax;
            TotalExchangeMax = conf.TotalExchangeMax;
        }

        public ClientShopItemInfo(ConfArenaShop conf, ShopListAck.ShopItem item)
            : this(conf)
        {
            // The config fields are set first by the chained constructor and the server fields
            // after.
            SetServerData(item);
        }

        /// <summary>
        /// Copies the same config fields as the arena constructor, but from a mystery shop row.
        /// </summary>
        public ClientShopItemInfo(ConfMysteryShop conf, ShopListAck.ShopItem item)
        {
            ShopItemId = conf.ID;
            ItemType = conf.ItemType;
            ItemId = conf.ItemId;
            CurrencyType = conf.CurrencyType;
            CurrencyPrice = conf.CurrencyPrice;
            GoldMoneyPrice = conf.GoldMoneyPrice;
            NeedLevel = conf.NeedLevel;
            TodayExchangeMax = conf.TodayExchangeMax;
            TotalExchangeMax = conf.TotalExchangeMax;
            SetServerData(item);
        }

        /// <summary>
        /// Overwrites only the slot, the two counts and the sold-out flag; prices and limits stay
        /// as set from config.
        /// </summary>
        void SetServerData(ShopListAck.ShopItem item)
        {
            Index = item.Index;
            TodayExchangeCount = item.TodayExchangeNum;
            TotalExchangeCount = item.TotalExchangeNum;
            IsSellout = item.IsSellout;
        }

        public int ShopItemId { get; private set; }
        /// <summary>
        /// Slot of the item in the card soul shop, where one item can fill several slots.
        /// </summary>
        public int Index { get; private set; }
        public ItemType ItemType { get; private set; }
        public int ItemId { get; private set; }
        public CurrencyType CurrencyType { get; private set; }
        public int CurrencyPrice { get; private set; }
        public int GoldMoneyPrice { get; private set; }
        public int NeedLevel { get; private set; }
        /// <summary>
        /// 0: no limit.
        /// </summary>
        public int TodayExchangeMax { get; private set; }
        public int TotalExchangeMax { get; private set; }

        public int TodayExchangeCount { get; set; }
        public int TotalExchangeCount { get; set; }
        public bool IsSellout { get; set; }

        public string IconRes
        {
            get
            {
                string icon, name;
                bool isFragment = false;
                // Looked up again on every read; nothing is cached.
                PlayerContext.GetDetailFromItemIdAndType(ItemType, ItemId, out icon, out name, ref isFragment);
                return icon;
            }
        }

        public void GetTodayReleaseExchangeCount(out int todayCount, out int todayMax)
        {
            todayCount = TodayExchangeCount;
            todayMax = TodayExchangeMax;
        }

        /// <summary>
        /// Checks one exchange against the player's currency, gold, level and the count limits, in
        /// that order.
        /// </summary>
        public ExchangeableCondType IsExchangeable()
        {
            PlayerContext player = GameClient.instance.playerContext;
            // CardSoul is paid from the player's card soul; any other currency type is paid from
            // pvpCredit.
            int currency = CurrencyType == CurrencyType.CardSoul ? player.CardSoul : player.pvpCredit;
            // The first failing check decides the result. For example, a player short of both
            // currency and level gets ExchangeCurrencyNotEnough.
            if (CurrencyPrice > currency)
            {
                return ExchangeableCondType.ExchangeCurrencyNotEnough;
            }
            if (GoldMoneyPrice > player.goldMoney)
            {
                return ExchangeableCondType.ExchangeGoldMoneyNotEnough;
            }
            if (NeedLevel > player.bjLevel)
            {
                return ExchangeableCondType.ExchangeLevelNotEnough;
            }
            // For example, with TodayExchangeMax 5, a count of 5 blocks the exchange and a count
            // of 4 lets it through.
            if (TodayExchangeMax != 0 && TodayExchangeCount >= TodayExchangeMax)
            {
                return ExchangeableCondType.ExchangeTodayCountNotEnough;
            }
            // A sold-out item is blocked even when TotalExchangeMax is 0.
            if (IsSellout || (TotalExchangeMax != 0 && TotalExchangeCount >= TotalExchangeMax))
            {
                return ExchangeableCondType.ExchangeTotalCountNotEnough;
            }
            return ExchangeableCondType.Anyway;
        }
    }
}
