/*
 * Drives a two-tab screen for one kongfu: enhancing it by using up other kongfus, and reforming it
 * with items and kongfus. SetupForStart stores the target and an optional return action.
 * OnLoadResComplete finds the three controllers, wires the button events and pushes the first
 * view. UpdateDynamicDataCacheImpl rebuilds the candidate list and icon-name tables, which
 * CollectAllSpriteForLoadDynamicRes hands over for loading; the view updates read the sprites back
 * from _spriteDict by those names. Selection handlers keep the chosen cost set, cost and success
 * chance in step, and both request buttons block input while their request runs.
 */
namespace Quaterex.ProjectM.Tasks
{
    using Quaterex.ProjectM.ClientLogicData;
    using Quaterex.ProjectM.CommonUtility;
    using Quaterex.ProjectM.Config;
    using Quaterex.ProjectM.Core;
    using Quaterex.ProjectM.LogicData;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public partial class KongfuReformEnhanceUITask : UITaskBase
    {
        /// <summary>
        /// The kongfu being enhanced or reformed, set by SetupForStart. It must be non-null before
        /// the cache is built, because UpdateDynamicDataCacheImpl reads its config straight away.
        /// </summary>
        private ClientKongfuInfo _kongfuInfo;
        /// <summary>
        /// Icon resource name of the target, or null when its IconRes is empty; the view updates
        /// use it as a key into _spriteDict only when it is not null.
        /// </summary>
        private string _kongfuInfoSprite;
        /// <summary>
        /// Result of the most recent CalcEnhanceCostMoney call; OnEnhanceButtonClick compares this
        /// cached value, not a fresh one, with the player's game money.
        /// </summary>
        private int _enhanceCostMoney;
        /// <summary>
        /// Written at the end of each UpdateKongfuReformDataToView; OnReformButtonClick refuses to
        /// send a reform request while it is false.
        /// </summary>
        private bool _hasEnoughItemAndKongfu;
        private KongfuEnhanceUIController _enhanceController;
        private KongfuReformUIController _reformController;
        /// <summary>
        /// Optional; while it is null the return button plays its sound and does nothing else.
        /// </summary>
        private System.Action _returnAction;
        /// <summary>
        /// Unequipped kongfus other than the target, ordered by LoadEnhanceSelectionKongfuList;
        /// these are the candidates that can be spent on enhancement.
        /// </summary>
        private List<ClientKongfuInfo> _enhanceSelectionKongfuList = new List<ClientKongfuInfo>();
        /// <summary>
        /// Maps a candidate's config kongfu ID to its icon name, so several owned copies of the
        /// same config share one entry.
        /// </summary>
        private Dictionary<int, string> _enhanceSelectionKongfuSpriteDic = new Dictionary<int, string>();
        private Dictionary<int, string> _enhanceNeedItemSpriteDic = new Dictionary<int, string>();
        private Dictionary<int, string> _enhanceNeedKongfuSpriteDic = new Dictionary<int, string>();
        /// <summary>
        /// The chosen cost kongfus; being a set, adding an instance that is already chosen changes
        /// nothing, so no kongfu is counted twice in cost or chance.
        /// </summary>
        private HashSet<ClientKongfuInfo> _enhanceSelectedCostKongfuList = new HashSet<ClientKongfuInfo>();

        public KongfuReformEnhanceUITask() : base(typeof(KongfuReformEnhanceUITask).Name)
        {
        }

        /// <summary>
        /// Sums TotalExp plus EnhanceProvideExp over the chosen kongfus and returns that sum as a
        /// percentage of the exp the next enhancement needs, capped at 100; with no need value it
        /// returns 0. Example: chosen kongfus giving 300 and 200 against a need of 1000 give 50.0;
        /// a total of 1500 would give 150, which is capped to 100.
        /// </summary>
        private double CalcEnhanceSuccessProbability()
        {
            int num = 0;
            foreach (ClientKongfuInfo info in this._enhanceSelectedCostKongfuList)
            {
                num += (int) (info.TotalExp + info.EnhanceProvideExp);
            }
            uint? currentEnhanceNeedExp = this._kongfuInfo.GetCurrentEnhanceNeedExp();
            return ((currentEnhanceNeedExp == null) ? 0.0 : Math.Min(((num * 1.0) / ((double) currentEnhanceNeedExp.Value)) * 100.0, 100.0));
        }

        /// <summary>
        /// Uses the same exp total as the success chance, multiplies it by a configured ratio and
        /// divides by 10000 with integer truncation, storing the result in _enhanceCostMoney as
        /// well as returning it. Example: exp 500 with a ratio of 2000 costs 500*2000/10000 = 100;
        /// exp 3 with the same ratio gives 6000/10000 = 0.
        /// </summary>
        private int CalcEnhanceCostMoney()
        {
            int num = 0;
            foreach (ClientKongfuInfo info in this._enhanceSelectedCostKongfuList)
            {
                num += (int) (info.TotalExp + info.EnhanceProvideExp);
            }
            this._enhanceCostMoney = (num * LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.KongfuEnhanceGameMoneyRatio).Value) / 0x2710;
            return this._enhanceCostMoney;
        }

        /// <summary>
        /// Adds every icon name the view will need (the target's plus the three tables) to the load
        /// request. The ContainsKey checks matter because Dictionary.Add throws on a duplicate key,
        /// and one icon name can appear in several tables.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            if ((this._kongfuInfoSprite != null) && !spriteDict.ContainsKey(this._kongfuInfoSprite))
            {
                spriteDict.Add(this._kongfuInfoSprite, new SpriteInfo(this._kongfuInfoSprite));
            }
            foreach (KeyValuePair<int, string> pair in this._enhanceNeedKongfuSpriteDic)
            {
                if (!spriteDict.ContainsKey(pair.Value))
                {
                    spriteDict.Add(pair.Value, new SpriteInfo(pair.Value));
                }
            }
            foreach (KeyValuePair<int, string> pair2 in this._enhanceNeedItemSpriteDic)
            {
                if (!spriteDict.ContainsKey(pair2.Value))
                {
                    spriteDict.Add(pair2.Value, new SpriteInfo(pair2.Value));
                }
            }
            foreach (KeyValuePair<int, string> pair3 in this._enhanceSelectionKongfuSpriteDic)
            {
                if (!spriteDict.ContainsKey(pair3.Value))
                {
                    spriteDict.Add(pair3.Value, new SpriteInfo(pair3.Value));
                }
            }
        }

        /// <summary>
        /// Appends rather than replaces, so callers clear the list first, as
        /// UpdateDynamicDataCacheImpl does. The target is left out by reference comparison.
        /// </summary>
        private void LoadEnhanceSelectionKongfuList()
        {
            foreach (KeyValuePair<ulong, ClientKongfuInfo> pair in GameClient.instance.playerContext.clientKongfuDict)
            {
                if (!pair.Value.IsEquiped() && (pair.Value != this._kongfuInfo))
                {
                    this._enhanceSelectionKongfuList.Add(pair.Value);
                }
            }
            // Ascending by Star, then by EnhanceLevel. Example: (star 3, level 2) comes before
            // (star 3, level 5), which comes before (star 4, level 0). List.Sort is unstable, so
            // entries that tie on both keys have no fixed order.
            this._enhanceSelectionKongfuList.Sort(delegate (ClientKongfuInfo elem1, ClientKongfuInfo elem2) {
                int star = elem1.ConfKongfuInfo.Star;
                int num2 = elem2.ConfKongfuInfo.Star;
                uint enhanceLevel = elem1.EnhanceLevel;
                uint num4 = elem2.EnhanceLevel;
                if (star < num2)
                {
                    return -1;
                }
                if (star > num2)
                {
                    return 1;
                }
                if (enhanceLevel < num4)
                {
                    return -1;
                }
                if (enhanceLevel > num4)
                {
                    return 1;
                }
                return 0;
            });
        }

        /// <summary>
        /// Controllers are looked up only while their field is null, so a later call reuses them.
        /// OnStop nulls them, which makes the next load look them up and wire the events again. A
        /// missing controller throws before any view update is attempted.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            Debug.Log("KongfuReformEnhanceUITask::OnLoadResComplete");
            // The layer is pushed before the view is filled and input is unblocked at the very
            // end, so no click is handled while the controllers are still partly set up.
            SceneManager.instance.PushStack(this._uiLayer);
            if (this._baseController == null)
            {
                KongfuReformEnhanceBaseUIController[] componentsInChildren = this._uiLayer.GetComponentsInChildren<KongfuReformEnhanceBaseUIController>(true);
                if (componentsInChildren.Length == 0)
                {
                    throw new Exception("KongfuReformEnhanceBaseUIController can not find");
                }
                this._baseController = componentsInChildren[0];
                // The seven button events are subscribed only inside this null branch, so reusing
                // a found controller never stacks a second set of handlers.
                this._baseController.eventOnAutoAddButtonClick += new System.Action(this.OnAutoAddButtonClick);
                this._baseController.eventOnEnhanceButtonClick += new System.Action(this.OnEnhanceButtonClick);
                this._baseController.eventOnEnhanceTabClick += new System.Action(this.OnEnhanceTabClick);
                this._baseController.eventOnMainUIButtonClick += new System.Action(this.OnUIMainUIButtonClick);
                this._baseController.eventOnReformTabClick += new System.Action(this.OnReformTabClick);
                this._baseController.eventOnReturnButtonClick += new System.Action(this.OnReturnButtonClick);
                this._baseController.eventOnReformButtonClick += new System.Action(this.OnReformButtonClick);
            }
            if (this._enhanceController == null)
            {
                KongfuEnhanceUIController[] controllerArray2 = this._uiLayer.GetComponentsInChildren<KongfuEnhanceUIController>(true);
                if (controllerArray2.Length == 0)
                {
                    throw new Exception("KongfuEnhanceUIController can not find");
                }
                this._enhanceController = controllerArray2[0];
            }
            if (this._reformController == null)
            {
                KongfuReformUIController[] controllerArray3 = this._uiLayer.GetComponentsInChildren<KongfuReformUIController>(true);
                if (controllerArray3.Length == 0)
                {
                    throw new Exception("KongfuReformUIController can not find");
                }
                this._reformController = controllerArray3[0];
            }
            // An empty parameter skips the cache refresh and selects the enhance tab, which is how
            // the screen first opens.
            this.UpdateDynamicDataToView(string.Empty);
            this.UnblockUIInput();
        }

        /// <summary>
        /// Fills only the free slots. Example: with a maximum of 5 and 2 already chosen, the
        /// controller is asked for 3. When every slot is full it only shows a tip.
        /// </summary>
        private void OnAutoAddButtonClick()
        {
            if (!this._blockUIInput)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");
                if (this._enhanceController.GetCostKongfuMaxCount() == this._enhanceSelectedCostKongfuList.Count)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuEnhanceUI_MoreSelected", string.Empty).Value, 2);
                }
                else
                {
                    List<ClientKongfuInfo> list = this._enhanceController.AutoSelectCostItem(this._enhanceController.GetCostKongfuMaxCount() - this._enhanceSelectedCostKongfuList.Count);
                    foreach (ClientKongfuInfo info in list)
                    {
                        this._enhanceSelectedCostKongfuList.Add(info);
                    }
                    // Cost must be recalculated before anything reads _enhanceCostMoney, since
                    // OnEnhanceButtonClick trusts that cached value.
                    this._enhanceController.SetCostMoney(this.CalcEnhanceCostMoney());
                    this._enhanceController.SetSuccessProbability(this.CalcEnhanceSuccessProbability());
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order (nothing chosen, not enough money, already at the
        /// maximum level) and only the first one that fails shows its tip. Only when all pass is a
        /// request sent with the target's instance ID and the chosen instance IDs.
        /// </summary>
        private void OnEnhanceButtonClick()
        {
            if (!this._blockUIInput)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");
                List<ulong> list = new List<ulong>();
                foreach (ClientKongfuInfo info in this._enhanceSelectedCostKongfuList)
                {
                    list.Add(info.InstanceId);
                }
                if (list.Count == 0)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuEnhanceUI_NoneSelected", string.Empty).Value, 2);
                }
                else if (this._enhanceCostMoney > GameClient.instance.playerContext.gameMoney)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuEnhanceUI_NeedMoreGameMoney", string.Empty).Value, 2);
                }
                else if (Convert.ToInt64(this._kongfuInfo.EnhanceLevel) == this._kongfuInfo.ConfKongfuInfo.EnhanceLevelMax)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuEnhanceUI_MaxEnhanceLevel", string.Empty).Value, 2);
                }
                else
                {
                    // Input stays blocked until the effect callback runs on a reply; on network
                    // failure or relogin this handler unblocks it directly.
                    this.BlockUIInput();
                    KongfuEnhanceReqNetTask task = new KongfuEnhanceReqNetTask(this._kongfuInfo.InstanceId, list);
                    task.onStop += delegate (Task stopTask) {
                        if (task.isSuccess)
                        {
                            // A zero Result plays the success sound and effect, and any other
                            // value plays the failure ones. Either way, input is unblocked and the
                            // data reloaded through "refreshUIInfo" only after the effect
                            // finishes, which also clears the chosen cost set.
                            if (task.Msg.Result == 0)
                            {
                                PMCommonUtility.PlaySoundWithID("KongfuEnhanceSuccess");
                                this._baseController.KongfuEnhanceEffect(true, () => {
                                    this.UnblockUIInput();
                                    this.UpdateDynamicDataToView("refreshUIInfo");
                                });
                            }
                            else
                            {
                                PMCommonUtility.PlaySoundWithID("KongfuEnhanceFailed");
                                this._baseController.KongfuEnhanceEffect(false, () => {
                                    this.UnblockUIInput();
                                    this.UpdateDynamicDataToView("refreshUIInfo");
                                });
                            }
                        }
                        else if (task.isRelogin)
                        {
                            this.UnblockUIInput();
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                        }
                        else
                        {
                            this.UnblockUIInput();
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                        }
                    };
                    // The onStop handler is attached before Start, so it is in place however
                    // quickly the task stops.
                    task.Start();
                }
            }
        }

        /// <summary>
        /// Clicking a filled cost slot removes that kongfu from both the chosen set and the
        /// controller's slots, then recalculates cost and chance.
        /// </summary>
        private void OnEnhanceCostItemKongfuSpriteClick(KongfuEnhanceCostItemController sender)
        {
            if (!this._blockUIInput)
            {
                this._enhanceSelectedCostKongfuList.Remove(sender.KongfuInfo);
                this._enhanceController.UnsetSelectedCostItem(sender.KongfuInfo);
                this._enhanceController.SetCostMoney(this.CalcEnhanceCostMoney());
                this._enhanceController.SetSuccessProbability(this.CalcEnhanceSuccessProbability());
            }
        }

        /// <summary>
        /// Toggles a candidate in or out of the chosen set. When the set is already full, adding is
        /// refused with a fixed tip and the early return skips the recalculation, because nothing
        /// has changed.
        /// </summary>
        private void OnEnhanceSelectionListItemClick(KongfuEnhanceSelectionListItemController sender)
        {
            if (!this._blockUIInput)
            {
                // Whether the click adds or removes is decided by the item controller's own
                // isSelected flag, so that flag and the chosen set have to stay in agreement.
                if (sender.isSelected)
                {
                    this._enhanceSelectedCostKongfuList.Remove(sender.kongfuInfo);
                    this._enhanceController.UnsetSelectedCostItem(sender.kongfuInfo);
                }
                else
                {
                    if (this._enhanceController.GetCostKongfuMaxCount() == this._enhanceSelectedCostKongfuList.Count)
                    {
                        TipsBoxTask.Show("选择数量已达上限", 2);
                        return;
                    }
                    this._enhanceController.SetSelectedCostItem(sender.kongfuInfo, sender.kongfuSpriteInfo);
                    this._enhanceSelectedCostKongfuList.Add(sender.kongfuInfo);
                }
                this._enhanceController.SetCostMoney(this.CalcEnhanceCostMoney());
                this._enhanceController.SetSuccessProbability(this.CalcEnhanceSuccessProbability());
            }
        }

        private void OnEnhanceTabClick()
        {
            if (!this._blockUIInput)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");
                this._baseController.SetEnhanceTabSelected();
            }
        }

        /// <summary>
        /// Clears and drops each controller that was found, so a later OnLoadResComplete starts
        /// from fresh lookups. Setting _baseController to null also clears _uiCtrl through the
        /// property setter. The layer is destroyed last.
        /// </summary>
        protected override void OnStop()
        {
            if (this._baseController != null)
            {
                this._baseController.ClearContext();
                this._baseController = null;
            }
            if (this._enhanceController != null)
            {
                this._enhanceController.ClearContext();
                this._enhanceController = null;
            }
            if (this._reformController != null)
            {
                this._reformController.ClearContext();
                this._reformController = null;
            }
            SceneManager instance = SceneManager.instance;
            instance.DestroyLayer(this._uiLayer);
        }

        /// <summary>
        /// Checks run in order: requirements met (the flag from the last reform view update),
        /// enough money, not at the maximum reform level. Unlike enhancement, input is unblocked as
        /// soon as the task stops, before the result is shown.
        /// </summary>
        private void OnReformButtonClick()
        {
            if (!this._blockUIInput)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");
                if (!this._hasEnoughItemAndKongfu)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuReformUI_NeedMoreItems", string.Empty).Value, 2);
                }
                else if (this._kongfuInfo.GetCurrentReformNeedMoney() > (uint) GameClient.instance.playerContext.gameMoney)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuReformUI_NeedMoreGameMoney", string.Empty).Value, 2);
                }
                else if (Convert.ToInt64(this._kongfuInfo.ReformLevel) == this._kongfuInfo.ConfKongfuInfo.ReformLevelMax)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("KongfuReformUI_MaxReformLevel", string.Empty).Value, 2);
                }
                else
                {
                    this.BlockUIInput();
                    KongfuReformReqNetTask task = new KongfuReformReqNetTask(this._kongfuInfo.InstanceId);
                    task.onStop += delegate (Task stopTask) {
                        this.UnblockUIInput();
                        if (task.isSuccess)
                        {
                            // Both property lists must hold at least two entries, because the
                            // first two are indexed directly.
                            List<KeyValuePair<ConfPropertiesNameInfo, int>> reformPropertiesList = this._kongfuInfo.GetReformPropertiesList();
                            List<KeyValuePair<ConfPropertiesNameInfo, int>> nextReformPropertiesList = this._kongfuInfo.GetNextReformPropertiesList();
                            string item = reformPropertiesList[0].Key.PropertiesName;
                            string str2 = reformPropertiesList[1].Key.PropertiesName;
                            // Each gain is the next value minus the current value, read from the
                            // lists as they are when the reply arrives. A type-0 property is shown
                            // as a whole number; any other type is shown as the value over 10000
                            // as a percent with one decimal. Example: a gain of 250 shows "2.5%",
                            // and a type-0 gain of 12 shows "12".
                            int num = nextReformPropertiesList[0].Value - reformPropertiesList[0].Value;
                            int num2 = nextReformPropertiesList[1].Value - reformPropertiesList[1].Value;
                            string str3 = (reformPropertiesList[0].Key.PropertiesType == 0) ? ((int) num).ToString() : string.Format("{0:F1}%", (num / 10000f) * 100f);
                            string str4 = (reformPropertiesList[1].Key.PropertiesType == 0) ? ((int) num2).ToString() : string.Format("{0:F1}%", (num2 / 10000f) * 100f);
                            this._baseController.KongfuReformEffect(item, str3, str2, str4);
                            this.UpdateDynamicDataToView("refreshUIInfo");
                        }
                        else if (task.isRelogin)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                        }
                    };
                    task.Start();
                }
            }
        }

        private void OnReformTabClick()
        {
            if (!this._blockUIInput)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");
                this._baseController.SetReformTabSelected();
            }
        }

        /// <summary>
        /// The type codes match those that UpdateKongfuReformDataToView assigns: 0 opens the kongfu
        /// detail screen and 1 opens the item info screen, each by config ID. Any other type does
        /// nothing beyond the sound.
        /// </summary>
        private void OnReformUIViewDetailInfoButtonClick(KongfuReformNeedItemController sender)
        {
            if (!this._blockUIInput)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");
                if (sender.ItemType == 0)
                {
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, task => task.SetupForStart(LogicDataHelper.ConfigDataLoader.GetKongfuInfo(sender.ItemId), string.Empty));
                }
                else if (sender.ItemType == 1)
                {
                    UITaskManager.Instance.StartUITask<ItemInfoUITask>(typeof(ItemInfoUITask).Name, task => task.SetupForStart(LogicDataHelper.ConfigDataLoader.GetItemInfo(sender.ItemId)));
                }
            }
        }

        /// <summary>
        /// This task is paused before the return action runs, and only when a return action was
        /// given.
        /// </summary>
        private void OnReturnButtonClick()
        {
            if (!this._blockUIInput)
            {
                PMCommonUtility.PlaySoundWithID("CancelButton");
                if (this._returnAction != null)
                {
                    base.Pause();
                    this._returnAction();
                }
            }
        }

        /// <summary>
        /// Finds or creates the layer for the prefab and subscribes the caller's callback to the
        /// layer's events, so that callback receives the load result.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            this._uiLayer = SceneManager.instance.FindOrCreateLayer("KongfuReformEnhanceUIPrefab", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("KongfuReformEnhanceUIPrefab") });
            this._uiLayer.events += OnLayerLoadFinished;
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        /// <summary>
        /// Both values must be stored before the task starts, because the cache build and later
        /// handlers read them without null checks, apart from the return action.
        /// </summary>
        public void SetupForStart(ClientKongfuInfo kongfuInfo, System.Action returnAction = null)
        {
            this._kongfuInfo = kongfuInfo;
            this._returnAction = returnAction;
        }

        /// <summary>
        /// Rebuilds everything from scratch, including the chosen cost set, so every refresh drops
        /// the current selection. Icon tables for requirements cover every reform level from the
        /// current one upward, not just the current one. Example: at reform level 2 with
        /// requirements keyed 1, 2 and 3, only levels 2 and 3 contribute icons.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            this._enhanceSelectionKongfuList.Clear();
            this._enhanceSelectedCostKongfuList.Clear();
            this._enhanceNeedItemSpriteDic.Clear();
            this._enhanceNeedKongfuSpriteDic.Clear();
            this._enhanceSelectionKongfuSpriteDic.Clear();
            this._kongfuInfoSprite = null;
            this.LoadEnhanceSelectionKongfuList();
            // When the target has no icon, _kongfuInfoSprite stays null; the view then passes a
            // null sprite instead of looking it up.
            if (!string.IsNullOrEmpty(this._kongfuInfo.ConfKongfuInfo.IconRes))
            {
                this._kongfuInfoSprite = this._kongfuInfo.ConfKongfuInfo.IconRes;
            }
            foreach (KeyValuePair<int, Dictionary<int, uint>> pair in this._kongfuInfo.reformNeedItems)
            {
                if (pair.Key >= this._kongfuInfo.ReformLevel)
                {
                    foreach (KeyValuePair<int, uint> pair2 in pair.Value)
                    {
                        ConfItem itemInfo = LogicDataHelper.ConfigDataLoader.GetItemInfo(pair2.Key);
                        // Entries whose config is missing or has no icon are skipped;
                        // UpdateKongfuReformDataToView then shows a null sprite for them.
                        if ((itemInfo != null) && !string.IsNullOrEmpty(itemInfo.Icon))
                        {
                            if (!this._enhanceNeedItemSpriteDic.ContainsKey(pair2.Key))
                            {
                                this._enhanceNeedItemSpriteDic.Add(pair2.Key, itemInfo.Icon);
                            }
                        }
                    }
                }
            }
            foreach (KeyValuePair<int, Dictionary<int, uint>> pair3 in this._kongfuInfo.reformNeedKongfus)
            {
                if (pair3.Key >= this._kongfuInfo.ReformLevel)
                {
                    foreach (KeyValuePair<int, uint> pair4 in pair3.Value)
                    {
                        ConfKongfu kongfuInfo = LogicDataHelper.ConfigDataLoader.GetKongfuInfo(pair4.Key);
                        if ((kongfuInfo != null) && !string.IsNullOrEmpty(kongfuInfo.IconRes))
                        {
                            if (!this._enhanceNeedKongfuSpriteDic.ContainsKey(pair4.Key))
                            {
                                this._enhanceNeedKongfuSpriteDic.Add(pair4.Key, kongfuInfo.IconRes);
                            }
                        }
                    }
                }
            }
            // Candidates whose config has no icon get no entry; UpdateKongfuEnhanceDataToView puts
            // a null sprite in their place.
            foreach (ClientKongfuInfo info in this._enhanceSelectionKongfuList)
            {
                if (!string.IsNullOrEmpty(info.ConfKongfuInfo.IconRes))
                {
                    if (!this._enhanceSelectionKongfuSpriteDic.ContainsKey(info.ConfKongfuInfo.ID))
                    {
                        this._enhanceSelectionKongfuSpriteDic.Add(info.ConfKongfuInfo.ID, info.ConfKongfuInfo.IconRes);
                    }
                }
            }
        }

        /// <summary>
        /// "refreshUIInfo" rebuilds the cache before drawing; both request replies use it. Any
        /// parameter redraws all three parts and registers the item callbacks again. Only the empty
        /// parameter selects the enhance tab, so a refresh keeps the tab the player is on.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            if (param == "refreshUIInfo")
            {
                this.UpdateDynamicDataCache();
            }
            this.UpdateBaseDataToView();
            this.UpdateKongfuEnhanceDataToView();
            this.UpdateKongfuReformDataToView();
            this._enhanceController.RegCostKongfuItemEvent(new System.Action<KongfuEnhanceCostItemController>(this.OnEnhanceCostItemKongfuSpriteClick));
            this._enhanceController.RegSelectionKongfuItemEvent(new System.Action<KongfuEnhanceSelectionListItemController>(this.OnEnhanceSelectionListItemClick));
            if (param == string.Empty)
            {
                this._baseController.SetEnhanceTabSelected();
            }
        }

        private void UpdateBaseDataToView()
        {
            this._baseController.SetCurrentMoney(GameClient.instance.playerContext.gameMoney);
        }

        /// <summary>
        /// Empties the controller's cost slots before setting cost and chance, which matches a
        /// rebuilt, empty chosen set. The next level is passed as null once IsEnhanceTop is true.
        /// </summary>
        private void UpdateKongfuEnhanceDataToView()
        {
            this._enhanceController.ClearSelectedCostItem();
            this._enhanceController.SetCostMoney(this.CalcEnhanceCostMoney());
            this._enhanceController.SetLevelInfo((int) this._kongfuInfo.EnhanceLevel, this._kongfuInfo.IsEnhanceTop ? null : new int?((int) (this._kongfuInfo.EnhanceLevel + 1)));
            // Every name looked up in _spriteDict here comes from the tables built by the cache,
            // which are the names CollectAllSpriteForLoadDynamicRes gathered.
            this._enhanceController.SetMainKongfu(this._kongfuInfo, (this._kongfuInfoSprite == null) ? null : this._spriteDict[this._kongfuInfoSprite]);
            this._enhanceController.SetPropertiesInfo(this._kongfuInfo.GetEnhancePropertiesList(), this._kongfuInfo.IsEnhanceTop ? null : this._kongfuInfo.GetNextEnhancePropertiesList());
            this._enhanceController.SetSuccessProbability(this.CalcEnhanceSuccessProbability());
            // The sprite list runs parallel to the candidate list, with null where a candidate has
            // no icon, so the two stay aligned by index.
            List<SpriteInfo> spriteInfos = new List<SpriteInfo>();
            foreach (ClientKongfuInfo info in this._enhanceSelectionKongfuList)
            {
                if (this._enhanceSelectionKongfuSpriteDic.ContainsKey(info.ConfKongfuInfo.ID))
                {
                    spriteInfos.Add(this._spriteDict[this._enhanceSelectionKongfuSpriteDic[info.ConfKongfuInfo.ID]]);
                    continue;
                }
                spriteInfos.Add(null);
            }
            this._enhanceController.UpdateSelectionKongfuList(this._enhanceSelectionKongfuList, spriteInfos);
        }

        /// <summary>
        /// For the current reform level only, lists the required items and then the required
        /// kongfus in three parallel lists (sprite, needed/owned counts, type/ID), all in the same
        /// order. If any entry needs more than is owned the requirement flag becomes false; if the
        /// level has no requirements at all, the flag stays true.
        /// </summary>
        private void UpdateKongfuReformDataToView()
        {
            this._reformController.SetBaseReformInfo(this._kongfuInfo.ConfKongfuInfo.Name, (this._kongfuInfoSprite == null) ? null : this._spriteDict[this._kongfuInfoSprite], (int) this._kongfuInfo.GetCurrentReformNeedMoney(), (int) this._kongfuInfo.ReformLevel, this._kongfuInfo.IsReformTop ? null : new int?((int) (this._kongfuInfo.ReformLevel + 1)));
            List<SpriteInfo> spriteInfos = new List<SpriteInfo>();
            List<KeyValuePair<int, int>> needItemTotalCountAndOwnCountPairs = new List<KeyValuePair<int, int>>();
            List<KeyValuePair<byte, int>> needItemTypeAndIdPairs = new List<KeyValuePair<byte, int>>();
            bool flag = true;
            if (this._kongfuInfo.reformNeedItems.ContainsKey((int) this._kongfuInfo.ReformLevel))
            {
                foreach (KeyValuePair<int, uint> pair in this._kongfuInfo.reformNeedItems[(int) this._kongfuInfo.ReformLevel])
                {
                    // Key is the amount needed and Value is the amount owned. Example: needing 3
                    // while owning 2 clears the flag.
                    KeyValuePair<int, int> item = new KeyValuePair<int, int>((int) pair.Value, (int) GameClient.instance.playerContext.GetItemCountById(pair.Key));
                    if (item.Key > item.Value)
                    {
                        flag = false;
                    }
                    needItemTotalCountAndOwnCountPairs.Add(item);
                    needItemTypeAndIdPairs.Add(new KeyValuePair<byte, int>(1, pair.Key));
                    if (this._enhanceNeedItemSpriteDic.ContainsKey(pair.Key))
                    {
                        spriteInfos.Add(this._spriteDict[this._enhanceNeedItemSpriteDic[pair.Key]]);
                    }
                    else
                    {
                        spriteInfos.Add(null);
                    }
                }
            }
            if (this._kongfuInfo.reformNeedKongfus.ContainsKey((int) this._kongfuInfo.ReformLevel))
            {
                foreach (KeyValuePair<int, uint> pair2 in this._kongfuInfo.reformNeedKongfus[(int) this._kongfuInfo.ReformLevel])
                {
                    // Owned kongfus are counted by GetUnEquipedKongfuCountById, which also
                    // receives the target kongfu.
                    KeyValuePair<int, int> pair5 = new KeyValuePair<int, int>((int) pair2.Value, GameClient.instance.playerContext.GetUnEquipedKongfuCountById(pair2.Key, this._kongfuInfo));
                    if (pair5.Key > pair5.Value)
                    {
                        flag = false;
                    }
                    needItemTotalCountAndOwnCountPairs.Add(pair5);
                    needItemTypeAndIdPairs.Add(new KeyValuePair<byte, int>(0, pair2.Key));
                    if (this._enhanceNeedKongfuSpriteDic.ContainsKey(pair2.Key))
                    {
                        spriteInfos.Add(this._spriteDict[this._enhanceNeedKongfuSpriteDic[pair2.Key]]);
                    }
                    else
                    {
                        spriteInfos.Add(null);
                    }
                }
            }
            this._reformController.SetReformCostInfo(spriteInfos, needItemTotalCountAndOwnCountPairs, needItemTypeAndIdPairs);
            this._reformController.RegViewDetailInfoButtonEvent(new System.Action<KongfuReformNeedItemController>(this.OnReformUIViewDetailInfoButtonClick));
            this._reformController.SetReformPropertiesInfo(this._kongfuInfo.GetReformPropertiesList(), this._kongfuInfo.GetNextReformPropertiesList());
            // The flag is stored only after both loops, so OnReformButtonClick always sees the
            // result of a full pass.
            this._hasEnoughItemAndKongfu = flag;
        }

        /// <summary>
        /// Typed view of the base class's _uiCtrl. The getter uses "as", so it returns null when
        /// _uiCtrl holds some other controller type.
        /// </summary>
        private KongfuReformEnhanceBaseUIController _baseController
        {
            get
            {
                return (this._uiCtrl as KongfuReformEnhanceBaseUIController);
            }
            set
            {
                this._uiCtrl = value;
            }
        }
    }
}
