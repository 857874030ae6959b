/*
 * Runs the paged collection book, listing every card, kongfu and equip entry in the player context
 * and marking those whose id is missing from the owned-id lists as locked. One of the three Setup
 * methods must run first: it stores the owned-id lists and picks the tab and page indices, which
 * are nullable and cast to int when rendering. Loading gathers icon sprites, then
 * OnLoadResComplete pushes the layer, finds the controller, wires its events and draws the current
 * tab. Tab clicks, page drags and item clicks all pass through the same running and input-block
 * checks, and each tab keeps its own page index, clamped on every render.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Object = UnityEngine.Object;


using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Tasks;

namespace Quaterex.ProjectM.Tasks
{
    public class BookUITask : UITaskBaseWithLoading
    {
        /// <summary>
        /// Page size used both to count pages and to slice a type's full list into one page.
        /// </summary>
        const int _bookItemCountPerPage = 18;

        /// <summary>
        /// Each tab has its own page index, so switching tabs returns to where that tab was left.
        /// Null marks an index not set yet; two of the setups only fill null indices with 0 and
        /// keep any value already held.
        /// </summary>
        int? _currCardPageIndex = null;
        int? _currKongfuPageIndex = null;
        int? _currEquipPageIndex = null;
        /// <summary>
        /// Stays Invalid until a setup picks a tab; in that state the render switch draws no items.
        /// </summary>
        ItemType _bookItemType = ItemType.Invalid;

        /// <summary>
        /// Owned ids per type, stored by reference rather than copied; an entry counts as unlocked
        /// only if its id is in the matching list, and the list's length is shown as the owned
        /// count.
        /// </summary>
        List<int> _bookCardItemList = null;
        List<int> _bookKongfuItemList = null;
        List<int> _bookEquipItemList = null;

        /// <summary>
        /// Null until OnLoadResComplete finds the controller under the layer, which also decides
        /// whether events still need wiring.
        /// </summary>
        protected BookUIController _baseController
        {
            get { return _uiCtrl as  BookUIController; }
            set { _uiCtrl = value; }
        }

		public BookUITask() :
            base (typeof (BookUITask).Name)
		{
		}

        /// <summary>
        /// Keeps the previous tab and pages and only fills in defaults that are unset; the card
        /// detail screen's return callback uses this to come back to the book.
        /// </summary>
        public void SetupForStartForOldUIState(List<int> bookCardItemList, List<int> bookKongfuItemList, List<int> bookEquipItemList)
        {
            _bookCardItemList = bookCardItemList;
            _bookEquipItemList = bookEquipItemList;
            _bookKongfuItemList = bookKongfuItemList;

            if (_bookItemType == ItemType.Invalid)
                _bookItemType = ItemType.Card;
            if (_currCardPageIndex == null)
                _currCardPageIndex = 0;
            if (_currEquipPageIndex == null)
                _currEquipPageIndex = 0;
            if (_currKongfuPageIndex == null)
                _currKongfuPageIndex = 0;
        }

        /// <summary>
        /// Forces the card tab and page 0 on every tab, whatever was shown before.
        /// </summary>
        public void SetupForStartForReInitState(List<int> bookCardItemList, List<int> bookKongfuItemList, List<int> bookEquipItemList)
        {
            _bookCardItemList = bookCardItemList;
            _bookEquipItemList = bookEquipItemList;
            _bookKongfuItemList = bookKongfuItemList;

            _bookItemType = ItemType.Card;
            _currCardPageIndex = 0;
            _currEquipPageIndex = 0;
            _currKongfuPageIndex = 0;
        }

        /// <summary>
        /// Opens on the requested tab while keeping any page indices already set.
        /// </summary>
        public void SetupForStartForGivenType(List<int> bookCardItemList, List<int> bookKongfuItemList, List<int> bookEquipItemList, ItemType itemType)
        {
            _bookCardItemList = bookCardItemList;
            _bookEquipItemList = bookEquipItemList;
            _bookKongfuItemList = bookKongfuItemList;

            _bookItemType = itemType;
            if (_currCardPageIndex == null)
                _currCardPageIndex = 0;
            if (_currEquipPageIndex == null)
                _currEquipPageIndex = 0;
            if (_currKongfuPageIndex == null)
                _currKongfuPageIndex = 0;
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sm = SceneManager.instance;

            // Looks the layer up by name and creates it from the resource path if absent; the
            // finish callback is added to the layer's events so loading can continue.
            _uiLayer = sm.FindOrCreateLayer(
                   "BookUIPrefab",
                   ScreenLayerType.UI,
                   ResourcePathHelper.GetResPath("BookUIPrefab")
                );
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void UpdateDynamicDataCacheImpl()
        {
            // empty operation
        }

        /// <summary>
        /// Gathers each icon path the book may show across all three types so the sprites load
        /// before any page is drawn. Entries with no icon are skipped.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            PlayerContext pc = GameClient.instance.playerContext;

            // sprites of card
            foreach (var cardInfo in pc.AllCardInfoList)
            {
                // Card icons come from the picture config, not the card itself; a card with no
                // picture config or an empty icon path adds nothing.
                ConfCardPictureInfo config = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
                if (config == null || string.IsNullOrEmpty(config.BookIconRes))
                    continue;

                // Dictionary.Add throws on a repeated key, and several entries can share one icon
                // path, so each path is added once.
                if (!spriteDict.ContainsKey(config.BookIconRes))
                    spriteDict.Add(config.BookIconRes, new SpriteInfo(config.BookIconRes));
            }

            // sprites of kongfuinfo
            foreach (var kongfuInfo in pc.AllKongfuInfoList)
            {
                if (string.IsNullOrEmpty(kongfuInfo.IconRes))
                    continue;

                if (!spriteDict.ContainsKey(kongfuInfo.IconRes))
                    spriteDict.Add(kongfuInfo.IconRes, new SpriteInfo(kongfuInfo.IconRes));
            }

            // sprites of equipinfo
            foreach (var equipInfo in pc.AllEquipInfoList)
            {
                if (string.IsNullOrEmpty(equipInfo.IconRes))
                    continue;

                if (!spriteDict.ContainsKey(equipInfo.IconRes))
                    spriteDict.Add(equipInfo.IconRes, new SpriteInfo(equipInfo.IconRes));
            }
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("BookUITask::OnLoadResComplete");
            SceneManager sm = SceneManager.instance;
            // The layer is pushed before the controller is searched for, so the view is on the
            // stack when it is filled.
            sm.PushStack(_uiLayer);
            
            // Event wiring runs only while no controller is held, so a later load completion on
            // this task does not add the handlers a second time.
            if (_baseController == null)
            {
                BookUIController[] ctrls = _uiLayer.GetComponentsInChildren<BookUIController>(true);
                if (ctrls.Length == 0)
                {
                    // A prefab with no BookUIController under it cannot be shown, so loading stops
                    // with an exception here.
                    throw new Exception("BookUIController can not find");
                }
                _baseController = ctrls[0];
                _baseController.eventOnCardTabClick += OnCardTabClick;
                _baseController.eventOnKongfuTabClick += OnKongfuTabClick;
                _baseController.eventOnEquipTabClick += OnEquipTabClick;
                _baseController.eventOnMainUIButtonClick += OnUIMainUIButtonClick;
                _baseController.eventOnReturnButtonClick += OnReturnButtonClick;
                _baseController.eventOnBookChangePage += OnBookBackgroundDrag;
            }
            
            UpdateDynamicDataToView();
            // Input is unblocked only after the view holds data; until then every handler returns
            // early on its _blockUIInput check.
            UnblockUIInput();
        }

        void UpdateCardDataToView(int pageIndex)
        {
            // Clamps the requested page into range and stores it. With 40 cards there are 3 pages,
            // so a request for page 5 becomes 2 and a request for -1 becomes 0.
            int pageMaxCount = GetPageMaxCountByType(ItemType.Card);
            if (pageIndex >= pageMaxCount)
                _currCardPageIndex = pageMaxCount - 1;
            else if (pageIndex < 0)
                _currCardPageIndex = 0;
            else
                _currCardPageIndex = pageIndex;

            // Renders the clamped page's slice, with the shared sprite cache and the item click
            // handler for each slot.
            _baseController.UpdateBookCardItems(GetBookItemListByPageIndex(ItemType.Card, (int)_currCardPageIndex), (int)_currCardPageIndex, _spriteDict, OnBookItemClick);
            // Owned count is the owned-id list's length, shown against the total number of card
            // entries.
            _baseController.SetItemNumInfo(GetCurrHaveCountByType(ItemType.Card), GameClient.instance.playerContext.AllCardInfoList.Count);
        }

        /// <summary>
        /// Same clamp-then-render steps as the card tab, but over the kongfu list and its page
        /// index.
        /// </summary>
        void UpdateKongfuDataToView(int pageIndex)
        {
            int pageMaxCount = GetPageMaxCountByType(ItemType.Kongfu);
            if (pageIndex >= pageMaxCount)
                _currKongfuPageIndex = pageMaxCount - 1;
            else if (pageIndex < 0)
                _currKongfuPageIndex = 0;
            else
                _currKongfuPageIndex = pageIndex;

            _baseController.UpdateBookCardItems(GetBookItemListByPageIndex(ItemType.Kongfu, (int)_currKongfuPageIndex), (int)_currKongfuPageIndex, _spriteDict, OnBookItemClick);
            _baseController.SetItemNumInfo(GetCurrHaveCountByType(ItemType.Kongfu), GameClient.instance.playerContext.AllKongfuInfoList.Count);
        }

        /// <summary>
        /// Same clamp-then-render steps as the card tab, but over the equip list and its page
        /// index.
        /// </summary>
        void UpdateEquipDataToView(int pageIndex)
        {
            int pageMaxCount = GetPageMaxCountByType(ItemType.Equip);
            if (pageIndex >= pageMaxCount)
                _currEquipPageIndex = pageMaxCount - 1;
            else if (pageIndex < 0)
                _currEquipPageIndex = 0;
            else
                _currEquipPageIndex = pageIndex;

            _baseController.UpdateBookCardItems(GetBookItemListByPageIndex(ItemType.Equip, (int)_currEquipPageIndex), (int)_currEquipPageIndex, _spriteDict, OnBookItemClick);
            _baseController.SetItemNumInfo(GetCurrHaveCountByType(ItemType.Equip), GameClient.instance.playerContext.AllEquipInfoList.Count);
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // Page dots are rebuilt for the current tab's page count before its page is drawn.
            _baseController.PageRoot.InitPagePointGroup(GetPageMaxCountByType(_bookItemType));
            _baseController.SetTabSelectedMode(_bookItemType);
            switch (_bookItemType)
            {
                case ItemType.Card:
                    // Casting the nullable index requires a setup to have run; a null index would
                    // throw here.
                    UpdateCardDataToView((int)_currCardPageIndex);
                    break;
                case ItemType.Kongfu:
                    UpdateKongfuDataToView((int)_currKongfuPageIndex);
                    break;
                case ItemType.Equip:
                    UpdateEquipDataToView((int)_currEquipPageIndex);
                    break;
                default:
                    break;
            }
        }

        int GetPageMaxCountByType(ItemType itemType)
        {
            int allDataCount = 0;
            switch (itemType)
            {
                case ItemType.Card:
                    allDataCount = GameClient.instance.playerContext.AllCardInfoList.Count;
                    break;
                case ItemType.Kongfu:
                    allDataCount = GameClient.instance.playerContext.AllKongfuInfoList.Count;
                    break;
                case ItemType.Equip:
                    allDataCount = GameClient.instance.playerContext.AllEquipInfoList.Count;
                    break;
                default:
                    break;
            }

            // Ceiling division: 40 entries give 40 / 18 = 2 plus 1 for the remainder of 4, so 3
            // pages; 36 entries give exactly 2.
            int maxPageCount = 
                allDataCount / _bookItemCountPerPage
                + ((allDataCount % _bookItemCountPerPage == 0) ? 0 : 1);
            return maxPageCount;
        }

        List<BookUIController.BookItemInfo> GetBookItemListByPageIndex(ItemType itemType, int pageIndex)
        {
            List<BookUIController.BookItemInfo> itemList = new List<BookUIController.BookItemInfo>();
            switch (itemType)
            {
                case ItemType.Card:
                    {
                        // Page slice bounds: page 2 of 40 cards starts at 36 and ends at
                        // Math.Min(54, 40) = 40, giving 4 items on the last page.
                        int pageStartPos = pageIndex * _bookItemCountPerPage;
                        int pageEndPos = Math.Min(pageStartPos + _bookItemCountPerPage, GameClient.instance.playerContext.AllCardInfoList.Count);
                        for (int i = pageStartPos;i <pageEndPos;++i)
                        {
                            ConfCardInfo card = GameClient.instance.playerContext.AllCardInfoList[i];
                            BookUIController.BookItemInfo info = new BookUIController.BookItemInfo();
                            info.ItemId = card.CardId;
                            info.ItemName = card.CharacterName;
                            info.ItemType = ItemType.Card;
                            // As in the sprite collection step, a card whose picture config is
                            // missing gets no icon path.
                            ConfCardPictureInfo pictureConfig = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(card.CardPictureId);
                            info.BookIconPath = pictureConfig != null ? pictureConfig.BookIconRes : string.Empty;
                            // Locked unless the card id appears in the owned list; the search is
                            // linear per item, so a page costs up to 18 scans of that list.
                            info.IsLocked = !_bookCardItemList.Exists(elem => elem == card.CardId);
                            itemList.Add(info);
                        }
                    }
                    break;
                case ItemType.Kongfu:
                    {
                        int pageStartPos = pageIndex * _bookItemCountPerPage;
                        int pageEndPos = Math.Min(pageStartPos + _bookItemCountPerPage, GameClient.instance.playerContext.AllKongfuInfoList.Count);
                        for (int i = pageStartPos;i <pageEndPos;++i)
                        {
                            ConfKongfu kongfu = GameClient.instance.playerContext.AllKongfuInfoList[i];
                            BookUIController.BookItemInfo info = new BookUIController.BookItemInfo();
                            info.ItemId = kongfu.ID;
                            info.ItemName = kongfu.Name;
                            info.ItemType = ItemType.Kongfu;
                            // Kongfu entries carry their own icon path, unlike cards, which go
                            // through the picture config.
                            info.BookIconPath = kongfu.IconRes;
                            info.IsLocked = !_bookKongfuItemList.Exists(elem => elem == kongfu.ID);
                            itemList.Add(info);
                        }
                    }
                    break;
                case ItemType.Equip:
                    {
                        int pageStartPos = pageIndex * _bookItemCountPerPage;
                        int pageEndPos = Math.Min(pageStartPos + _bookItemCountPerPage, GameClient.instance.playerContext.AllEquipInfoList.Count);
                        for (int i = pageStartPos;i <pageEndPos;++i)
                        {
                            ConfEquip equip = GameClient.instance.playerContext.AllEquipInfoList[i];
                            BookUIController.BookItemInfo info = new BookUIController.BookItemInfo();
                            info.ItemId = equip.ID;
                            info.ItemName = equip.Name;
                            info.ItemType = ItemType.Equip;
                            // Equip icons likewise come straight from the entry.
                            info.BookIconPath = equip.IconRes;
                            info.IsLocked = !_bookEquipItemList.Exists(elem => elem == equip.ID);
                            itemList.Add(info);
                        }
                    }
                    break;
                default:
                    break;
            }

            return itemList;
        }

        /// <summary>
        /// An Invalid type falls through to 0.
        /// </summary>
        int GetCurrHaveCountByType(ItemType itemType)
        {
            int count = 0;
            switch (itemType)
            {
                case ItemType.Card:
                    count = _bookCardItemList.Count;
                    break;
                case ItemType.Kongfu:
                    count = _bookKongfuItemList.Count;
                    break;
                case ItemType.Equip:
                    count = _bookEquipItemList.Count;
                    break;
                default:
                    break;
            }

            return count;
        }

        /// <summary>
        /// Both flags are false, so this task reports no need to reload dynamic resources or
        /// refresh the data cache.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return false;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return false;
        }

        void OnCardTabClick()
        {
            // Every handler first drops input unless the task is running and input is not blocked,
            // so clicks during loading or pause do nothing.
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Order per tab click: record the tab, highlight it, rebuild page dots for its count,
            // then draw its remembered page.
            _bookItemType = ItemType.Card;
            _baseController.SetTabSelectedMode(ItemType.Card);
            _baseController.PageRoot.InitPagePointGroup(GetPageMaxCountByType(ItemType.Card));
            UpdateCardDataToView((int)_currCardPageIndex);
        }

        void OnKongfuTabClick()
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            _bookItemType = ItemType.Kongfu;
            _baseController.SetTabSelectedMode(ItemType.Kongfu);
            _baseController.PageRoot.InitPagePointGroup(GetPageMaxCountByType(ItemType.Kongfu));
            UpdateKongfuDataToView((int)_currKongfuPageIndex);
        }

        void OnEquipTabClick()
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            _bookItemType = ItemType.Equip;
            _baseController.SetTabSelectedMode(ItemType.Equip);
            _baseController.PageRoot.InitPagePointGroup(GetPageMaxCountByType(ItemType.Equip));
            UpdateEquipDataToView((int)_currEquipPageIndex);
        }

        void OnBookItemClick(ItemType itemType, int itemId, bool isLocked)
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("PageButton");
            
            // A locked entry only shows the locked tip, with 2 as the second argument, and opens
            // no detail screen.
            if (isLocked)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BookItemLocked", "BookItemLocked").Value, 2);
                return;
            }

            switch (itemType)
            {
                case ItemType.Card:
                    {
                        // Only the card path pauses this task before starting the detail screen.
                        // The card detail receives a callback that starts BookUITask again with
                        // the old-state setup and the same owned-id lists.
                        Pause();
                        ConfCardInfo cardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(itemId);
                        UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, (task) =>
                        {
                            task.SetupOnStart(cardInfo, string.Empty, () =>
                            {
                                UITaskManager.Instance.StartUITask<BookUITask>(typeof(BookUITask).Name, (returnTask) =>
                                {
                                    returnTask.SetupForStartForOldUIState(_bookCardItemList, _bookKongfuItemList, _bookEquipItemList);
                                });
                            }, null);
                        });
                    }
                    break;
                case ItemType.Kongfu:
                    {
                        // Kongfu and equip details open in one shared detail task, without pausing
                        // the book first.
                        ConfKongfu kongfuInfo = LogicDataHelper.ConfigDataLoader.GetKongfuInfo(itemId);
                        UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, (task) =>
                        {
                            task.SetupForStart(kongfuInfo, string.Empty);
                        });
                    }
                    break;
                case ItemType.Equip:
                    {
                        ConfEquip equipInfo = LogicDataHelper.ConfigDataLoader.GetEquipInfo(itemId);
                        UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, (task) =>
                        {
                            task.SetupForStart(equipInfo, string.Empty);
                        });
                    }
                    break;
                default:
                    break;
            }
        }

        void OnReturnButtonClick()
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");
            // Pauses the book and starts the main scene task, passing true to its setup.
            Pause();
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, (task) =>
                {
                    task.SetupForStart(true);
                });
        }

        /// <summary>
        /// pageCount is a relative step added to the current tab's page, then clamped by the update
        /// method; on the last of 3 pages, a step of +1 stays on page index 2.
        /// </summary>
        void OnBookBackgroundDrag(int pageCount)
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("HandbookButton");

            switch (_bookItemType)
            {
                case ItemType.Card:
                    UpdateCardDataToView((int)_currCardPageIndex + pageCount);
                    break;
                case ItemType.Kongfu:
                    UpdateKongfuDataToView((int)_currKongfuPageIndex + pageCount);
                    break;
                case ItemType.Equip:
                    UpdateEquipDataToView((int)_currEquipPageIndex + pageCount);
                    break;
                default:
                    break;
            }
        }
    }
}
