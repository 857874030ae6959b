// Stands in for the game's server: the mall (info, goods, purchase), the gacha draws, recharge orders
// (no payment ever confirms one here) and the month VIP.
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
        /// Free draws left and when the next one comes back, by GachaType; DateTime.MinValue until first seen.
        /// </summary>
        public readonly int[] GachaFreeLeft = new int[4];
        public readonly DateTime[] GachaFreeNext = new DateTime[4];
        /// <summary>
        /// Super rare cards drawn so far: every SRGachaOutBurstThreshold-th one is a top-star card.
        /// </summary>
        public int SuperRareGachaCount;
        public int RechargeOrderCount;
        /// <summary>
        /// Purchases by mall goods id, and by arena shop item id.
        /// </summary>
        public readonly Dictionary<int, BuyCount> MallBought = new Dictionary<int, BuyCount>();
        public readonly Dictionary<int, BuyCount> ArenaShopBought = new Dictionary<int, BuyCount>();
        /// <summary>
        /// The month card runs until this time; its bonus was last taken on MonthVIPBonusDay.
        /// </summary>
        public DateTime MonthVIPExpire;
        public DateTime MonthVIPBonusDay;

        /// <summary>
        /// Gives back the free draws whose time has come, one per FreeDrawInterval hours up to FreeDrawMax.
        /// </summary>
        public void RecoverGacha(ServerConfigDataLoader conf, DateTime now)
        {
            foreach (ConfGachaInfo g in conf.All<ConfGachaInfo>())
            {
                int t = (int)g.GachaType;
                if (GachaFreeNext[t] == DateTime.MinValue)
                {
                    GachaFreeLeft[t] = g.FreeDrawMax;
                    GachaFreeNext[t] = now;
                }
                Recover(ref GachaFreeLeft[t], ref GachaFreeNext[t], g.FreeDrawMax, g.FreeDrawInterval * 3600, now);
            }
        }
    }

    /// <summary>
    /// How many were bought today (Day) and in all.
    /// </summary>
    public class BuyCount
    {
        public DateTime Day;
        public int Today;
        public int Total;

        /// <summary>
        /// The count kept for id, made on first use.
        /// </summary>
        public static BuyCount Of(Dictionary<int, BuyCount> counts, int id, DateTime now)
        {
            BuyCount c;
            if (!counts.TryGetValue(id, out c))
            {
                counts[id] = c = new BuyCount();
            }
            return c.On(now);
        }

        /// <summary>
        /// Starts today's count afresh on a new day.
        /// </summary>
        public BuyCount On(DateTime now)
        {
            if (Day != now.Date)
            {
                Day = now.Date;
                Today = 0;
            }
            return this;
        }
    }

    /// <summary>
    /// A mall entry: the goods, their gold price and the purchase limits (0: none).
    /// </summary>
    public class MallGoods
    {
        public int Id;
        public MallItemType Type;
        public int ItemId;
        public int ItemNum = 1;
        public int OriginalPrice;
        public int Price;
        public int TodayMax;
        public int TotalMax;
        public int VIPLevel;
        public string Tag = string.Empty;
    }

    public partial class GameServer
    {
        public const int MallRefused = -1;
        public const int MallLowVIPLevel = -2;
        public const int MallLimitReached = -3;
        public const int MallNoGold = -4;
        public const int GachaRefused = -1;
        public const int GachaNoFreeDraw = -2;
        public const int GachaNoGold = -3;
        /// <summary>
        /// The answer to every recharge: no payment service confirms an order here.
        /// </summary>
        public const int RechargeNotPaid = -1;
        public const int MonthVIPNone = -1;
        public const int MonthVIPTaken = -2;
        public const int MonthVIPDailyGold = 100;

        readonly Random _gachaRandom = new Random();

        /// <summary>
        /// Items and gift packs sold in the mall, and a gift box for each VIP level (sold once, from that level).
        /// </summary>
        public List<MallGoods> MallCatalog()
        {
            var list = new List<MallGoods>
            {
                new MallGoods { Id = 1, Type = MallItemType.ITEM, ItemId = 4001, OriginalPrice = 30, Price = 20, TodayMax = 10 },
                new MallGoods { Id = 2, Type = MallItemType.ITEM, ItemId = 4003, Price = 30, TodayMax = 5 },
                new MallGoods { Id = 3, Type = MallItemType.ITEM, ItemId = 4005, Price = 280, TodayMax = 3 },
                new MallGoods { Id = 4, Type = MallItemType.ITEM, ItemId = 505, Price = 20, TodayMax = 5 },
                new MallGoods { Id = 11, Type = MallItemType.GIFT, ItemId = 504, OriginalPrice = 300, Price = 100, TotalMax = 1, Tag = "Hot" },
                new MallGoods { Id = 12, Type = MallItemType.GIFT, ItemId = 4004, Price = 60, TodayMax = 2 },
            };
            foreach (ConfVIPPrivilege v in Config.All<ConfVIPPrivilege>())
            {
                list.Add(new MallGoods { Id = 20 + v.VIPLevel, Type = MallItemType.VIPSpecialGift, ItemId = v.VIPGiftBoxID, Price = 100 * (v.VIPLevel + 1), TotalMax = 1, VIPLevel = v.VIPLevel });
            }
            return list;
        }

        void Handle(Session s, MallInfoReq req)
        {
            s.Send(MallInfo());
        }

        /// <summary>
        /// Also sent with the initial data: the main scene reads the free draws for its mall mark.
        /// </summary>
        MallInfoAck MallInfo()
        {
            Account a = Account;
            a.RecoverGacha(Config, DateTime.Now);
            var ack = new MallInfoAck
            {
                GachaCountLeft = a.GachaFreeLeft[(int)GachaType.Gacha],
                GachaCountAddNextTime = a.GachaFreeNext[(int)GachaType.Gacha].Ticks,
                RareGachaCountLeft = a.GachaFreeLeft[(int)GachaType.RareGacha],
                RareGachaCountAddNextTime = a.GachaFreeNext[(int)GachaType.RareGacha].Ticks,
                SuperRareGachaCountLeft = a.GachaFreeLeft[(int)GachaType.SuperRareGacha],
                SuperRareGachaCountAddNextTime = a.GachaFreeNext[(int)GachaType.SuperRareGacha].Ticks,
                SuperRareGachaOutBurstCount = a.SuperRareGachaCount,
                RechargeNum = 0, // no recharge is ever paid here
            };
            ack.RechargeList.AddRange(Config.All<ConfMallRecharge>().Select(r => new ProRechargeInfo { RechargeConfigId = r.ID }));
            return ack;
        }

        /// <summary>
        /// The gift list also holds the VIP gift boxes.
        /// </summary>
        void Handle(Session s, MallItemListReq req)
        {
            DateTime now = DateTime.Now;
            var ack = new MallItemListAck { MallItemType = req.MallItemType };
            foreach (MallGoods g in MallCatalog())
            {
                if ((int)g.Type != req.MallItemType && !(g.Type == MallItemType.VIPSpecialGift && req.MallItemType == (int)MallItemType.GIFT))
                    continue;
                BuyCount c = BuyCount.Of(Account.MallBought, g.Id, now);
                ack.ItemList.Add(new MallItemListAck.ProMallItem
                {
                    MallItemId = g.Id, MallItemName = Config.GetItemInfo(g.ItemId).Name, MallItemTag = g.Tag,
                    OriginalPrice = g.OriginalPrice, CurrentPrice = g.Price, SortID = g.Id,
                    ItemType = (int)ItemType.Item, ItemId = g.ItemId, ItemNum = g.ItemNum,
                    TodayPurchaseMax = g.TodayMax, TodayPurchaseNum = c.Today, TotalPurchaseMax = g.TotalMax, TotalPurchaseNum = c.Total,
                    PurchaseVIPLevelLimit = g.VIPLevel,
                });
            }
            s.Send(ack);
        }

        /// <summary>
        /// Pays PurchaseCount times the price in gold and gives the goods, within the VIP level and the limits.
        /// </summary>
        void Handle(Session s, MallItemPurchaseReq req)
        {
            Account a = Account;
            MallGoods g = MallCatalog().FirstOrDefault(x => x.Id == req.MallItemId);
            BuyCount c = g == null ? null : BuyCount.Of(a.MallBought, g.Id, DateTime.Now);
            int n = req.PurchaseCount;
            int result = g == null || n <= 0 ? MallRefused
                : a.VIPLevel < g.VIPLevel ? MallLowVIPLevel
                : (g.TodayMax != 0 && c.Today + n > g.TodayMax) || (g.TotalMax != 0 && c.Total + n > g.TotalMax) ? MallLimitReached
                : a.GoldMoney < g.Price * n ? MallNoGold : 0;
            if (result != 0)
            {
                s.Send(new MallItemPurchaseAck { Result = result, MallItemId = req.MallItemId });
                return;
            }
            a.GoldMoney -= g.Price * n;
            c.Today += n;
            c.Total += n;
            s.Send(a.MoneyNtf());
            GiveDrops(s, new[] { new ProDropItemInfo { Type = (int)ItemType.Item, Id = g.ItemId, Num = (uint)(g.ItemNum * n) } });
            s.Send(new MallItemPurchaseAck { MallItemType = (int)g.Type, MallItemId = g.Id, TodayPurchaseNum = c.Today, TotalPurchaseNum = c.Total });
        }

        /// <summary>
        /// One draw (ten for IsContinuousGacha, super rare only), paid as the client checks it: a free
        /// draw first; the common gacha has nothing else; a single super rare draw then takes one
        /// NeedItemId; then NeedGold (SRGachaTenDrawGoldCost for ten). The cards go to the account
        /// before the ack names them.
        /// </summary>
        void Handle(Session s, MallGachaReq req)
        {
            DateTime now = DateTime.Now;
            Account a = Account;
            a.RecoverGacha(Config, now);
            var type = (GachaType)req.GachaType;
            ConfGachaInfo conf = Config.GetGachaInfo(req.GachaType);
            int result;
            if (conf == null || (req.IsContinuousGacha && type != GachaType.SuperRareGacha))
            {
                result = GachaRefused;
            }
            else if (!req.IsContinuousGacha && a.GachaFreeLeft[(int)type] > 0)
            {
                a.GachaFreeLeft[(int)type]--;
                result = 0;
            }
            else if (type == GachaType.Gacha)
            {
                result = GachaNoFreeDraw;
            }
            else if (type == GachaType.SuperRareGacha && !req.IsContinuousGacha && TakeItem(s, conf.NeedItemId, 1))
            {
                result = 0;
            }
            else
            {
                int gold = req.IsContinuousGacha ? Config.Const(ConfigableConstId.SRGachaTenDrawGoldCost) : conf.NeedGold;
                result = a.GoldMoney < gold ? GachaNoGold : 0;
                if (result == 0)
                {
                    a.GoldMoney -= gold;
                    s.Send(a.MoneyNtf());
                }
            }
            var ack = new MallGachaAck { Result = result };
            if (result == 0)
            {
                int before = a.Cards.Count;
                var drops = new List<ProDropItemInfo>();
                for (int i = 0; i < (req.IsContinuousGacha ? 10 : 1); i++)
                {
                    drops.Add(new ProDropItemInfo { Type = (int)ItemType.Card, Id = DrawCard(type), Num = 1 });
                }
                GiveDrops(s, drops);
                ack.CardInsIdList.AddRange(a.Cards.Skip(before).Select(c => c.InstanceId.ToString()));
            }
            ack.SuperRareGachaOutBurstCount = a.SuperRareGachaCount;
            s.Send(ack);
        }

        /// <summary>
        /// A card at random: the common gacha gives cards below the top star, the others any card; a
        /// super rare draw that brings the count to a multiple of SRGachaOutBurstThreshold gives a
        /// top-star card.
        /// </summary>
        int DrawCard(GachaType type)
        {
            List<ConfCardInfo> cards = Config.All<ConfCardInfo>();
            int top = cards.Max(c => c.Star);
            List<ConfCardInfo> pool = cards;
            if (type == GachaType.SuperRareGacha)
            {
                int threshold = Config.Const(ConfigableConstId.SRGachaOutBurstThreshold);
                if (++Account.SuperRareGachaCount % Math.Max(1, threshold) == 0)
                    pool = cards.Where(c => c.Star == top).ToList();
            }
            else if (type == GachaType.Gacha && cards.Any(c => c.Star < top))
            {
                pool = cards.Where(c => c.Star < top).ToList();
            }
            return pool[_gachaRandom.Next(pool.Count)].CardId;
        }

        void Handle(Session s, MallRechargeOrderSerialReq req)
        {
            Account.RechargeOrderCount++;
            s.Send(new MallRechargeOrderSerialAck { OrderSerial = string.Format("PM{0:yyyyMMddHHmmss}{1:D4}", DateTime.Now, Account.RechargeOrderCount) });
        }

        /// <summary>
        /// A recharge would be credited once the payment service confirms its order; none does here,
        /// so every recharge is answered as not paid and nothing is credited.
        /// </summary>
        void Handle(Session s, MallRechargeReq req)
        {
            Log("recharge " + req.RechargeId + " not paid");
            s.Send(new MallRechargeAck { Result = RechargeNotPaid, VIPLevel = Account.VIPLevel });
        }

        int MonthVIPDaysLeft(DateTime now)
        {
            return Math.Max(0, (int)Math.Ceiling((Account.MonthVIPExpire - now).TotalDays));
        }

        void Handle(Session s, MonthVIPInfoReq req)
        {
            DateTime now = DateTime.Now;
            var ack = new MonthVIPInfoAck { MonthVIPExpireDay = MonthVIPDaysLeft(now), IsTodayBounsTaken = Account.MonthVIPBonusDay == now.Date };
            ack.Bonus.Add(new ProDropItemInfo { Type = (int)ItemType.GoldMoney, Num = MonthVIPDailyGold });
            s.Send(ack);
        }

        /// <summary>
        /// The month card's daily gold, once a day while the card runs.
        /// </summary>
        void Handle(Session s, MonthVIPBounusReq req)
        {
            DateTime now = DateTime.Now;
            int result = MonthVIPDaysLeft(now) == 0 ? MonthVIPNone : Account.MonthVIPBonusDay == now.Date ? MonthVIPTaken : 0;
            var ack = new MonthVIPBounusAck { Result = result };
            if (result == 0)
            {
                Account.MonthVIPBonusDay = now.Date;
                ack.Bonus.Add(new ProDropItemInfo { Type = (int)ItemType.GoldMoney, Num = MonthVIPDailyGold });
                GiveDrops(s, ack.Bonus);
            }
            s.Send(ack);
        }
    }
}
