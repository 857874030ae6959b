// Stands in for the game's server: the arena credit shop and the mystery (card soul) shop: lists,
// exchanges and the mystery shop's refreshes.
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class Account
    {
        /// <summary>
        /// The mystery shop's slots; each slot sells once until the next refresh.
        /// </summary>
        public readonly List<MysteryShopSlot> MysteryShop = new List<MysteryShopSlot>();
        public int MysteryFreeRefresh = -1;
        public DateTime MysteryFreeRefreshNext;
        public BuyCount MysteryGoldRefresh = new BuyCount();

        /// <summary>
        /// Gives back the free refreshes whose time has come, one per period seconds up to max.
        /// </summary>
        public void RecoverMysteryRefresh(int max, int period, DateTime now)
        {
            if (MysteryFreeRefresh < 0)
            {
                MysteryFreeRefresh = max;
                MysteryFreeRefreshNext = now;
            }
            Recover(ref MysteryFreeRefresh, ref MysteryFreeRefreshNext, max, period, now);
        }
    }

    public class MysteryShopSlot
    {
        public int Index;
        public int ShopItemId;
        public bool Sold;
    }

    public partial class GameServer
    {
        public const int MysteryShopSlots = 6;
        public const int ShopNoCurrency = -1;
        public const int ShopNoMoreCount = -2;
        public const int ShopLowLevel = -3;
        public const int ShopRefused = -4;

        readonly Random _shopRandom = new Random();

        void Handle(Session s, ShopListReq req)
        {
            if (req.ShopType == (int)ShopType.PvpCreditShop)
                s.Send(ArenaShopList());
            else if (req.ShopType == (int)ShopType.CardSoulShop)
                s.Send(MysteryShopList(DateTime.Now));
            else
                Log("shop type " + req.ShopType + " unknown");
        }

        ProCurrencyInfo CurrencyInfo(CurrencyType type)
        {
            int value;
            Account.Currency.TryGetValue((int)type, out value);
            return new ProCurrencyInfo { Type = (int)type, Value = value };
        }

        ShopListAck ArenaShopList()
        {
            DateTime now = DateTime.Now;
            var ack = new ShopListAck { ShopType = (int)ShopType.PvpCreditShop, NeedCurrency = CurrencyInfo(CurrencyType.ArenaCredit) };
            foreach (ConfArenaShop row in Config.All<ConfArenaShop>())
            {
                BuyCount c = BuyCount.Of(Account.ArenaShopBought, row.ID, now);
                ack.Item.Add(new ShopListAck.ShopItem { ShopItemId = row.ID, TodayExchangeNum = c.Today, TotalExchangeNum = c.Total, IsSellout = row.TotalExchangeMax != 0 && c.Total >= row.TotalExchangeMax });
            }
            return ack;
        }

        /// <summary>
        /// Free refreshes come back one per CardSoulShopFreeRefreshCD seconds up to the VIP level's
        /// MysteryShopFreeRefreshMaxNum; paid ones are counted per day. The slots are filled on first sight.
        /// </summary>
        ShopListAck MysteryShopList(DateTime now)
        {
            Account a = Account;
            a.RecoverMysteryRefresh(Config.GetVIPPrivilege(a.VIPLevel).MysteryShopFreeRefreshMaxNum, Config.Const(ConfigableConstId.CardSoulShopFreeRefreshCD), now);
            if (a.MysteryShop.Count == 0)
                FillMysteryShop();
            var ack = new ShopListAck
            {
                ShopType = (int)ShopType.CardSoulShop, NeedCurrency = CurrencyInfo(CurrencyType.CardSoul),
                FreeRefreshNum = a.MysteryFreeRefresh, GoldRefreshNum = a.MysteryGoldRefresh.On(now).Today,
                NextFreeRefreshTime = a.MysteryFreeRefreshNext.Ticks,
            };
            ack.Item.AddRange(a.MysteryShop.Select(slot => new ShopListAck.ShopItem { ShopItemId = slot.ShopItemId, Index = slot.Index, IsSellout = slot.Sold, TotalExchangeNum = slot.Sold ? 1 : 0 }));
            return ack;
        }

        /// <summary>
        /// Fills the slots at random (repeats allowed) with the rows the player's level may buy.
        /// </summary>
        void FillMysteryShop()
        {
            List<ConfMysteryShop> rows = Config.All<ConfMysteryShop>().Where(r => r.NeedLevel <= Account.Level).ToList();
            Account.MysteryShop.Clear();
            for (int i = 0; i < MysteryShopSlots && rows.Count > 0; i++)
            {
                Account.MysteryShop.Add(new MysteryShopSlot { Index = i, ShopItemId = rows[_shopRandom.Next(rows.Count)].ID });
            }
        }

        /// <summary>
        /// A gold refresh within the day's MysteryShopGoldRefreshMaxNum costs MysteryShopGoldRefreshCost;
        /// an item refresh takes one MysteryShopRefreshItemId; otherwise a free refresh is used. A refused
        /// refresh is answered with the list as it was.
        /// </summary>
        void Handle(Session s, ShopMysteryRefreshReq req)
        {
            DateTime now = DateTime.Now;
            Account a = Account;
            MysteryShopList(now);
            BuyCount gold = a.MysteryGoldRefresh.On(now);
            int cost = Config.Const(ConfigableConstId.MysteryShopGoldRefreshCost);
            int token = Config.Const(ConfigableConstId.MysteryShopRefreshItemId);
            bool refresh = false;
            if (req.IsGoldRefresh)
            {
                if (gold.Today < Config.GetVIPPrivilege(a.VIPLevel).MysteryShopGoldRefreshMaxNum && a.GoldMoney >= cost)
                {
                    gold.Today++;
                    a.GoldMoney -= cost;
                    s.Send(a.MoneyNtf());
                    refresh = true;
                }
            }
            else if (req.IsItemRefresh)
            {
                refresh = TakeItem(s, token, 1);
            }
            else if (a.MysteryFreeRefresh > 0)
            {
                a.MysteryFreeRefresh--;
                refresh = true;
            }
            if (refresh)
                FillMysteryShop();
            else
                Log("mystery shop refresh refused");
            s.Send(MysteryShopList(now));
        }

        /// <summary>
        /// Checks the level, the count limits (a mystery slot sells once), then the shop currency and
        /// gold for ExchangeCount; pays them and gives the goods.
        /// </summary>
        void Handle(Session s, ShopExchangeReq req)
        {
            DateTime now = DateTime.Now;
            Account a = Account;
            var ack = new ShopExchangeAck { ShopType = req.ShopType, ShopItemId = req.ShopItemId, ShopItemIndex = req.ShopItemIndex };
            int n = req.ExchangeCount;
            ItemType itemType;
            int itemId, price, gold, level, todayMax, totalMax;
            BuyCount count;
            MysteryShopSlot slot = null;
            CurrencyType currency;
            if (req.ShopType == (int)ShopType.PvpCreditShop && Config.GetArenaShopMap().ContainsKey(req.ShopItemId))
            {
                ConfArenaShop row = Config.GetArenaShopMap()[req.ShopItemId];
                itemType = row.ItemType; itemId = row.ItemId; currency = row.CurrencyType; price = row.CurrencyPrice; gold = row.GoldMoneyPrice;
                level = row.NeedLevel; todayMax = row.TodayExchangeMax; totalMax = row.TotalExchangeMax;
                count = BuyCount.Of(a.ArenaShopBought, row.ID, now);
            }
            else if (req.ShopType == (int)ShopType.CardSoulShop
                && (slot = a.MysteryShop.FirstOrDefault(x => x.Index == req.ShopItemIndex && x.ShopItemId == req.ShopItemId)) != null)
            {
                ConfMysteryShop row = Config.GetMysteryShopItem(slot.ShopItemId);
                itemType = row.ItemType; itemId = row.ItemId; currency = row.CurrencyType; price = row.CurrencyPrice; gold = row.GoldMoneyPrice;
                level = row.NeedLevel; todayMax = 0; totalMax = 1;
                count = new BuyCount { Total = slot.Sold ? 1 : 0 };
            }
            else
            {
                ack.Result = ShopRefused;
                s.Send(ack);
                return;
            }
            ProCurrencyInfo have = CurrencyInfo(currency);
            ack.Result = n <= 0 ? ShopRefused
                : a.Level < level ? ShopLowLevel
                : (todayMax != 0 && count.Today + n > todayMax) || (totalMax != 0 && count.Total + n > totalMax) ? ShopNoMoreCount
                : have.Value < price * n || a.GoldMoney < gold * n ? ShopNoCurrency : 0;
            if (ack.Result == 0)
            {
                a.Currency[(int)currency] = have.Value - price * n;
                count.Today += n;
                count.Total += n;
                if (slot != null) slot.Sold = true;
                var currencyNtf = new PlayerCurrencyInfoNtf();
                currencyNtf.Currency.Add(CurrencyInfo(currency));
                s.Send(currencyNtf);
                if (gold > 0)
                {
                    a.GoldMoney -= gold * n;
                    s.Send(a.MoneyNtf());
                }
                GiveDrops(s, new[] { new ProDropItemInfo { Type = (int)itemType, Id = itemId, Num = (uint)n } });
                ack.TodayExchangeNum = count.Today;
                ack.TotalExchangeNum = count.Total;
                ack.GetItemNum = n;
                ack.IsSellout = totalMax != 0 && count.Total >= totalMax;
            }
            s.Send(ack);
        }
    }
}
