/*
 * Shows the arena ranking list for the player's rank and the ranked players given to
 * SetupForStart. On a cache refresh, each player's battle team becomes a map from slot index to
 * card icon resource name, stored under the player's rank. Those names are gathered for sprite
 * loading. Once the layer is loaded, the view step swaps each name for its loaded sprite in
 * _spriteDict and passes the result to the controller. The tab buttons may call the server, then
 * pause this task and open the next screen, with input blocked until the request ends.
 */
namespace Quaterex.ProjectM.Tasks
{
    using Quaterex.ProjectM;
    using Quaterex.ProjectM.CommonUtility;
    using Quaterex.ProjectM.Config;
    using Quaterex.ProjectM.Core;
    using Quaterex.ProjectM.LogicData;
    using Quaterex.ProjectM.Protocol;
    using System;
    using System.Collections.Generic;

    public class PvpRankUITask : UITaskBaseWithLoading
    {
        /// <summary>
        /// The player's own rank, shown as given through SetRankValue.
        /// </summary>
        private int _rankValue;
        /// <summary>
        /// The list reference from the caller is kept, not copied, and is passed on again when this
        /// screen is reopened from the team view.
        /// </summary>
        private List<ProArenaPlayerRankInfo> _rankPlayerList;
        /// <summary>
        /// The outer key is the player's Rank, the inner key is a team slot index, and the value is
        /// that slot's icon resource name.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> _rankPlayerTeamIcons = new Dictionary<int, Dictionary<int, string>>();

        public PvpRankUITask() : base(typeof(PvpRankUITask).Name)
        {
        }

        /// <summary>
        /// Must run before the cache update. Otherwise _rankPlayerList is still null, and the
        /// foreach there throws.
        /// </summary>
        public void SetupForStart(int rankValue, List<ProArenaPlayerRankInfo> playerList)
        {
            this._rankValue = rankValue;
            this._rankPlayerList = playerList;
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            base._uiLayer = SceneManager.instance.FindOrCreateLayer("PvpRankUIPrefab", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("PvpRankUIPrefab") });
            // The caller's load handler is attached after the layer is found or created, so it
            // hears about this layer's load events.
            base._uiLayer.events += OnLayerLoadFinished;
        }

        protected override void UpdateDynamicDataCacheImpl()
        {
            // Cleared on every refresh, so ranks missing from the current list keep no old icons.
            this._rankPlayerTeamIcons.Clear();
            foreach (ProArenaPlayerRankInfo info in this._rankPlayerList)
            {
                Dictionary<int, string> dictionary = new Dictionary<int, string>();
                using (List<ProBattleSlotInfo>.Enumerator enumerator2 = info.BattleTeam.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        // Only slots with index below 5 get an icon. For example, a team with
                        // slots 0 to 6 gives five entries, for slots 0 to 4.
                        if (enumerator2.Current.Index < 5)
                        {
                            int cardId = enumerator2.Current.Card.Card.CardId;
                            // The icon name comes from card id, to card config, to the card's
                            // picture config, to IconRes.
                            ConfCardInfo cardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(cardId);
                            ConfCardPictureInfo info3 = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
                            // Add throws if two slots in one team have the same index.
                            dictionary.Add((int) enumerator2.Current.Index, info3.IconRes);
                        }
                    }
                }
                // The indexer overwrites, so if two players share a Rank, the later player's icons
                // replace the earlier ones.
                this._rankPlayerTeamIcons[info.Rank] = dictionary;
            }
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (KeyValuePair<int, Dictionary<int, string>> pair in this._rankPlayerTeamIcons)
            {
                foreach (KeyValuePair<int, string> pair2 in pair.Value)
                {
                    // Empty names and names already in the dictionary are skipped, so a card used
                    // by several players is requested once.
                    if (!string.IsNullOrEmpty(pair2.Value) && !spriteDict.ContainsKey(pair2.Value))
                    {
                        spriteDict.Add(pair2.Value, new SpriteInfo(pair2.Value));
                    }
                }
            }
        }

        private void OnCompetitionTabClick()
        {
            if (base.state == TaskState.Running)
            {
                if (base._blockUIInput)
                {
                    return;
                }
                // Blocking input before the request means a second tap while it is pending returns
                // at the _blockUIInput check.
                base.BlockUIInput();
                PVPArenaInfoReqNetTask reqTask = new PVPArenaInfoReqNetTask();
                reqTask.onStop += delegate (Task task) {
                    PVPArenaInfoReqNetTask returnTask = task as PVPArenaInfoReqNetTask;
                    // Input is unblocked on every outcome. Only success pauses this task and opens
                    // the arena screen with the response message. A relogin failure and any other
                    // failure show different string-table tips.
                    base.UnblockUIInput();
                    if (returnTask.isSuccess)
                    {
                        this.Pause();
                        UITaskManager.Instance.StartUITask<PvpArenaUITask>(typeof(PvpArenaUITask).Name, uiTask => uiTask.SetupForStart(returnTask.Msg));
                    }
                    else if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                    }
                };
                reqTask.Start();
            }
        }

        private void OnExchangeTabClick()
        {
            if (base.state == TaskState.Running)
            {
                if (base._blockUIInput)
                {
                    return;
                }
                // The shop list is fetched only when the player context asks for it. Otherwise the
                // shop opens at once, with no network round trip.
                if (GameClient.instance.playerContext.NeedSendPvpCreditShopListReq())
                {
                    base.BlockUIInput();
                    PvpCreditShopListReqNetTask reqTask = new PvpCreditShopListReqNetTask();
                    reqTask.onStop += delegate (Task task) {
                        base.UnblockUIInput();
                        PvpCreditShopListReqNetTask returnTask = task as PvpCreditShopListReqNetTask;
                        if (returnTask.isSuccess)
                        {
                            this.Pause();
                            UITaskManager.Instance.StartUITask<ShopListUITask>(typeof(ShopListUITask).Name, shopTask => shopTask.SetupForStart("PvpCreditShop"));
                        }
                        else if (returnTask.isRelogin)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                        }
                    };
                    reqTask.Start();
                }
                else
                {
                    this.Pause();
                    UITaskManager.Instance.StartUITask<ShopListUITask>(typeof(ShopListUITask).Name, shopTask => shopTask.SetupForStart("PvpCreditShop"));
                }
            }
        }

        private void OnItemCheckButtonClick(PvpRankItemUIController sender)
        {
            if (base.state == TaskState.Running)
            {
                if (!base._blockUIInput)
                {
                    // The sound plays only when the click is accepted, that is, while running and
                    // not blocked.
                    PMCommonUtility.PlaySoundWithID("CommonButton");
                    this.Pause();
                    UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, delegate (BattleTeamUITask task)
                    {
                        // The callback given to the team screen starts a new ranking task. It uses
                        // currentArenaRank from the player context rather than _rankValue, along
                        // with the same player list, so the ranking reopens without a new request.
                        task.SetupForStartByAnotherTeam(sender.playerInfo.BattleTeam, delegate {
                            UITaskManager.Instance.StartUITask<PvpRankUITask>(typeof(PvpRankUITask).Name, delegate (PvpRankUITask newTask)
                            {
                                newTask.SetupForStart(GameClient.instance.playerContext.currentArenaRank, this._rankPlayerList);
                            });
                        }, null);
                    });
                }
            }
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            // Always true, so sprites are reloaded whenever the base class asks.
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            // Always true, so the icon map is rebuilt from _rankPlayerList whenever the base class
            // asks.
            return true;
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("PvpRankUITask::OnLoadResComplete");
            SceneManager instance = SceneManager.instance;
            // The layer goes on the scene stack each time loading completes, before the view is
            // filled.
            instance.PushStack(base._uiLayer);
            // The controller is bound and its events wired only the first time. On later loads
            // _baseController is already set, so the handlers are not added twice.
            if (this._baseController == null)
            {
                PvpRankUIController[] componentsInChildren = base._uiLayer.GetComponentsInChildren<PvpRankUIController>(true);
                if (componentsInChildren.Length == 0)
                {
                    // A prefab without a PvpRankUIController stops the task with an exception
                    // instead of leaving a null controller.
                    throw new Exception("PvpRankUIController can not find");
                }
                this._baseController = componentsInChildren[0];
                this._baseController.eventOnCompetitionTabClick += new Action(this.OnCompetitionTabClick);
                this._baseController.eventOnExchangeTabClick += new Action(this.OnExchangeTabClick);
                this._baseController.eventOnHomeSceneButtonClick += new Action(this.OnUIMainUIButtonClick);
            }
            this.UpdateDynamicDataToView(string.Empty);
            // Input is unblocked only after the view has been filled.
            base.UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            this._baseController.SetRankValue(this._rankValue);
            // Builds rank to slot to sprite. A name with no loaded sprite maps to null, so every
            // slot from the cache still has an entry.
            Dictionary<int, Dictionary<int, SpriteInfo>> rankPlayerTeamIconSprites = new Dictionary<int, Dictionary<int, SpriteInfo>>();
            foreach (KeyValuePair<int, Dictionary<int, string>> pair in this._rankPlayerTeamIcons)
            {
                Dictionary<int, SpriteInfo> dictionary = new Dictionary<int, SpriteInfo>();
                foreach (KeyValuePair<int, string> pair2 in pair.Value)
                {
                    SpriteInfo info;
                    if (this._spriteDict.TryGetValue(pair2.Value, out info))
                    {
                        dictionary.Add(pair2.Key, info);
                    }
                    else
                    {
                        dictionary.Add(pair2.Key, null);
                    }
                }
                rankPlayerTeamIconSprites.Add(pair.Key, dictionary);
            }
            this._baseController.UpdatePvpRankItems(this._rankPlayerList, rankPlayerTeamIconSprites);
            // Registered after the rows are updated, on every view refresh.
            this._baseController.RegEventOnRankItemCheckButtonClick(new Action<PvpRankItemUIController>(this.OnItemCheckButtonClick));
        }

        /// <summary>
        /// Typed view of the base _uiCtrl. It returns null while _uiCtrl is unset or holds another
        /// type, which the null check in OnLoadResComplete relies on.
        /// </summary>
        private PvpRankUIController _baseController
        {
            get
            {
                return (this._uiCtrl as PvpRankUIController);
            }
            set
            {
                this._uiCtrl = value;
            }
        }
    }
}
