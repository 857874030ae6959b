/*
 * Answers read-only queries over one player's cached client state, plus a few small mutations and
 * sorts. It covers cards, equipment, kongfu, fragments, items, shops, VIP, recharge, the battle
 * team, PVE instances and arena rewards. Most methods look up the instance dictionaries and lists
 * held by the other parts of PlayerContext, or the static tables returned by
 * LogicDataHelper.ConfigDataLoader. The Fill* methods must run before the catalogue lists or
 * ArenaRewardData are read, because each one builds or appends to those collections. The sort
 * helpers reorder a caller-owned list in place and return nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LibClient;

namespace Quaterex.ProjectM.Core
{
    /// <summary>
    /// 玩家局部数据环境
    /// GameClient.instance.playerContext 可以取得当前访问的玩家的PlayerContext指针
    /// </summary>
    public partial class PlayerContext : IClientEventHandler
    {
        /// <summary>
        /// Returns a code: 2 when cardInstanceId is not a cached card, 1 when another occupied team
        /// slot already holds a card with the same CharacterNameSpell, and 0 otherwise. The slot at
        /// srcCardIndex and the card srcCardInstanceId are both excluded from the scan, because
        /// that is the position being replaced. For example, putting a card into slot 1 when slot 3
        /// holds a card with the same spell returns 1.
        /// </summary>
        public int CheckBattleTeamCardChange(int srcCardIndex,ulong srcCardInstanceId, ulong cardInstanceId)
        {
            ClientCardInfo cardInfo = null;
            // The lookup is checked before the team scan, so an unknown card yields 2 even when
            // the team is empty.
            if (!clientCardInfoDict.TryGetValue(cardInstanceId, out cardInfo) || cardInfo == null)
            {
                return 2;
            }

            for (int i = 0; i < battleTeamCardList.Count; ++i)
            {
                var cardInBattleTeam = battleTeamCardList[i];
                // Null entries and entries with instance id 0 are empty team slots, so they can
                // never conflict.
                if (cardInBattleTeam == null || cardInBattleTeam.CardInstanceId == 0)
                {
                    continue;
                }
                if (cardInBattleTeam.CardInstanceId == srcCardInstanceId)//本来就在战斗队伍的位置，不作比较
                {
                    continue;
                }

                if (cardInBattleTeam.BattleTeamSlotIndex != srcCardIndex)//与其他队伍位置有冲突，那么则不可以进行
                {
                    // Only the character spell is compared, not CardId or instance id, so two
                    // different cards of the same character also count as a conflict.
                    if (cardInBattleTeam.ConfCardInfo.CharacterNameSpell == cardInfo.ConfCardInfo.CharacterNameSpell)
                    {
                        return 1;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Turns a result of CheckBattleTeamCardChange into display text. Only code 1 has a
        /// message; codes 0, 2 and any other value give an empty string.
        /// </summary>
        public string GetReasonForCheckBattleTeamCardChange(int retOfCheckBattleTeamCardChange)
        {
            string reason = string.Empty;

            switch (retOfCheckBattleTeamCardChange)
            {
                case 1:
                    reason = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BattleTeamUI_SameCardId", string.Empty).Value;
                    break;
            }
            return reason;

        }
        #region 1. 缓存数据块 - 卡牌
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when the id is absent, so callers
        /// must check HasCard first. Both the list and the dictionary are updated so that the two
        /// collections keep holding the same cards.
        /// </summary>
        private void RemoveCard(ulong cardInstanceId)
        {
            ClientCardInfo card = clientCardInfoDict[cardInstanceId];
            if (card != null)
            {
                clientCardInfoList.Remove(card);
                clientCardInfoDict.Remove(cardInstanceId);
            }
        }
        private bool HasCard(ulong cardInstanceId)
        {
            return clientCardInfoDict.ContainsKey(cardInstanceId);
        }
        /// <summary>
        /// Adds the card to both the list and the dictionary, or to neither. A duplicate
        /// CardInstanceId returns false and leaves both collections unchanged.
        /// </summary>
        private bool AddCard(ClientCardInfo card)
        {
            if (!clientCardInfoDict.ContainsKey(card.CardInstanceId))
            {
                clientCardInfoList.Add(card);
                clientCardInfoDict.Add(card.CardInstanceId, card);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Counts cached cards that have the given CardId and that are outside the battle team,
        /// unlocked, not exceptCard, and at evolution and over-fly level 0. Passing exceptCard
        /// keeps the card currently being worked on out of its own count; with the default null, no
        /// card is excluded.
        /// </summary>
        public uint GetUnEquipedAndUnlockCardCountById(int cardId, ClientCardInfo exceptCard = null)
        {
            uint count = 0;
            clientCardInfoList.ForEach((elem) => 
            {
                if (
                    elem.CardId == cardId && 
                    !elem.IsInBattleTeam() && 
                    !elem.IsLock &&
                    elem != exceptCard &&
                    elem.EvolutionLevel == 0 &&
                    elem.OverFlyLevel == 0
                   )
                {
                    count++;
                }
            });
            return count;
        }
        /// <summary>
        /// Returns null rather than throwing when the instance id is not cached.
        /// </summary>
        public ClientCardInfo GetClientCardInfoById(UInt64 cardInstanceId)
        {
            if (clientCardInfoDict.ContainsKey(cardInstanceId))
            {
                return clientCardInfoDict[cardInstanceId];
            }
            return null;
        }
        /// <summary>
        /// Linear scan that returns the first fragment entry with the matching CardId, or null.
        /// </summary>
        public ClientCardFragmentInfo GetClientCardFragmentInfoById(int cardId)
        {
            foreach (var elem in clientCardFragmentList)
            {
                if (elem.CardId == cardId)
                {
                    return elem;
                }
            }
            return null;
        }
        /// <summary>
        /// Maps the sort type to a shared comparer and sorts in place. Any SortType with no case
        /// here, such as Type, leaves the list in its current order.
        /// </summary>
        public void SortCard(List<ClientCardInfo> cardList, SortType sortType = SortType.Default)
        {
            switch (sortType)
            {
                case SortType.Default:
                    cardList.Sort(SortComparisons.CardSortByDefalut);
                    break;
                case SortType.Profession:
                    cardList.Sort(SortComparisons.CardSortByProfession);
                    break;
                case SortType.Hp:
                    cardList.Sort(SortComparisons.CardSortByHP);
                    break;
                case SortType.Star:
                    cardList.Sort(SortComparisons.CardSortBySubStar);
                    break;
                case SortType.Level:
                    cardList.Sort(SortComparisons.CardSortByLevel);
                    break;
                case SortType.Attack:
                    cardList.Sort(SortComparisons.CardSortByAttack);
                    break;
                case SortType.SubStarDec:
                    cardList.Sort(SortComparisons.CardSortBySubStarDec);
                    break;
                
            }
        }
        /// <summary>
        /// Orders fragments that can be combined before those that cannot, then by higher Star
        /// first, then by larger CurrCount first. The sortType argument does not change this order.
        /// </summary>
        public void SortCardFragment(List<ClientCardFragmentInfo> _cachedCardFragmentList, SortType sortType)
        {
            _cachedCardFragmentList.Sort((p1, p2) => 
            {
                int result = 0;
                if (p1.IsCombineable())
                {
                    result = p2.IsCombineable() ? 0 : -1;
                }
                else
                {
                    result = p2.IsCombineable() ? 1 : 0;
                }
                if (result == 0)
                {
                    // A negative result puts p1 first, so a 5-star fragment sorts ahead of a
                    // 3-star one: 5 < 3 is false and 5 == 3 is false, which gives -1.
                    result = p1.Star < p2.Star ? 1 : p1.Star == p2.Star ? 0 : -1;
                }
                if (result == 0)
                {
                    result = p1.CurrCount < p2.CurrCount ? 1 : p1.CurrCount == p2.CurrCount ? 0 : -1;
                }
                return result;
            });
        }
        /// <summary>
        /// Rebuilds AllCardInfoList from the config card map on every call, replacing the previous
        /// list, and keeps AllCardInfoMap as the loader's map.
        /// </summary>
        public void FillAllCardInfo()
        {
            AllCardInfoMap = LogicDataHelper.ConfigDataLoader.GetCardInfoMap();
            AllCardInfoList = new List<ConfCardInfo>();
            foreach (KeyValuePair<int, ConfCardInfo> kvp in AllCardInfoMap)
            {
                // Entries with BookSort -1 are kept in the map but left out of the ordered list.
                if (kvp.Value.BookSort != -1)
                {
                    AllCardInfoList.Add(kvp.Value);
                }
            }
            // Sorts ascending by BookSort. List.Sort is not stable, so entries with equal BookSort
            // can come out in any relative order.
            AllCardInfoList.Sort(delegate(ConfCardInfo elem1, ConfCardInfo elem2)
            {
                if (elem1.BookSort < elem2.BookSort) return -1;
                else if (elem1.BookSort > elem2.BookSort) return 1;
                return 0;
            });
        }
        #endregion

        #region 2. 缓存数据块 -装备
        /// <summary>
        /// TryGetValue already leaves result null on a miss; the method returns null for an unknown
        /// instance id.
        /// </summary>
        internal ClientEquipInfo GetClientEquipInfoById(UInt64 instanceId)
        {
            ClientEquipInfo result = null;
            if (!clientEquipDict.TryGetValue(instanceId, out result))
            {
                result = null;
            }
            return result;
        }
        internal ClientEquipFragmentInfo GetClientEquipFragmentInfoById(int equipId)
        {
            foreach(var equip in clientEquipFragmentList)
            {
                if (equip.EquipId == equipId)
                {
                    return equip;
                }
            }
            return null;
        }
        /// <summary>
        /// Same mapping as SortCard for equipment, except that unlisted sort types fall back to the
        /// default comparer instead of leaving the list unsorted.
        /// </summary>
        internal void SortEquip(List<ClientEquipInfo> equipList, SortType sortType)
        {
            switch (sortType)
            {
                case SortType.Default:
                    equipList.Sort(SortComparisons.EquipSortByDefault);
                    break;
                case SortType.Type:
                    equipList.Sort(SortComparisons.EquipSortByType);
                    break;
                case SortType.Hp:
                    equipList.Sort(SortComparisons.EquipSortByHP);
                    break;
                case SortType.Star:
                    equipList.Sort(SortComparisons.EquipSortBySubStar);
                    break;
                case SortType.Level:
                    equipList.Sort(SortComparisons.EquipSortLevel);
                    break;
                case SortType.Attack:
                    equipList.Sort(SortComparisons.EquipSortByAttack);
                    break;
                case SortType.SubStarDec:
                    equipList.Sort(SortComparisons.EquipSortBySubStarDec);
                    break;
                default:
                    equipList.Sort(SortComparisons.EquipSortByDefault);
                    break;

            }
        }
        /// <summary>
        /// Applies the same combinable, then Star descending, then CurrCount descending order used
        /// for card fragments.
        /// </summary>
        internal void SortEquipFragment(List<ClientEquipFragmentInfo> _cachedEquipFragmentList, SortType sortType)
        {
            _cachedEquipFragmentList.Sort((p1, p2) => 
            {
                int result = 0;
                if (p1.IsCombineable())
                {
                    result = p2.IsCombineable() ? 0 : -1;
                }
                else
                {
                    result = p2.IsCombineable() ? 1 : 0;
                }
                if (result == 0)
                {
                    result = p1.Star < p2.Star ? 1 : p1.Star == p2.Star ? 0 : -1;
                }
                if (result == 0)
                {
                    result = p1.CurrCount < p2.CurrCount ? 1 : p1.CurrCount == p2.CurrCount ? 0 : -1;
                }
                return result;
            });
        }
        /// <summary>
        /// Builds the equipment catalogue the same way FillAllCardInfo builds the card one:
        /// BookSort -1 is excluded and the rest are sorted ascending by BookSort.
        /// </summary>
        internal void FillAllEquipInfo()
        {
            AllEquipInfoMap = LogicDataHelper.ConfigDataLoader.GetEquipMap();
            AllEquipInfoList = new List<ConfEquip>();
            foreach (KeyValuePair<int, ConfEquip> kvp in AllEquipInfoMap)
            {
                if (kvp.Value.BookSort != -1)
                {
                    AllEquipInfoList.Add(kvp.Value);
                }
            }
            AllEquipInfoList.Sort(delegate(ConfEquip elem1, ConfEquip elem2)
            {
                if (elem1.BookSort < elem2.BookSort) return -1;
                else if (elem1.BookSort > elem2.BookSort) return 1;
                return 0;
            });
        }
        #endregion

        #region 3. 缓存数据块 - 内功
        internal ClientKongfuInfo GetClientKongfuInfoById(UInt64 instanceId)
        {
            ClientKongfuInfo result = null;
            if (!clientKongfuDict.TryGetValue(instanceId, out result))
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Only SubStarDec has its own comparer; every other sort type uses the default kongfu
        /// order.
        /// </summary>
        internal void SortKongfu(List<ClientKongfuInfo> kongfuList, SortType sortType)
        {
            switch (sortType)
            {
                case SortType.Default:
                    kongfuList.Sort(SortComparisons.KongfuSortByDefault);
                    break;
                case SortType.SubStarDec:
                    kongfuList.Sort(SortComparisons.KongfuSortBySunstartDec);
                    break;
                default:
                    kongfuList.Sort(SortComparisons.KongfuSortByDefault);
                    break;

            }
        }
        /// <summary>
        /// Counts kongfu instances with this id that are not equipped, skipping exceptKongfu so
        /// that an instance can leave itself out of the count.
        /// </summary>
        public int GetUnEquipedKongfuCountById(int kongfuId, ClientKongfuInfo exceptKongfu = null)
        {
            int count = 0;
            foreach (var it in clientKongfuDict)
            {
                if (it.Value.KongfuId == kongfuId && !it.Value.IsEquiped() && it.Value != exceptKongfu)
                {
                    ++count;
                }
            }
            return count;
        }
        /// <summary>
        /// Returns true when a card slot other than exchangeSlot already holds a kongfu of the same
        /// SubType. The exchange slot is skipped because the kongfu in it is about to be replaced.
        /// An exchangeSlot outside the list range excludes no slot.
        /// </summary>
        public bool CheckKongfuType(ClientCardInfo card, ClientKongfuInfo kongfu, int exchangeSlot)
        {
            bool equiped = false;
            for (int j = 0; j < card.kongfuList.Count; ++j)
            {
                if (card.kongfuList[j] == null)
                    continue;
                if (j == exchangeSlot)
                {
                    continue;
                }
                if (card.kongfuList[j].ConfKongfuInfo.SubType == kongfu.ConfKongfuInfo.SubType)
                {
                    equiped = true;
                    break;
                }
            }
            return equiped;
        }
        /// <summary>
        /// Builds the kongfu catalogue with the same BookSort filter and ascending sort as the card
        /// and equipment catalogues.
        /// </summary>
        public void FillAllKongfuInfo()
        {
            AllKongfuInfoMap = LogicDataHelper.ConfigDataLoader.GetKongfuMap();
            AllKongfuInfoList = new List<ConfKongfu>();
            foreach (KeyValuePair<int, ConfKongfu> kvp in AllKongfuInfoMap)
            {
                if (kvp.Value.BookSort != -1)
                {
                    AllKongfuInfoList.Add(kvp.Value);
                }
            }
            AllKongfuInfoList.Sort(delegate(ConfKongfu elem1, ConfKongfu elem2)
            {
                if (elem1.BookSort < elem2.BookSort) return -1;
                else if (elem1.BookSort > elem2.BookSort) return 1;
                return 0;
            });
        }
        #endregion

        #region 道具碎片
        /// <summary>
        /// Returns how many of an item the player owns, according to the rules of each type. Types
        /// without a case, including CardFragment, return 0 here.
        /// </summary>
        public uint GetCountByTypeId(ItemType type, int itemId)
        {
            uint ret = 0;
            switch (type)
            {
                case ItemType.Item:
                    ret = GetItemCountById(itemId);
                    break;
                case ItemType.Equip:
                    // Every cached equipment instance with this EquipId is counted, whether it is
                    // equipped or not. Null entries are skipped.
                    foreach (var it in clientEquipDict)
                    {
                        if (it.Value != null && it.Value.EquipId == itemId)
                        {
                            ++ret;
                        }
                    }
                    break;
                case ItemType.EquipFragment:
                case ItemType.KongfuFragment:
                    // Fragment types return the fragment stack's CurrCount, not a number of
                    // instances.
                    ret = (uint)GetFragmentCount(type, itemId);
                    break;
                case ItemType.Kongfu:
                    // Kongfu counts only instances that are not equipped, unlike the equipment
                    // count above.
                    ret = (uint)GetUnEquipedKongfuCountById(itemId);
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Items are stacked, so the result is the Count of the single entry for this id, or 0 when
        /// there is none.
        /// </summary>
        public uint GetItemCountById(int itemId)
        {
            if (clientItemDict.ContainsKey(itemId))
            {
                return clientItemDict[itemId].Count;
            }
            return 0;
        }
        /// <summary>
        /// Dispatches to the list scan for the fragment kind. Any non-fragment type returns 0.
        /// </summary>
        public int GetFragmentCount(ItemType type, int id)
        {
            int ret = 0;
            switch (type)
            {
                case ItemType.EquipFragment:
                    ret = GetEquipFragmentCount(id);
                    break;
                case ItemType.KongfuFragment:
                    ret = GetKongfuFragmentCount(id);
                    break;
                case ItemType.CardFragment:
                    ret = GetCardFragmentCount(id);
                    break;
            }
            return ret;
        }
        public int GetEquipFragmentCount(int id)
        {
            foreach (var elem in clientEquipFragmentList)
            {
                if (elem.EquipId == id)
                {
                    return (int)elem.CurrCount;
                }
            }
            return 0;
        }
        public int GetKongfuFragmentCount(int id)
        {
            foreach (var elem in clientKongfuFragmentList)
            {
                if (elem.KongfuId == id)
                {
                    return elem.CurrCount;
                }
            }
            return 0;
        }
        public int GetCardFragmentCount(int id)
        {
            foreach (var elem in clientCardFragmentList)
            {
                if (elem.CardId == id)
                {
                    return (int)elem.CurrCount;
                }
            }
            return 0;
        }

        #endregion

        #region 道具
        /// <summary>
        /// Returns null when the item is not in the cache.
        /// </summary>
        public ClientItemInfo GetItemInfoById(int itemId)
        {
            if (clientItemDict.ContainsKey(itemId))
            {
                return clientItemDict[itemId];
            }
            return null;
        }
        /// <summary>
        /// Sorts items by config ID in descending order. The sortType argument is not consulted.
        /// </summary>
        internal void SortItem(List<ClientItemInfo> _cachedItemList, SortType sortType)
        {
            _cachedItemList.Sort((p1, p2) =>
            {
                int result = 0;
                result = p1.confItem.ID < p2.confItem.ID ? 1 : p1.confItem.ID == p2.confItem.ID ? 0 : -1;
                return result;
            });
        }
        #endregion

        #region 商店
        /// <summary>
        /// Compares only the day-of-month of the last list update with local DateTime.Now. A last
        /// update on the 5th and a current date of the 6th gives true, so the list should be
        /// requested again.
        /// </summary>
        public bool NeedSendPvpCreditShopListReq()
        {
            DateTime nowTime = DateTime.Now;
           
            return !(LastPvpCreditShopListUpdateTime.Day == nowTime.Day);
        }

        /// <summary>
        /// Uses the same day-of-month comparison as the PVP credit shop, applied to the card soul
        /// shop timestamp.
        /// </summary>
        public bool NeedSendCardSoulShopListReq()
        {
            DateTime nowTime = DateTime.Now;

            return !(LastCardSoulShopListUpdateTime.Day == nowTime.Day);
        }

        /// <summary>
        /// The refresh token is an ordinary item whose id is read from the configurable constant
        /// table, so the count comes from the item cache.
        /// </summary>
        public int GetCardSoulShopRefreshTokenCount()
        {
            return (int)GetItemCountById(LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MysteryShopRefreshItemId).Value);
        }

        /// <summary>
        /// Gold is needed only when there are no free refreshes left and no refresh tokens. Either
        /// one being non-zero gives false.
        /// </summary>
        public bool CheckCardSoulShopRefreshNeedGold()
        {
            if (CardSoulShopFreeRefreshCount != 0 || GetCardSoulShopRefreshTokenCount() != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True while the gold refreshes used are below the maximum. For example, 2 used out of 3
        /// gives true, and 3 out of 3 gives false.
        /// </summary>
        public bool CheckCardSoulShopGoldRefresh()
        {
            return CardSoulShopGoldRefreshCount < CardSoulShopGoldRefreshCountMax;
        }

        /// <summary>
        /// shopType 1 searches the PVP credit shop list and 2 the card soul shop list. Any other
        /// type, or an id not in that list, returns null.
        /// </summary>
        public ClientShopItemInfo GetShopItemById(int shopType, int shopItemId)
        {
            if (shopType == 1)//pvp
            {
                foreach (var item in PvpCreditShopItemList)
                {
                    if (item.ShopItemId == shopItemId)
                    {
                        return item;
                    }
                }
            }
            else if (shopType == 2)//卡魂
            {
                foreach (var item in CardSoulShopItemList)
                {
                    if (item.ShopItemId == shopItemId)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        #endregion

        #region VIP相关
        /// <summary>
        /// Follows three config lookups: the VIP privilege for the level, then the item named by
        /// VIPGiftBoxID, then the static box named by that item's UseParam. A null at either of the
        /// first two steps returns null.
        /// </summary>
        public ConfStaticBox GetVIPPrivilegeGiftBox(int vipLevel)
        {
            ConfVIPPrivilege confVipPrivilege = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(vipLevel);
            if (confVipPrivilege != null)
            {
                ConfItem confItem = LogicDataHelper.ConfigDataLoader.GetItemInfo(confVipPrivilege.VIPGiftBoxID);
                if (confItem != null)
                {
                    return LogicDataHelper.ConfigDataLoader.GetStaticBoxInfo(confItem.UseParam);
                }
            }

            return null;
        }

        /// <summary>
        /// Subtracts the total recharged amount from the threshold of the current VIP level and
        /// clamps the result at 0. For example, 500 - 320 gives 180, and 500 - 600 gives 0. The
        /// privilege lookup is not null-checked, so VIPLevel must have a config entry.
        /// </summary>
        public int GetNextVipLevelRechargeNum()
        {
            int num;

            ConfVIPPrivilege confVipPrivilege = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(VIPLevel);
            num = confVipPrivilege.LevelUpRechargeNum - MallRechargeNumTotal;
            if (num < 0)
            {
                num = 0;
            }

            return num;
        }

        /// <summary>
        /// 可以判断今天能不能领取！！！！！！！！！！！！！
        /// </summary>
        public ClientMallItemInfo GetVIPGiftBoxMallItem(int vipLevel)
        {
            // Returns the first mall gift entry whose ItemID equals the level's VIP gift box item,
            // or null when the level has no privilege config or no such mall entry.
            ConfVIPPrivilege confVipPrivilege = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(vipLevel);
            if (confVipPrivilege != null)
            {
                foreach (var item in MallGiftList)
                {
                    if (item.ItemID == confVipPrivilege.VIPGiftBoxID)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
        #endregion

        #region 充值相关

        /// <summary>
        /// A tier counts as a first recharge unless an entry with its ID is marked HasRecharged. An
        /// empty FirstRechargeInfoList therefore gives true for every tier.
        /// </summary>
        public bool IsRechargeInfoFirstRecharge(ConfMallRecharge confMallRechargeInfo)
        {
            bool isFirstRecharge = true;
            // 计算当前档是否是首充
            foreach (ProRechargeInfo info in FirstRechargeInfoList)
            {
                if (info.RechargeConfigId == confMallRechargeInfo.ID && info.HasRecharged)
                {
                    isFirstRecharge = false;
                }
            }

            return isFirstRecharge;
        }

        #endregion

        #region 上阵相关
        /// <summary>
        /// Builds a new PlayerBattleTeamInfo with the current team cards and start grids. The cards
        /// are the same objects held by this context, so later changes to a card are visible
        /// through both.
        /// </summary>
        public PlayerBattleTeamInfo GetPlayerBattleTeamInfo()
        {
            var ret = new PlayerBattleTeamInfo();

            foreach (var card in battleTeamCardList)
            {
                ret.CardInfoList.Add(card);
            }
            foreach (var grid in battleTeamGridList)
            {
                ret.ActorInitGridIndex.Add(grid);
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds a team from protocol slot data. The team is cleared first, and a new
        /// ClientCardInfo is created for each slot, with its slot index, equipment and kongfu.
        /// </summary>
        public static void InitTeamInfoFromSlotInfo(PlayerBattleTeamInfo team, List<ProBattleSlotInfo> slotInfoList)
        {
            team.CardInfoList.Clear();
            team.ActorInitGridIndex.Clear();

            foreach (var slotInfo in slotInfoList)
            {
                var card = new ClientCardInfo(slotInfo.Card.Card);
                ulong cardInstanceId = slotInfo.Card.Card.InstanceId;
                card.BattleTeamSlotIndex = (int)slotInfo.Index;

                var equipList = new List<ClientEquipInfo>();
                foreach (var equip in slotInfo.Card.Equip)
                {
                    // An equipment id of 0 adds a null placeholder instead of skipping, so each
                    // list position still matches its equipment slot. Kongfu below follows the
                    // same rule.
                    if (equip.EquipId != 0)
                    {
                        var newEquip = new ClientEquipInfo(equip);
                        equipList.Add(newEquip);
                    }
                    else
                    {
                        equipList.Add(null);
                    }
                }
                card.InitEquip(equipList);

                var kongfuList = new List<ClientKongfuInfo>();
                foreach (var kongfu in slotInfo.Card.Kongfu)
                {
                    if (kongfu.KongfuId != 0)
                    {
                        var newkongfu = new ClientKongfuInfo(kongfu);
                        kongfuList.Add(newkongfu);
                    }
                    else
                    {
                        kongfuList.Add(null);
                    }
                }
                card.InitKongfu(kongfuList);

                // Cached properties are recalculated only after equipment and kongfu are set, so
                // that they include those bonuses.
                card.RecalcChachedProperties();
                team.CardInfoList.Add(card);

                // Only fighting slots, those with an index below BattleTeamFightingCount, get a
                // start grid. ActorInitGridIndex can therefore be shorter than CardInfoList, and
                // its entries follow slot list order.
                if (card.BattleTeamSlotIndex < ConstDefine.BattleTeamFightingCount)
                {
                    team.ActorInitGridIndex.Add(new Vector2D()
                    {
                        X = slotInfo.Grid.X,
                        Y = slotInfo.Grid.Y
                    });
                }
            }
        }
        #endregion

        #region 关卡相关
        /// <summary>
        /// Returns null for an instance the player has no cached data for.
        /// </summary>
        public ClientPveInstanceInfo GetInstanceInfoById(int instanceId)
        {
            if (clientInstanceDict.ContainsKey(instanceId))
            {
                return clientInstanceDict[instanceId];
            }
            return null;
        }
        /// <summary>
        /// Finds the config instance that names instanceId as its unlock prerequisite and returns
        /// the player's data for it. A match the player has no data for is skipped and the scan
        /// continues; when nothing is found, the result is null.
        /// </summary>
        public ClientPveInstanceInfo GetNextInstanceInfo(int instanceId)
        {
            var instanceInfoMap = LogicDataHelper.ConfigDataLoader.GetPveInstanceInfoMap();
            foreach (var pair in instanceInfoMap)
            {
                if (pair.Value.UnlockInstanceId == instanceId)
                {
                    ClientPveInstanceInfo clientInfo = null;
                    if (clientInstanceDict.TryGetValue(pair.Value.InstanceId, out clientInfo))
                    {
                        return clientInfo;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Remaining refreshes equal the VIP level's allowed refreshes minus today's refreshes,
        /// clamped at 0. For example, 3 allowed and 1 used gives 2. Instance data is read through
        /// GameClient.instance.playerContext, and the VIP level comes from this object.
        /// </summary>
        public int GetPveLevelReleaseRefreshCount(int instanceId, InstanceDifficultType difficulty, int levelId)
        {
            var clientInstanceInfo = GameClient.instance.playerContext.GetInstanceInfoById(instanceId);
            var ClientPveInstanceDifficultInfo = clientInstanceInfo.GetDifficultInfo(difficulty.ToString());
            var clientLevelInfo = ClientPveInstanceDifficultInfo.GetLevelById(levelId);

            var vipConfig = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(VIPLevel);
            return vipConfig.InstanceChallengeRefreshCount > clientLevelInfo.RefreshCountToday ? (int)(vipConfig.InstanceChallengeRefreshCount - clientLevelInfo.RefreshCountToday) : 0;
        }

        /// <summary>
        /// The cost is the VIP cost table entry indexed by today's refresh count. The first refresh
        /// uses index 0 and the second uses index 1, so the count must stay below the table length.
        /// </summary>
        public int GetPveLevelRefreshCost(int instanceId, InstanceDifficultType difficulty, int levelId)
        {
            var clientInstanceInfo = GameClient.instance.playerContext.GetInstanceInfoById(instanceId);
            var ClientPveInstanceDifficultInfo = clientInstanceInfo.GetDifficultInfo(difficulty.ToString());
            var clientLevelInfo = ClientPveInstanceDifficultInfo.GetLevelById(levelId);

            var vipConfig = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(VIPLevel);

            return vipConfig.InstanceChallengeRefreshCost[(int)clientLevelInfo.RefreshCountToday];
        }

        /// <summary>
        /// Walks the difficulties and their levels in stored order and reports the first match.
        /// Both outputs are null when the instance is unknown or nothing matches.
        /// </summary>
        public void GetLastUnFinishedLevelInfo(int pveInstanceId, out ClientPveInstanceDifficultInfo difficultInfo, out ClientPveLevelInfo levelInfo)
        {
            ClientPveInstanceInfo instanceInfo = GetInstanceInfoById(pveInstanceId);
            if (instanceInfo == null)
            {
                difficultInfo = null;
                levelInfo = null;
                return;
            }
            foreach (var difficultInfoElem in instanceInfo.DifficultList)
            {
                foreach (var levelInfoElem in difficultInfoElem.LevelList)
                {
                    // The first unlocked, uncompleted level is the one to continue.
                    if (!levelInfoElem.IsCompleted && !levelInfoElem.IsLock)
                    {
                        difficultInfo = difficultInfoElem;
                        levelInfo = levelInfoElem;
                        return;
                    }
                    else if (
                        levelInfoElem.IsCompleted &&
                        difficultInfoElem.GetNextLevelById(levelInfoElem.LevelId) == null &&
                        difficultInfoElem.diffcultType == InstanceDifficultType.Easy &&
                        !instanceInfo.DifficultHardInfo.LevelList[0].IsCompleted)
                    {
                        // The final Easy level is returned when it is completed but the first Hard
                        // level is not, so play continues at the end of Easy instead of reporting
                        // no level.
                        difficultInfo = difficultInfoElem;
                        levelInfo = levelInfoElem;
                        return;
                    }
                }
            }
            difficultInfo = null;
            levelInfo = null;
        }

        /// <summary>
        /// Returns the completed instance that comes right before the first uncompleted one in
        /// sorted order, or the last instance when it is completed. For completion states [done,
        /// done, not], index 1 is returned. An empty list gives null.
        /// </summary>
        public ClientPveInstanceInfo GetLastFinishedInstanceInfo()
        {
            List<ClientPveInstanceInfo> instanceInfoList = new List<ClientPveInstanceInfo>();
            GetSortedClientInstanceList(instanceInfoList);

            for (int i = 0; i < instanceInfoList.Count; ++i)
            {
                ClientPveInstanceInfo eachInstanceInfo = instanceInfoList[i];
                // Every instance except the last is judged against its successor; the last one has
                // no successor, so only its own completion counts.
                if (i < instanceInfoList.Count - 1)
                {
                    ClientPveInstanceInfo nextInstanceInfo = instanceInfoList[i + 1];
                    if (eachInstanceInfo.IsCompleted && !nextInstanceInfo.IsCompleted)
                    {
                        return eachInstanceInfo;
                    }
                }
                else
                {
                    if (eachInstanceInfo.IsCompleted)
                    {
                        return eachInstanceInfo;
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Stores the id in PlayerPrefs under a fixed key, so that it survives a restart until
        /// DeleteNextUnlockInstanceInfo removes it.
        /// </summary>
        public void SaveNextUnlockInstanceInfo(int instanceId)
        {
            PlayerPrefs.SetInt("NeedUnlockEffectPveInstanceId", instanceId);
        }

        public int ReadNextUnlockInstanceInfo()
        {
            // Returns -1 when nothing has been saved.
            return PlayerPrefs.GetInt("NeedUnlockEffectPveInstanceId", -1);
        }

        public void DeleteNextUnlockInstanceInfo()
        {
            PlayerPrefs.DeleteKey("NeedUnlockEffectPveInstanceId");
        }

        #endregion

        #region 竞技场

        /// <summary>
        /// Appends every arena reward entry in the map's enumeration order. The list is not cleared
        /// first, so each call adds the entries again.
        /// </summary>
        protected void FillArenaRewardData()
        {
            var arenaReward = LogicDataHelper.ConfigDataLoader.GetArenaRewardMap();
            foreach (var elem in arenaReward)
            {
                ArenaRewardData.Add(elem.Value);
            }
        }

        /// <summary>
        /// Binary search that requires ArenaRewardData to be ordered by ascending RankMin with
        /// ranges that do not overlap. With [1,1], [2,10] and [11,50], rank 7 checks mid 1, finds
        /// [2,10] and returns it. A rank in no range returns null.
        /// </summary>
        public ConfArenaReward GetArenaRewardByRank(int rank)
        {
            if (ArenaRewardData.Count == 0)
            {
                return null;
            }
            int min = 0;
            int max = ArenaRewardData.Count - 1;
            while (min <= max)
            {
                int mid = (min + max) / 2;
                var reward = ArenaRewardData[mid];
                if (rank >= reward.RankMin && rank <= reward.RankMax)
                {
                    return reward;
                }
                else if (rank < reward.RankMin)
                {
                    max = mid - 1;
                }
                else
                {
                    min = mid + 1;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the reward range just above the current one by searching for RankMin - 1. With
        /// [1,1] and [2,10], rank 7 leads to rank 1 and returns [1,1]. A current range starting at
        /// 1 searches for rank 0, which gives null unless some range covers 0.
        /// </summary>
        public ConfArenaReward GetNextRankArenaReward()
        {
            var reward = GetArenaRewardByRank(currentArenaRank);
            if (reward != null)
            {
                return GetArenaRewardByRank(reward.RankMin - 1);
            }
            return null;
        }
        #endregion
    }
}
