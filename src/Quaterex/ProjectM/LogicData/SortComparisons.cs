/*
 * Comparison functions for sorting client card, equipment, kongfu, mall and drop lists, each
 * returning a negative number when a should come before b. Keys sorted highest first go through
 * Desc. Each by-key card or equipment method compares its own key first and hands ties to the
 * default order of its kind.
 */
using Quaterex.ProjectM.ClientLogicData;

namespace Quaterex.ProjectM.LogicData
{
    /// <summary>
    /// Orders of the client lists. Better entries come first, except in the *Dec orders used to
    /// pick what to decompose, which put the least valuable first. Ties fall back to the default
    /// order, then to ids, so equal keys keep a fixed place.
    /// </summary>
    public static class SortComparisons
    {
        /// <summary>
        /// Swaps the arguments to reverse the order: Desc(5, 3) is 3.CompareTo(5), which is -1, so
        /// 5 sorts first.
        /// </summary>
        static int Desc(int a, int b)
        {
            return b.CompareTo(a);
        }

        #region 卡牌
        /// <summary>
        /// SubStar and then Level, both highest first, then CardId and CardInstanceId lowest first;
        /// the result is 0 only when the instance ids are also equal.
        /// </summary>
        public static int CardSortByDefalut(ClientCardInfo a, ClientCardInfo b)
        {
            int r = Desc(a.SubStar, b.SubStar);
            if (r == 0) r = Desc(a.Level, b.Level);
            if (r == 0) r = a.CardId.CompareTo(b.CardId);
            return r != 0 ? r : a.CardInstanceId.CompareTo(b.CardInstanceId);
        }

        public static int CardSortByProfession(ClientCardInfo a, ClientCardInfo b)
        {
            int r = a.ConfCardInfo.ProfessionType.CompareTo(b.ConfCardInfo.ProfessionType);
            return r != 0 ? r : CardSortByDefalut(a, b);
        }

        public static int CardSortByHP(ClientCardInfo a, ClientCardInfo b)
        {
            int r = Desc(a.HPMax, b.HPMax);
            return r != 0 ? r : CardSortByDefalut(a, b);
        }

        public static int CardSortBySubStar(ClientCardInfo a, ClientCardInfo b)
        {
            // Compares Star, not SubStar; SubStar still orders ties through CardSortByDefalut.
            int r = Desc(a.Star, b.Star);
            return r != 0 ? r : CardSortByDefalut(a, b);
        }

        public static int CardSortByLevel(ClientCardInfo a, ClientCardInfo b)
        {
            int r = Desc(a.Level, b.Level);
            return r != 0 ? r : CardSortByDefalut(a, b);
        }

        public static int CardSortByAttack(ClientCardInfo a, ClientCardInfo b)
        {
            int r = Desc(a.Attack, b.Attack);
            return r != 0 ? r : CardSortByDefalut(a, b);
        }

        public static int CardSortBySubStarDec(ClientCardInfo a, ClientCardInfo b)
        {
            // Every key is lowest first, so the lowest SubStar and Level come first; CardId is not
            // compared here.
            int r = a.SubStar.CompareTo(b.SubStar);
            if (r == 0) r = a.Level.CompareTo(b.Level);
            return r != 0 ? r : a.CardInstanceId.CompareTo(b.CardInstanceId);
        }
        #endregion

        #region 装备
        public static int EquipSortByDefault(ClientEquipInfo a, ClientEquipInfo b)
        {
            int r = Desc(a.SubStar, b.SubStar);
            // The casts let Desc, which takes int, compare EnhanceLevel.
            if (r == 0) r = Desc((int)a.EnhanceLevel, (int)b.EnhanceLevel);
            if (r == 0) r = a.EquipId.CompareTo(b.EquipId);
            return r != 0 ? r : a.InstanceId.CompareTo(b.InstanceId);
        }

        public static int EquipSortByType(ClientEquipInfo a, ClientEquipInfo b)
        {
            // EquipType lowest first, unlike the stat keys, which put the highest value first.
            int r = a.EquipType.CompareTo(b.EquipType);
            return r != 0 ? r : EquipSortByDefault(a, b);
        }

        public static int EquipSortByHP(ClientEquipInfo a, ClientEquipInfo b)
        {
            int r = Desc(a.HPAdd, b.HPAdd);
            return r != 0 ? r : EquipSortByDefault(a, b);
        }

        public static int EquipSortBySubStar(ClientEquipInfo a, ClientEquipInfo b)
        {
            // Compares Star; SubStar breaks ties through EquipSortByDefault.
            int r = Desc(a.Star, b.Star);
            return r != 0 ? r : EquipSortByDefault(a, b);
        }

        public static int EquipSortLevel(ClientEquipInfo a, ClientEquipInfo b)
        {
            int r = Desc((int)a.EnhanceLevel, (int)b.EnhanceLevel);
            return r != 0 ? r : EquipSortByDefault(a, b);
        }

        public static int EquipSortByAttack(ClientEquipInfo a, ClientEquipInfo b)
        {
            int r = Desc(a.AttackAdd, b.AttackAdd);
            return r != 0 ? r : EquipSortByDefault(a, b);
        }

        public static int EquipSortBySubStarDec(ClientEquipInfo a, ClientEquipInfo b)
        {
            int r = a.SubStar.CompareTo(b.SubStar);
            // Here EnhanceLevel uses its own CompareTo, so ascending order needs no cast.
            if (r == 0) r = a.EnhanceLevel.CompareTo(b.EnhanceLevel);
            return r != 0 ? r : a.InstanceId.CompareTo(b.InstanceId);
        }
        #endregion

        #region 功法
        /// <summary>
        /// Unlike the card and equipment defaults, the first key here is Star.
        /// </summary>
        public static int KongfuSortByDefault(ClientKongfuInfo a, ClientKongfuInfo b)
        {
            int r = Desc(a.Star, b.Star);
            if (r == 0) r = Desc((int)a.EnhanceLevel, (int)b.EnhanceLevel);
            if (r == 0) r = a.KongfuId.CompareTo(b.KongfuId);
            return r != 0 ? r : a.InstanceId.CompareTo(b.InstanceId);
        }

        public static int KongfuSortBySunstartDec(ClientKongfuInfo a, ClientKongfuInfo b)
        {
            // Star and EnhanceLevel lowest first, with InstanceId breaking ties; KongfuId is not
            // compared.
            int r = a.Star.CompareTo(b.Star);
            if (r == 0) r = a.EnhanceLevel.CompareTo(b.EnhanceLevel);
            return r != 0 ? r : a.InstanceId.CompareTo(b.InstanceId);
        }
        #endregion

        public static int MallItemComparisons(ClientMallItemInfo a, ClientMallItemInfo b)
        {
            // Lower SortID goes first; when two SortIDs are equal, for example 2 and 2, the lower
            // MallItemID goes first.
            int r = a.SortID.CompareTo(b.SortID);
            return r != 0 ? r : a.MallItemID.CompareTo(b.MallItemID);
        }

        public static int DropItemInfoBySortID(SortDropItemInfo a, SortDropItemInfo b)
        {
            // No tie-breaker: entries with equal SortID compare as 0, and List.Sort is not stable,
            // so their relative order is not fixed.
            return a.SortID.CompareTo(b.SortID);
        }
    }
}
