/*
 * Shows arena rewards: the tier for the player's current rank, the next tier when there is one,
 * and the rewards for ranks 1 to 10. The cache step gathers the top-ten rewards. After the layer
 * loads, the controller is bound once and filled with values read from the player context at that
 * moment. No dynamic sprites are loaded, so loading counts as done when the UI layer itself
 * reports loaded. Closing stops the task.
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

    public class PvpRewardCheckUITask : UITaskBase
    {
        /// <summary>
        /// Pairs of rank and reward. Ranks with no reward are left out, so the list can hold fewer
        /// than ten entries.
        /// </summary>
        private List<KeyValuePair<int, ConfArenaReward>> _topRewardInfo = new List<KeyValuePair<int, ConfArenaReward>>();

        public PvpRewardCheckUITask() : base(typeof(PvpRewardCheckUITask).Name)
        {
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            base._uiLayer = SceneManager.instance.FindOrCreateLayer("PvpRewardCheckUIPrefab", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("PvpRewardCheckUIPrefab") });
            base._uiLayer.events += OnLayerLoadFinished;
        }

        protected override void UpdateDynamicDataCacheImpl()
        {
            this._topRewardInfo.Clear();
            // Ranks 1 to 10 inclusive, one lookup each. If one tier covers ranks 4 to 10, its
            // reward is added seven times, paired with 4, 5, up to 10.
            for (int i = 1; i <= 10; i++)
            {
                ConfArenaReward arenaRewardByRank = GameClient.instance.playerContext.GetArenaRewardByRank(i);
                if (arenaRewardByRank != null)
                {
                    this._topRewardInfo.Add(new KeyValuePair<int, ConfArenaReward>(i, arenaRewardByRank));
                }
            }
        }

        /// <summary>
        /// Left empty because this screen loads no dynamic sprites.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
        }

        private void OnButtonCloseClick()
        {
            // Clicks are ignored while input is blocked.
            if (!base._blockUIInput)
            {
                PMCommonUtility.PlaySoundWithID("CancelButton");
                base.Stop();
            }
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            // The handler unsubscribes only on this layer's LoadOk while the task is not stopped.
            // The completion check below still runs on every event it receives.
            if ((layerName == base._uiLayer.name) && (eventName == ScreenLayerEvent.LoadOk) && (base.state != TaskState.Stopped))
            {
                base._uiLayer.events -= new ScreenLayerDelegate(this.OnLayerLoadFinished);
            }
            if (this.CheckLoadResComplete())
            {
                this.OnLoadResComplete();
            }
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("CardInfoUITask::OnLoadResComplete");
            SceneManager.instance.PushStack(base._uiLayer);
            if (this._baseController == null)
            {
                PvpRewardCheckUIController[] componentsInChildren = base._uiLayer.GetComponentsInChildren<PvpRewardCheckUIController>(true);
                if (componentsInChildren.Length == 0)
                {
                    throw new Exception("PvpRewardCheckUIController can not find");
                }
                this._baseController = componentsInChildren[0];
                this._baseController.eventOnButtonCloseClick += new Action(this.OnButtonCloseClick);
            }
            this.UpdateDynamicDataToView(string.Empty);
            base.UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // Expects the current rank to have a reward entry, because its fields are read with no
            // null check.
            ConfArenaReward rewardInfo = GameClient.instance.playerContext.GetArenaRewardByRank(GameClient.instance.playerContext.currentArenaRank);
            ConfArenaReward nextRewardInfo = GameClient.instance.playerContext.GetNextRankArenaReward();
            this._baseController.SetSelfCoinsValue(rewardInfo.GameMoney);
            this._baseController.SetSelfGoldValue(rewardInfo.GlodMoney);
            this._baseController.SetSelfPrestigeValue(rewardInfo.Credit);
            this._baseController.SetSelfRankRange(rewardInfo.RankMin, rewardInfo.RankMax);
            if (nextRewardInfo != null)
            {
                this._baseController.SetNextCoinsValue(nextRewardInfo.GameMoney);
                this._baseController.SetNextGoldValue(nextRewardInfo.GlodMoney);
                this._baseController.SetNextPrestigeValue(nextRewardInfo.Credit);
                this._baseController.SetNextRankRange(nextRewardInfo.RankMin, nextRewardInfo.RankMax);
            }
            else
            {
                // With no next tier, the top-ten block moves to where the next-reward block sat,
                // and the next-reward block is hidden, so no gap is left.
                this._baseController.top10RewardInfoRootObj.transform.localPosition = this._baseController.nextRewardRootObj.transform.localPosition;
                this._baseController.nextRewardRootObj.SetActive(false);
            }
            this._baseController.UpdateTopRewardList(this._topRewardInfo);
        }

        protected override bool CheckLoadResComplete()
        {
            // Completion depends only on the layer's isLoaded, since no sprites are collected.
            return this._uiLayer.isLoaded;
        }

        /// <summary>
        /// Typed view of the base _uiCtrl. It is null until bound, which OnLoadResComplete checks.
        /// </summary>
        private PvpRewardCheckUIController _baseController
        {
            get
            {
                return (this._uiCtrl as PvpRewardCheckUIController);
            }
            set
            {
                this._uiCtrl = value;
            }
        }
    }
}
