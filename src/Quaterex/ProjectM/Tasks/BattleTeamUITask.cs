/*
 * Drives the battle team screen, which shows either the player's own team (read live from
 * playerContext) or another team passed in as protocol slot infos; the SetupForStartBy... methods
 * set _mode and the selection before the task starts. Overrides of UITaskBaseWithLoading create
 * the main and formation layers, rebuild the cached team data and collect sprite names into
 * _spriteDict. OnLoadResComplete then wires controller events and fills the view. Most click
 * handlers check _blockUIInput and the Running state, then often pause this task and start a child
 * UI task whose return callback, ReturnToCurrView, restarts this task with the same mode and
 * selection. Two nested network tasks send formation changes and auto-equip requests while UI
 * input is blocked.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.ClientLogicData;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

namespace Quaterex.ProjectM.Tasks
{
    partial class BattleTeamUITask : UITaskBaseWithLoading
    {
        /// <summary>
        /// Rebuilt in UpdateDynamicDataCacheImpl for "AnotherBattleTeam" with BattleTeamSize
        /// entries, null for empty slots, so a list index equals a slot index;
        /// UpdateSelectedCardInfo and the icon loop rely on that.
        /// </summary>
        private List<ClientCardInfo> _anotherTeamCardList = new List<ClientCardInfo>();
        /// <summary>
        /// Set in OnCardPictureClick (self mode) to the card handed to the card info screen.
        /// </summary>
        private ClientCardInfo currentCardInfo;

        /// <summary>
        /// The task name is the class name, the same name ReturnToCurrView passes to StartUITask to
        /// reopen this screen.
        /// </summary>
        public BattleTeamUITask() : base(typeof(BattleTeamUITask).Name)
        {
        }

        #region 公共接口
        /// <summary>
        /// Keeps the requested selection only if the card is found and sits in a team slot
        /// (BattleTeamSlotIndex not -1); otherwise the selection is null and
        /// UpdateDynamicDataToViewImpl falls back to slot 0. Call before the task starts, since the
        /// load hooks branch on _mode.
        /// </summary>
        public void SetupForStartBySelfTeam(ulong? selectedCardInstanceId = null) {
            this._currSelectedSelfCardInstanceId = null;
            if (selectedCardInstanceId != null) {
                ClientCardInfo cardInfo = GameClient.instance.playerContext.GetCardInfoByInstanceIdInBattleTeamIndex(selectedCardInstanceId.Value);
                if (cardInfo != null && cardInfo.BattleTeamSlotIndex != -1) {
                    this._currSelectedSelfCardInstanceId = selectedCardInstanceId;
                }
            }

            this._mode = "SelfBattleTeam";
        }

        /// <summary>
        /// Shows the equipment's attack and HP gains as a stat-change effect, then does the plain
        /// self-team setup. It calls the controller directly, so it relies on _battleTeamUICtrl
        /// having been found by an earlier OnLoadResComplete.
        /// </summary>
        public void SetupForStartBySelfTeam(EquipInfo equipUpdate, ulong? selectedCardInstanceId = null)
        {
            this.SetupForStart(equipUpdate.AttackAdd, equipUpdate.HPAdd);
            this.SetupForStartBySelfTeam(selectedCardInstanceId);
        }

        /// <summary>
        /// Builds at most two property labels from the kongfu's enhance list. Type 0 is a flat
        /// value shown as "+N". Any other type is read as ten-thousandths and shown as a percent
        /// with one decimal, e.g. 250 → 250 / 10000 * 100 = 2.5 → "+2.5%". Unfilled slots stay
        /// null, and the labels are set only when the list is not null.
        /// </summary>
        public void SetupForStartBySelfTeam(ClientKongfuInfo kongfuInfo, ulong? selectedCardInstanceId = null) 
        {
            var enList = kongfuInfo.GetEnhancePropertiesList();
            string[] enPropertyName = new string[2];
            string[] enPropertyIncrement = new string[2];

            if (enList != null)
            {
                // len = min(count, 2): with three enhance properties only the first two reach the
                // labels.
                int len = enList.Count < enPropertyName.Length ? enList.Count : enPropertyName.Length;
                for (int i = 0; i < len; i++)
                {
                    enPropertyName[i] = enList[i].Key.PropertiesName;
                    enPropertyIncrement[i] = enList[i].Key.PropertiesType == 0 ?
                        string.Format("+{0}", enList[i].Value.ToString())
                        : string.Format("+{0:F1}%", (enList[i].Value) / 10000.0f * 100);
                }

                _battleTeamUICtrl.SetPropertyEffectLabelValue(enPropertyName[0], enPropertyIncrement[0], enPropertyName[1],
                    enPropertyIncrement[1]);
            }
            this.SetupForStartBySelfTeam(selectedCardInstanceId);
        }

        /// <summary>
        /// Passes false as the third argument; UnSetEquipEffect passes negated values with true.
        /// </summary>
        private void SetupForStart(int propertyValue1, int propertyValue2)
        {
            _battleTeamUICtrl.PropertyEffect(propertyValue1, propertyValue2, false);
        }

        /// <summary>
        /// Stores the foreign team and the callback used by the return button, then validates the
        /// requested slot index against the slot infos. ProBattleSlotInfo.Index is compared after a
        /// cast to long, and null entries are skipped.
        /// </summary>
        public void SetupForStartByAnotherTeam(List<ProBattleSlotInfo> teamInfo, Action returnAction, int? selectedCardIndex = null)
        {
            // Only the reference is stored; UpdateDynamicDataCacheImpl converts it later and
            // ReturnToCurrView hands the same list to the restarted task.
            _anotherTeamInfo = teamInfo;
            _returnAction = returnAction;

            this._currSelectedAnotherCardIndex = null;
            if (selectedCardIndex != null) {
                ProBattleSlotInfo pbsInfo = _anotherTeamInfo.Find((ProBattleSlotInfo elem) => {
                    return elem != null && (long)elem.Index == selectedCardIndex.Value;
                });
                if (pbsInfo != null) {
                    this._currSelectedAnotherCardIndex = selectedCardIndex;
                }
            }

            this._mode = "AnotherBattleTeam";
        }
        #endregion

        #region 接受子任务启动的结果重写接口
        protected override bool OnStart()
        {
            Debug.Log("BattleTeamUITask::OnStart");
            return base.OnStart();
        }

        /// <summary>
        /// ClearCardSelectedState runs before base.OnStop because it still reads the current
        /// selection. Only OnStop destroys the formation layer; OnPause keeps it for the next
        /// resume. Pending guide actions are dropped so they cannot fire after the task is gone.
        /// </summary>
        protected override void OnStop()
        {
            Debug.Log("BattleTeamUITask::OnStop");
            _battleTeamUICtrl.ClearContext();

            ClearCardSelectedState();

            SceneManager sm = SceneManager.instance;
            sm.DestroyLayer(_formationUILayer);
            this.eventOnUserGuideEnd = null;
            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("BattleTeamUITask::OnResume");
            return base.OnResume();
        }

        /// <summary>
        /// Clears the card highlight and drops queued guide actions while a child screen is in
        /// front, but keeps both layers alive.
        /// </summary>
        protected override void OnPause()
        {
            Debug.Log("BattleTeamUITask::OnPause");

            ClearCardSelectedState();
            this.eventOnUserGuideEnd = null;
            base.OnPause();
        }

        /// <summary>
        /// Removes the highlight from the slot of the current selection; does nothing when no card
        /// is selected.
        /// </summary>
        protected void ClearCardSelectedState() {
            ClientCardInfo currSelectedCardInfo = this.GetCurrSelectedCardInfo();
            if (currSelectedCardInfo != null) {
                _battleTeamUICtrl.SetCardSelectedState(currSelectedCardInfo.BattleTeamSlotIndex, false, true);
            }
        }
        #endregion 接受子任务启动的结果重写接口

        #region 实现UITaskBaseWithLoading接口

        /// <summary>
        /// Pushes the main layer, then on the first load finds the controller (throwing if the
        /// layer has none) and subscribes to its events. Because the controller is kept in _uiCtrl
        /// across starts, that block runs once and handlers are not doubled.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            SceneManager sm = SceneManager.instance;
            sm.PushStack(_uiLayer);

            if (_battleTeamUICtrl == null)
            {
                var ctrls = _uiLayer.GetComponentsInChildren<BattleTeamUIController>(true);
                if (ctrls.Length == 0) throw new Exception("BattleTeamUIController can not find");
                _battleTeamUICtrl = ctrls[0];

                _battleTeamUICtrl.EventOnMainUIButtonClick += OnUIMainUIButtonClick;

                _battleTeamUICtrl.EventOnEquipNowButtonClick += this.OnEquipNowButtonClick;
                _battleTeamUICtrl.EventOnEnhanceButtonClick += this.OnEnhanceButtonClick;
                _battleTeamUICtrl.EventOnCardReplaceButtonClick += this.OnCardReplaceButtonClick;
                _battleTeamUICtrl.EventOnFormationButtonClick += this.OnFormationButtonClick;
                _battleTeamUICtrl.EventOnEquipmentSpriteClick += this.OnEquipmentSpriteClick;
                _battleTeamUICtrl.EventOnEquipBackGroundClick += this.OnEmptyEquipmentClick;
                _battleTeamUICtrl.EventOnGonfuSpriteClick += this.OnKongfuSpriteClick;
                _battleTeamUICtrl.EventOnGongfuBackGroundClick += this.OnEmptyGongfuClick;
                _battleTeamUICtrl.EventOnCardPictureClick += this.OnCardPictureClick;
                _battleTeamUICtrl.EventOnReturnButtonClick += this.OnReturnButtonClick;
            }

            // Card item handlers are removed before being added, so repeated loads leave each
            // handler attached once.
            foreach (var item in _battleTeamUICtrl.CardItemList)
            {
                item.EventOnCardSpriteClick -= this.OnCardIconClick;
                item.EventOnCardSpriteClick += this.OnCardIconClick;
                item.EventOnEmptyCardSpriteClick -= this.OnCardEmptyIconClick;
                item.EventOnEmptyCardSpriteClick += this.OnCardEmptyIconClick;
            }

            // The view is filled before input is unblocked, so clicks cannot reach the handlers
            // while the slots are still empty.
            UpdateDynamicDataToView();

            UnblockUIInput();
        }

        /// <summary>
        /// Both layers report to the same callback; CheckLoadResComplete waits for both before
        /// loading counts as finished.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sm = SceneManager.instance;
            _uiLayer = sm.FindOrCreateLayer("BattleTeamUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("BattleTeamUI"));
            _uiLayer.events += OnLayerLoadFinished;
            _formationUILayer = sm.FindOrCreateLayer("BattleTeamFormationUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("BattleTeamFormationUI"));
            _formationUILayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// After the formation layer reports LoadOk on a task that is not stopped, the task
        /// unsubscribes from that layer so later formation-layer events are not handled here. Every
        /// event, including that one, is still passed to the base class.
        /// </summary>
        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("BattleTeamUITask::OnLayerLoadFinished");
            if (layerName == _formationUILayer.name && eventName == ScreenLayerEvent.LoadOk && base.state != TaskState.Stopped)
            {
                _formationUILayer.events -= OnLayerLoadFinished;
            }

            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        /// <summary>
        /// Adds the formation layer to the base completion check, so OnLoadResComplete never runs
        /// before the formation UI exists.
        /// </summary>
        protected override bool CheckLoadResComplete()
        {
            return base.CheckLoadResComplete() && _formationUILayer.isLoaded;
        }

        /// <summary>
        /// In self mode, returns true as soon as any team card's icon or big picture, or the icon
        /// of any equipped item or kongfu with a nonzero id, is missing from _spriteDict; returns
        /// false only when all are present. For another team it returns true, because that team is
        /// rebuilt from the slot infos on every start.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            if (_mode == "SelfBattleTeam")
            {
                var list = GameClient.instance.playerContext.battleTeamCardList;
                foreach (var card in list)
                {
                    if (!_spriteDict.ContainsKey(card.confCardPictureInfo.IconRes) ||
                        !_spriteDict.ContainsKey(card.confCardPictureInfo.NormalPicRes)) return true;

                    foreach (var equip in card.equipList)
                    {
                        if (equip != null && equip.EquipId != 0 && !_spriteDict.ContainsKey(equip.ConfEquipInfo.IconRes)) return true;
                    }

                    foreach (var kongfu in card.kongfuList)
                    {
                        if (kongfu != null && kongfu.KongfuId != 0 && !_spriteDict.ContainsKey(kongfu.ConfKongfuInfo.IconRes)) return true;
                    }
                }
                return false;
            }
            else return true;
        }

        /// <summary>
        /// The stored timestamp is compared with the context's; an unset DateTime is MinValue, so
        /// the first self start refreshes whenever the context time is later. Another team always
        /// refreshes.
        /// </summary>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            if (_mode == "SelfBattleTeam")
                return _LastBattleTeamInfoUpdateTime < GameClient.instance.playerContext.LastBattleTeamInfoUpdateTime;
            else return true;
        }

        /// <summary>
        /// Self mode only records the timestamp, since the view reads self cards straight from
        /// playerContext. Another-team mode converts every slot info into a ClientCardInfo placed
        /// at its slot index.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            switch (_mode)
            {
                case "SelfBattleTeam":
                    _LastBattleTeamInfoUpdateTime = GameClient.instance.playerContext.LastBattleTeamInfoUpdateTime;
                    break;
                case "AnotherBattleTeam":
                    _anotherTeamCardList.Clear();
                    // Pre-filling with nulls lets cards be assigned by slot and leaves empty slots
                    // null. An Index of BattleTeamSize or more throws ArgumentOutOfRangeException
                    // on the assignment.
                    for (int i = 0; i < LogicData.ConstDefine.BattleTeamSize; i++)
                    {
                        _anotherTeamCardList.Add(null);
                    }

                    foreach (var pbsInfo in _anotherTeamInfo)
                    {
                        // Equipment and kongfu entries with id 0 become null, so list positions
                        // still match the equipment and kongfu slots that UpdateSelectedCardInfo
                        // walks.
                        ClientCardInfo clientCardInfo = new ClientCardInfo(pbsInfo.Card.Card);
                        
                        List<ClientEquipInfo> equipList = new List<ClientEquipInfo>();
                        foreach (var proEquipInfo in pbsInfo.Card.Equip)
                        {
                            if (proEquipInfo.EquipId == 0) {
                                equipList.Add(null);
                            } else {
                                equipList.Add(new ClientEquipInfo(proEquipInfo));
                            }
                        }

                        List<ClientKongfuInfo> kongfuList = new List<ClientKongfuInfo>();
                        foreach (var proKongfuInfo in pbsInfo.Card.Kongfu)
                        {
                            if (proKongfuInfo.KongfuId == 0) {
                                kongfuList.Add(null);
                            } else {
                                kongfuList.Add(new ClientKongfuInfo(proKongfuInfo));
                            }
                        }

                        clientCardInfo.InitEquip(equipList);
                        clientCardInfo.InitKongfu(kongfuList);

                        //这几个都在这里设置是为了规格化数据结构
                        clientCardInfo.BattleTeamSlotIndex = (int)pbsInfo.Index;
                        // The instance id is the slot index here, so ids within another team are 0
                        // to BattleTeamSize - 1. RecalcChachedProperties is called after
                        // equipment, kongfu and slot are set.
                        clientCardInfo.CardInstanceId = pbsInfo.Index;
                        clientCardInfo.RecalcChachedProperties();


                        _anotherTeamCardList[(int)pbsInfo.Index] = clientCardInfo;
                    }

                    break;
            }
        }

        /// <summary>
        /// Registers sprite names for the current mode's card list. Icon and big-picture names are
        /// written by indexer, so a repeat overwrites; equipment and kongfu icons are added only
        /// when non-empty and absent. If _mode is neither value, list stays null and the foreach
        /// throws.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            Debug.Log("BattleTeamUITask::CollectAllSpriteForLoadDynamicRes");
            List<ClientCardInfo> list = null;
            switch (_mode)
            {
                case "SelfBattleTeam":
                    list = GameClient.instance.playerContext.battleTeamCardList;
                    break;
                case "AnotherBattleTeam":
                    list = _anotherTeamCardList;
                    break;
            }

            foreach (var card in list)
            {
                if (card == null) continue;
                SpriteInfo picSpriteInfo = new SpriteInfo(card.confCardPictureInfo.IconRes);
                spriteDict[card.confCardPictureInfo.IconRes] = picSpriteInfo;

                SpriteInfo pic2SpriteInfo = new SpriteInfo(card.confCardPictureInfo.NormalPicRes);
                spriteDict[card.confCardPictureInfo.NormalPicRes] = pic2SpriteInfo;

                // Equipment and kongfu icons of every non-null card are added; the ContainsKey
                // checks keep Add from throwing on names already registered.
                foreach (var anotherCard in list)
                {
                    if (anotherCard == null) continue;

                    foreach (var equip in anotherCard.equipList)
                    {
                        if (equip == null) continue;
                        var atlasName = equip.ConfEquipInfo.IconRes;
                        if (!string.IsNullOrEmpty(atlasName) && !spriteDict.ContainsKey(atlasName))
                        {
                            spriteDict.Add(atlasName, new SpriteInfo(atlasName));
                        }
                    }

                    foreach (var kongfu in anotherCard.kongfuList)
                    {
                        if (kongfu == null) continue;
                        var atlasName = kongfu.ConfKongfuInfo.IconRes;
                        if (!string.IsNullOrEmpty(atlasName) && !spriteDict.ContainsKey(atlasName))
                        {
                            spriteDict.Add(atlasName, new SpriteInfo(atlasName));
                        }
                    }
                }

            }
        }

        #region 额外接口

        /// <summary>
        /// Shows the removed equipment's attack and HP as negative changes (flag true), then
        /// refreshes the view; used by the equipment detail screen's remove callback.
        /// </summary>
        public void UnSetEquipEffect(ClientEquipInfo equipInfo)
        {
            _battleTeamUICtrl.PropertyEffect(-equipInfo.AttackAdd, -equipInfo.HPAdd, true);

            UpdateDynamicDataToView();
        }
		
        /// <summary>
        /// Same label building as the kongfu setup, with a minus sign: 500 of a percent type → 500
        /// / 10000 * 100 = 5.0 → "-5.0%". Then refreshes the view.
        /// </summary>
        public void UnSetKongfuEffect(ClientKongfuInfo kongfuInfo)
        {
            var enList = kongfuInfo.GetEnhancePropertiesList();
            string[] enPropertyName = new string[2];
            string[] enPropertyIncrement = new string[2];

            if (enList != null)
            {
                int len = enList.Count < enPropertyName.Length ? enList.Count : enPropertyName.Length;
                for (int i = 0; i < len; i++)
                {
                    enPropertyName[i] = enList[i].Key.PropertiesName;
                    enPropertyIncrement[i] = enList[i].Key.PropertiesType == 0 ?
                        string.Format("-{0}", enList[i].Value.ToString())
                        : string.Format("-{0:F1}%", (enList[i].Value) / 10000.0f * 100);
                }

                _battleTeamUICtrl.UnSetPropertyEffectLabelValue(enPropertyName[0], enPropertyIncrement[0], enPropertyName[1],
                    enPropertyIncrement[1]);
            }
            UpdateDynamicDataToView();
        }

        #endregion

        #region 更新界面

        /// <summary>
        /// Scroll views are re-enabled first because the guide block at the end may disable them in
        /// the same call. The _spriteDict indexers throw KeyNotFoundException if an icon was not
        /// collected, which IsNeedReloadDynamicRes and CollectAllSpriteForLoadDynamicRes are there
        /// to prevent.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            _battleTeamUICtrl.EnableAllScrollView();

            switch (_mode)
            {
                case "SelfBattleTeam":
                    PlayerContext pc = GameClient.instance.playerContext;

                    for (int i = 0; i < LogicData.ConstDefine.BattleTeamSize; i++)
                    {
                        // A locked slot gets no card or sprite even if the context holds one for
                        // it.
                        bool isLocked = !pc.IsBattleTeamSlotUnlocked(i);

                        SpriteInfo spriteInfo = null;
                        ClientCardInfo card = null;

                        if (!isLocked)
                        {
                            card = pc.GetCardInfoByBattleTeamIndex(i);
                            if (card != null)
                            {
                                spriteInfo = _spriteDict[card.confCardPictureInfo.IconRes];
                            }
                        }
                        _battleTeamUICtrl.SetCardIcon(i, isLocked, spriteInfo);
                    }
                    break;
                case "AnotherBattleTeam":
                    // Another team's slots are never shown as locked; empty slots get a null
                    // sprite.
                    for (int i = 0; i < _anotherTeamCardList.Count; i++)
                    {
                        SpriteInfo spriteInfo = null;
                        ClientCardInfo card = null;
                        card = _anotherTeamCardList[i];
                        if (card != null)
                        {
                            spriteInfo = _spriteDict[card.confCardPictureInfo.IconRes];
                        }

                        _battleTeamUICtrl.SetCardIcon(i, false, spriteInfo);
                    }
                    break;
            }

            this._battleTeamUICtrl.SetButtonByMode(this._mode);

            // Re-selects the remembered card, or slot 0 otherwise, without the selection effect.
            // If slot 0 is empty, UpdateSelectedCardInfo returns early and the detail panel keeps
            // its previous content.
            var currSelectedCardInfo = this.GetCurrSelectedCardInfo();
            if (currSelectedCardInfo != null && currSelectedCardInfo.BattleTeamSlotIndex != -1)
            {
                this.UpdateSelectedCardInfo(currSelectedCardInfo.BattleTeamSlotIndex, false);
            }
            else
            {
                this.UpdateSelectedCardInfo(0, false);
            }

            #region 指引设定
            // When a guide step for this screen is triggered by loading, it may scroll to 0.7,
            // freezes the scroll views, blocks input while the guide runs, and queues a pause of
            // the guide task for the next OnUserGuideEnd.
            var ugi = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(BattleTeamUITask).Name));
            if (ugi != null && ugi.IsActivateByUILoading)
            {
                if (ugi.Param == "AutoScrollView") 
                {
                    _battleTeamUICtrl.SetScrollViewPos(0.7f);
                }
                _battleTeamUICtrl.DisableAllScrollView();

                UserGuideUITask.LaunchUserGuide(ugi, null, () => BlockUIInput(), () => UnblockUIInput());
                this.eventOnUserGuideEnd += delegate () { UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name); };
            }
            #endregion
        }

        /// <summary>
        /// Self mode resolves the remembered instance id through playerContext; another-team mode
        /// finds the card whose slot equals the remembered index. Returns null with no selection or
        /// an unknown mode.
        /// </summary>
        private ClientCardInfo GetCurrSelectedCardInfo() {
            switch (this._mode) {
                case "SelfBattleTeam":
                    if (this._currSelectedSelfCardInstanceId != null) {
                        return GameClient.instance.playerContext.GetClientCardInfoById(this._currSelectedSelfCardInstanceId.Value);
                    }
                    return null;
                case "AnotherBattleTeam":
                    if (this._currSelectedAnotherCardIndex != null) {
                        return this._anotherTeamCardList.Find((ClientCardInfo elem) => {
                            return elem != null && elem.BattleTeamSlotIndex == this._currSelectedAnotherCardIndex.Value;
                        });
                    }
                    return null;
            }

            return null;
        }

        /// <summary>
        /// index is a team slot. The selection is updated only when a card is there; an empty slot
        /// returns early, leaving highlight and details unchanged. Otherwise it clears other
        /// highlights, marks the slot and fills stats, links, equipment and kongfu.
        /// </summary>
        private void UpdateSelectedCardInfo(int index, bool needSelectEffect = true)
        {
            Debug.Log("BattleTeamUITask::UpdateSelectedCardInfo " + index);
            ClientCardInfo card = null;
            switch (_mode)
            {
                case "SelfBattleTeam":
                    card = GameClient.instance.playerContext.GetCardInfoByBattleTeamIndex(index);
                    if (card != null) this._currSelectedSelfCardInstanceId = card.CardInstanceId;
                    break;
                case "AnotherBattleTeam":
                    // Indexes the list directly; an index at or past the list's Count throws.
                    // After the cache update the list has BattleTeamSize entries.
                    card = this._anotherTeamCardList[index];
                    if (card != null) this._currSelectedAnotherCardIndex = card.BattleTeamSlotIndex;
                    break;
            }

            if (card == null) return;

            _battleTeamUICtrl.ClearAnySelectedState();

            _battleTeamUICtrl.SetCardSelectedState(index, true, needSelectEffect);
            // The big picture uses the indexer, so NormalPicRes must have been collected;
            // equipment and kongfu icons below fall back to null instead.
            _battleTeamUICtrl.SetCardBigPicture(_spriteDict[card.confCardPictureInfo.NormalPicRes]);
            _battleTeamUICtrl.SetAttack(card.Attack);

            _battleTeamUICtrl.SetHp(card.HPMax);

            _battleTeamUICtrl.SetLevel(card.Level);

            _battleTeamUICtrl.SetEvolution(card.EvolutionLevel);
            _battleTeamUICtrl.SetAttackPower(card.Power);
            _battleTeamUICtrl.CardPictureNameLabel.text = card.CardName;
            _battleTeamUICtrl.SetOverflyLevel(card.OverFlyLevel);

            // Each configured link gets a flag that is true when the card's link slot at the same
            // index is null. Equipment links come first, then kongfu links. m_EquiplinkList and
            // m_KongfulinkList are read at the configured indices, so they need at least as many
            // entries.
            List<KeyValuePair<string, bool>> linkList = new List<KeyValuePair<string, bool>>();
            for (int i = 0; i < card.ConfCardInfo.EquipLink.Count; i++)
            {
                string linkName = card.ConfCardInfo.EquipLink[i].LinkName;
                bool notActive = 
                    (card.m_EquiplinkList[i] == null) ? (true) : (false);
                linkList.Add(new KeyValuePair<string, bool>(linkName, notActive));
            }
            for (int i = 0; i < card.ConfCardInfo.KongfuLink.Count; i++)
            {
                string linkName = card.ConfCardInfo.KongfuLink[i].LinkName;
                bool notActive =
                    (card.m_KongfulinkList[i] == null) ? (true) : (false);
                linkList.Add(new KeyValuePair<string, bool>(linkName, notActive));
            }
            _battleTeamUICtrl.SetLinkInfo(linkList);

            // Equipment slot i maps to EquipSubType i + 1 (slot 0 → 1). Slots past the card's list
            // or holding id 0 are set to null, which clears what a previously shown card left
            // there.
            for (int i = 0; i < LogicData.ConstDefine.CardEquipMax; i++)
            {
                if (i < card.equipList.Count)
                {
                    ClientEquipInfo eqCInfo = card.equipList[i];
                    if (eqCInfo != null && eqCInfo.EquipId != 0)
                    {
                        _battleTeamUICtrl.SetEquip((EquipSubType) (i + 1), eqCInfo, 
                            _spriteDict.ContainsKey(eqCInfo.ConfEquipInfo.IconRes) ? _spriteDict[eqCInfo.ConfEquipInfo.IconRes] : null);
                        continue;
                    }
                }

                _battleTeamUICtrl.SetEquip((EquipSubType)(i + 1), null, null);
            }

            // Unlike equipment, the kongfu slot index is passed as-is.
            for (int i = 0; i < LogicData.ConstDefine.CardKongfuMax; i++)
            {
                if (i < card.kongfuList.Count)
                {
                    ClientKongfuInfo konCInfo = card.kongfuList[i];
                    if (konCInfo != null && konCInfo.KongfuId != 0)
                    {
                        _battleTeamUICtrl.SetGongfu(i, konCInfo, 
                            _spriteDict.ContainsKey(konCInfo.ConfKongfuInfo.IconRes) ? _spriteDict[konCInfo.ConfKongfuInfo.IconRes] : null);
                        continue;
                    }
                }

                _battleTeamUICtrl.SetGongfu(i, null, null);
            }
        }
        #endregion

        #endregion

        #region 响应按键处理
        /// <summary>
        /// After the guard, sound and guide step, the player's level must meet the ChangeCard
        /// requirement; otherwise a tip is shown. Then it pauses and opens the card list for the
        /// selected card and its slot. With no self selection, the .Value read throws inside the
        /// setup callback.
        /// </summary>
        private void OnCardReplaceButtonClick()
        {
            if (_blockUIInput || (state != TaskState.Running)) return;
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            ConfMainSceneUIFunctionLevelRequirement levelReq = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.ChangeCard);
            if (GameClient.instance.playerContext.bjLevel < levelReq.NeedLevel)
            {
                TipsBoxTask.Show(levelReq.LowerLevelInfo);
                return;
            }

            Pause();
            UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate (CardListUITask task)
            {
                task.SetupForStart("ChangeCard", 
                    this._currSelectedSelfCardInstanceId.Value,
                    this.GetCurrSelectedCardInfo().BattleTeamSlotIndex,
                    true,
                    new Action(ReturnToCurrView));
            });
        }

        /// <summary>
        /// Input is blocked before the request and unblocked first in onStop. onStop is subscribed
        /// before Start so no completion is missed. Failure order: relogin message, then Result -2
        /// ("NoneOfFreeEquip"), then a generic failure message.
        /// </summary>
        private void OnEquipNowButtonClick()
        {
            Debug.Log("BattleTeamUITask::OnEquipNowButtonClick");

            if (_blockUIInput || (state != TaskState.Running)) return;
            OnUserGuideEnd();
            BlockUIInput();

            AutoEquipReqNetTask netTask = new AutoEquipReqNetTask();

            netTask.onStop += delegate (Task task)
            {
                UnblockUIInput();
                AutoEquipReqNetTask autoEquipReqNetTask = (task as AutoEquipReqNetTask);
                if (autoEquipReqNetTask.isSuccess)
                {
                    UpdateDynamicDataAndView();
                }
                else if (autoEquipReqNetTask.isRelogin == true)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", "").Value);
                }
                else if (autoEquipReqNetTask.Result == -2)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NoneOfFreeEquip", "NoneOfFreeEquip").Value);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", "NetTaskFail").Value);
                }
            };
            // The slot comes from the current selection, so a card must be selected when the
            // button is pressed.
            netTask.slotIndex = (uint)this.GetCurrSelectedCardInfo().BattleTeamSlotIndex;
            netTask.Start();
        }

        /// <summary>
        /// Checks the Cultivation level requirement, then reuses OnCardPictureClick; isEnhance is
        /// read and cleared in that method's setup callback to open the Enhance page instead of
        /// DetailInfo.
        /// </summary>
        private void OnEnhanceButtonClick()
        {            
            Debug.Log("BattleTeamUITask :: OnCultivationButtonClick");
             OnUserGuideEnd();

            ConfMainSceneUIFunctionLevelRequirement levelReq = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.Cultivation);
            if (GameClient.instance.playerContext.bjLevel < levelReq.NeedLevel) 
            {
                TipsBoxTask.Show(levelReq.LowerLevelInfo);
                return;
            }
            isEnhance = true;
            this.OnCardPictureClick();
        }

        /// <summary>
        /// Empty slots 3, 4 and 5 or above are level-gated by their own requirement types; slots
        /// 0–2 have none. In self mode it pauses and opens the card list aimed at the empty slot.
        /// For another team nothing opens.
        /// </summary>
        private void OnCardEmptyIconClick(int index) {
            Debug.Log("BattleTeamUITask::OnCardIconClick");
            if (_blockUIInput || (state != TaskState.Running)) return;

            OnUserGuideEnd();
            if (index == 3)
            {
                ConfMainSceneUIFunctionLevelRequirement levelReq = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.OnBattleAddButton4);
                if (GameClient.instance.playerContext.bjLevel < levelReq.NeedLevel)
                {
                    TipsBoxTask.Show(levelReq.LowerLevelInfo);
                    return;
                }
            }
            else if (index == 4)
            {
                ConfMainSceneUIFunctionLevelRequirement levelReq = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.OnBattleAddButton5);
                if (GameClient.instance.playerContext.bjLevel < levelReq.NeedLevel)
                {
                    TipsBoxTask.Show(levelReq.LowerLevelInfo);
                    return;
                }
            }
            else if (index >= 5)
            {
                ConfMainSceneUIFunctionLevelRequirement levelReq = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.OnBattleEmptyButton5);
                if (GameClient.instance.playerContext.bjLevel < levelReq.NeedLevel)
                {
                    TipsBoxTask.Show(levelReq.LowerLevelInfo);
                    return;
                }
            }

            switch (_mode)
            {
                case "SelfBattleTeam":
                    Pause();
                    UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, delegate (CardListUITask task)
                    {
                        //为了添加上阵，所以传递奇怪的参数：ChangeCard,0
                        task.SetupForStart("ChangeCard", 0, index, true, new Action(ReturnToCurrView));
                    });
                    break;
                case "AnotherBattleTeam":
                    break;
            }

        }

        /// <summary>
        /// Occupied slots 3 and 4 are level-gated like the add buttons before the slot is selected
        /// with the selection effect.
        /// </summary>
        private void OnCardIconClick(int index)
        {
            Debug.Log($"BattleTeamUITask::OnCardIconClick index={index}");
            if (_blockUIInput || (state != TaskState.Running)) return;
            OnUserGuideEnd();
            if(index ==3)
            {
                ConfMainSceneUIFunctionLevelRequirement levelReq = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.OnBattleAddButton4);
                if (GameClient.instance.playerContext.bjLevel < levelReq.NeedLevel)
                {
                    TipsBoxTask.Show(levelReq.LowerLevelInfo);
                    return;
                }
            }
            if (index == 4)
            {
                ConfMainSceneUIFunctionLevelRequirement levelReq = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.OnBattleAddButton5);
                if (GameClient.instance.playerContext.bjLevel < levelReq.NeedLevel)
                {
                    TipsBoxTask.Show(levelReq.LowerLevelInfo);
                    return;
                }
            }

            UpdateSelectedCardInfo(index);
        }

        /// <summary>
        /// Shows the formation layer over the team with the team's current formation; closing it
        /// sends the formation.
        /// </summary>
        private void OnFormationButtonClick()
        {
            // The formation controller is found on first use and its close handler subscribed
            // once; the formation is reloaded from playerContext on every open, so edits discarded
            // earlier do not persist.
            if (_blockUIInput || (state != TaskState.Running)) return;
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            if (_formationUICtrl == null)
            {
                // Takes the first controller in the layer; an empty result throws
                // IndexOutOfRangeException.
                _formationUICtrl = _formationUILayer.GetComponentsInChildren<BattleTeamFormationUIController>(true)[0];
                _formationUICtrl.EventOnCloseButtonClick += OnFormationUICloseButtonClick;
            }
            PlayerContext pc = GameClient.instance.playerContext;
            _formationUICtrl.SetFormation(pc.battleTeamCardList, pc.battleTeamGridList, _spriteDict);
            SceneManager.instance.PushStack(_formationUILayer);
        }

        /// <summary>
        /// Removes the formation layer, then sends the layout the formation controller holds, which
        /// the net task reads in StartNetWorking. The view is refreshed on success and on failure,
        /// so the slots show the context's current data in both cases.
        /// </summary>
        private void OnFormationUICloseButtonClick()
        {
            if (_blockUIInput || (state != TaskState.Running)) return;
            PMCommonUtility.PlaySoundWithID("CancelButton");
            OnUserGuideEnd();

            var sceneManager = SceneManager.instance;
            sceneManager.RemoveFromStack(_formationUILayer);

            //执行服务器推送
            BlockUIInput();

            BattleTeamChangeFormationNetTask netTask = new BattleTeamChangeFormationNetTask(this);
            netTask.onStop += delegate (Task task) {
                UnblockUIInput();
                BattleTeamChangeFormationNetTask changeFormationNetTask = (task as BattleTeamChangeFormationNetTask);
                if (changeFormationNetTask.isSuccess)
                {
                    UpdateDynamicDataToView();
                }
                else
                {
                    UpdateDynamicDataToView();
                    if (changeFormationNetTask.isRelogin == true)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", "").Value);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", "").Value);
                    }
                }
            };

            netTask.Start();
        }

        /// <summary>
        /// Gongfu slot ctrl.Index maps to KongfuSubType Index + 1. Only the self team can fill an
        /// empty slot; another team's empty slot does nothing.
        /// </summary>
        private void OnEmptyGongfuClick(BattleTeamUIGongfuController ctrl)
        {
            Debug.Log("OnEmptyGongfuClick");
            if (_blockUIInput || (state != TaskState.Running)) return;

            OnUserGuideEnd();

            switch (_mode)
            {
                case "SelfBattleTeam":
                    Pause();
                    UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name, delegate (KongfuListUITask task)
                    {
                        task.SetupForStart("KongfuSet", GetCurrSelectedCardInfo(), (KongfuSubType)(ctrl.Index + 1), null, false, true, new Action(ReturnToCurrView));
                    });

                    break;
                case "AnotherBattleTeam":
                    break;
            }
        }

        /// <summary>
        /// Pauses before the switch, then opens the card info screen. The selected card is read
        /// before StartUITask, and the setup callback uses that captured card. Another team gets an
        /// empty button list and always the DetailInfo page.
        /// </summary>
        private void OnCardPictureClick()
        {
            Debug.Log("BattleTeamUITask::OnCardPictureClick");
            if (_blockUIInput || (state != TaskState.Running)) return;

            OnUserGuideEnd();

            Pause();
            switch (_mode)
            {
                case "SelfBattleTeam":
                    ClientCardInfo card = GetCurrSelectedCardInfo();
                    currentCardInfo = card;
                    UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate (CardInfoUITask task)
                    {
                        if(isEnhance)
                        {
                            isEnhance = false;
                            task.SetupOnStart(card, "CultivationButton,ChangeCardButton", new Action(ReturnToCurrView), "Enhance");
                        }
                        else
                        {
                            task.SetupOnStart(card, "CultivationButton,ChangeCardButton", new Action(ReturnToCurrView), "DetailInfo");
                        }
                    });
                    break;
                case "AnotherBattleTeam":
                    ClientCardInfo card2 = GetCurrSelectedCardInfo();
                    UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate (CardInfoUITask task)
                    {
                        task.SetupOnStart(card2, "", new Action(ReturnToCurrView), "DetailInfo");
                    });

                    break;
            }
        }

        /// <summary>
        /// Opens the detail screen without pausing this task. Self mode adds callbacks keyed by
        /// button names: removing shows the negative effect through UnSetKongfuEffect, and the
        /// enhance button reopens this screen. Another team gets no buttons.
        /// </summary>
        private void OnKongfuSpriteClick(BattleTeamUIGongfuController ctrl)
        {
            Debug.Log("OnGonfuSpriteClick");
            if (_blockUIInput || (state != TaskState.Running)) return;
            OnUserGuideEnd();

            switch (_mode)
            {
                case "SelfBattleTeam":
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, delegate (EquipKongfuDetailUITask task)
                    {
                        var extraClickCallBack = new Dictionary<string, Action>();
                        extraClickCallBack.Add("RemoveButtonAndUnSetKongfuEffect", () => UnSetKongfuEffect(ctrl.KongfuInfo));
                        extraClickCallBack.Add("KongfuEnhanceButton", new Action(ReturnToCurrView));                        
                        task.SetupForStart(ctrl.KongfuInfo, ctrl.KongfuInfo.GetOwner(), "ExchangeButton,KongfuEnhanceButton,RemoveButton", extraClickCallBack, this);
                    });
                    break;
                case "AnotherBattleTeam":
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, delegate (EquipKongfuDetailUITask task)
                    {
                        var extraClickCallBack = new Dictionary<string, Action>();
                        task.SetupForStart(ctrl.KongfuInfo, ctrl.KongfuInfo.GetOwner(), "", extraClickCallBack, this);
                    });
                    break;
            }
        }

        /// <summary>
        /// Self mode pauses and opens the equipment list in "EquipSet" for the selected card and
        /// the clicked slot's type; another team does nothing.
        /// </summary>
        private void OnEmptyEquipmentClick(BattleTeamUIEquipController ctrl)
        {
            Debug.Log("OnEmptyEquipmentClick");
            if (_blockUIInput || (state != TaskState.Running)) return;
            OnUserGuideEnd();

            switch (_mode)
            {
                case "SelfBattleTeam":
                    Pause();
                    UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name, delegate (EquipListUITask task)
                    {
                        task.SetupForStart("EquipSet", GetCurrSelectedCardInfo(), ctrl.EquipType, ctrl.EquipInfo, false, true, new Action(ReturnToCurrView));
                    });

                    break;
                case "AnotherBattleTeam":
                    break;
            }
        }

        /// <summary>
        /// Like the kongfu detail, opened without a pause. "RemoveButton" only refreshes the view,
        /// while "RemoveButtonAndUnSetEffect" also shows the removed stats as negative changes.
        /// </summary>
        private void OnEquipmentSpriteClick(BattleTeamUIEquipController ctrl)
        {
            Debug.Log("OnEquipmentSpriteClick");

            if (_blockUIInput || (state != TaskState.Running)) return;
            OnUserGuideEnd();

            switch (_mode)
            {
                case "SelfBattleTeam":
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, delegate (EquipKongfuDetailUITask task)
                    {                        
                        var extraClickCallBack = new Dictionary<string, Action>();
                        extraClickCallBack.Add("RemoveButton", () => UpdateDynamicDataToView());
                        extraClickCallBack.Add("RemoveButtonAndUnSetEffect", () => UnSetEquipEffect(ctrl.EquipInfo));
                        extraClickCallBack.Add("EquipEnhanceButton", new Action(ReturnToCurrView));
                        task.SetupForStart(ctrl.EquipInfo, ctrl.EquipInfo.GetOwner(), "ExchangeButton,EquipEnhaceButton,RemoveButton", extraClickCallBack);
                    });

                    break;
                case "AnotherBattleTeam":
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, delegate (EquipKongfuDetailUITask task)
                    {
                        var extraClickCallBack = new Dictionary<string, Action>();                       
                        task.SetupForStart(ctrl.EquipInfo, ctrl.EquipInfo.GetOwner(), "", extraClickCallBack);
                    });

                    break;
            }
        }

        /// <summary>
        /// Acts only when a return action exists, which SetupForStartByAnotherTeam supplies. This
        /// task is paused before the action runs, so the previous screen takes over from a paused
        /// task.
        /// </summary>
        private void OnReturnButtonClick()
        {
            if (_blockUIInput || (state != TaskState.Running)) return;
            PMCommonUtility.PlaySoundWithID("CancelButton");
            OnUserGuideEnd();
            if (_returnAction != null)
            {
                this.Pause();
                _returnAction();
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Used as the "back" callback of child screens: restarts this task by name and, in the
        /// setup callback, reapplies this instance's mode, team data, return action and selection.
        /// </summary>
        private void ReturnToCurrView() {
            UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, delegate (BattleTeamUITask returnTask) {
                switch (this._mode)
                {
                    case "SelfBattleTeam":
                        returnTask.SetupForStartBySelfTeam(this._currSelectedSelfCardInstanceId);
                        break;
                    case "AnotherBattleTeam":
                        returnTask.SetupForStartByAnotherTeam(_anotherTeamInfo, _returnAction, _currSelectedAnotherCardIndex);
                        break;
                }
            });
        }
        #endregion

        #region Private Member
        /// <summary>
        /// Views the base _uiCtrl as this screen's controller; the as cast yields null if _uiCtrl
        /// holds another controller type.
        /// </summary>
        private BattleTeamUIController _battleTeamUICtrl
        {
            get { return _uiCtrl as BattleTeamUIController; }
            set { _uiCtrl = value; }
        }

        private QuaterexScreenLayer _formationUILayer;
        private BattleTeamFormationUIController _formationUICtrl;
        /// <summary>
        /// Context timestamp of the self-team data last cached, compared in
        /// IsNeedUpdateDynamicDataCache.
        /// </summary>
        private DateTime _LastBattleTeamInfoUpdateTime;
        /// <summary>
        /// Self-mode selection, by card instance id, so it survives cards moving between slots.
        /// </summary>
        private ulong? _currSelectedSelfCardInstanceId;
        /// <summary>
        /// Another-team selection, by slot index, which equals that team's instance id.
        /// </summary>
        private int? _currSelectedAnotherCardIndex;
        private List<ProBattleSlotInfo> _anotherTeamInfo;
        //"SelfBattleTeam", "AnotherBattleTeam"
        private string _mode;
        /// <summary>
        /// One-shot flag: set by OnEnhanceButtonClick, cleared when the card info screen is set up.
        /// </summary>
        private bool isEnhance = false;
        /// <summary>
        /// Set only by SetupForStartByAnotherTeam; OnReturnButtonClick does nothing without it.
        /// </summary>
        private Action _returnAction;

        #endregion

        /// <summary>
        /// Sends the formation currently held by the UI task's formation controller and waits for
        /// the ack. It keeps the UI task to reach its private _formationUICtrl. An ack of 0 means
        /// success, and Stop fires the onStop handler set in OnFormationUICloseButtonClick.
        /// </summary>
        private class BattleTeamChangeFormationNetTask : NetworkTransactionTask
        {
            private BattleTeamUITask _uiTask;

            public BattleTeamChangeFormationNetTask(BattleTeamUITask uiTask)
                : base(typeof(BattleTeamChangeFormationNetTask).Name)
            {
                _uiTask = uiTask;}

            protected override void RegisterNetworkEvent()
            {
                base.RegisterNetworkEvent();
                // The ack handler is registered with the base registration and removed in
                // UnregisterNetworkEvent.
                GameClient.instance.playerContext.EventOnBattleTeamChangeFormationAck += OnBattleTeamChangeFormationAck;
            }

            protected override void UnregisterNetworkEvent()
            {
                GameClient.instance.playerContext.EventOnBattleTeamChangeFormationAck -= OnBattleTeamChangeFormationAck;
                base.UnregisterNetworkEvent();
            }

            protected override void StartNetWorking()
            {
                base.StartNetWorking();
                List<ulong> idList = null;
                List<uint> gridList = null;
                // Card ids and their grid positions come as two lists.
                _uiTask._formationUICtrl.GetBattleTeamCardIdList(out idList, out gridList);

                GameClient.instance.playerContext.OnBattleTeamChangeFormation(idList, gridList, this._uiTask._formationUICtrl.GetBattleGridList());
            }

            private void OnBattleTeamChangeFormationAck(int ret)
            {
                isSuccess = (ret == 0);
                Stop();
            }
        }

        /// <summary>
        /// Requests automatic equipping of one team slot; slotIndex must be set before Start
        /// because StartNetWorking reads it. The ack's code is kept in Result so the caller can
        /// tell -2 apart from other failures.
        /// </summary>
        private class AutoEquipReqNetTask : NetworkTransactionTask
        {
            public uint slotIndex = 0;
            public AutoEquipReqNetTask()
                : base(typeof(AutoEquipReqNetTask).Name)
            { }

            protected override void RegisterNetworkEvent()
            {
                base.RegisterNetworkEvent();
                GameClient.instance.playerContext.EventOnAutoEquipAck += OnMallInfoAck;
            }

            protected override void UnregisterNetworkEvent()
            {
                GameClient.instance.playerContext.EventOnAutoEquipAck -= OnMallInfoAck;
                base.UnregisterNetworkEvent();
            }

            protected override void StartNetWorking()
            {
                base.StartNetWorking();
                GameClient.instance.playerContext.OnAutoEquipReq(slotIndex);
            }

            private void OnMallInfoAck(AutoEquipAck ack)
            {
                // Result 0 is success; any other code is copied to Result before Stop runs the
                // onStop handler.
                isSuccess = ack.Result == 0;
                Result = ack.Result;
                Stop();
            }
            public int Result
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Actions queued by the guide code run once at the next OnUserGuideEnd and are then
        /// cleared; OnPause and OnStop also clear them.
        /// </summary>
        private event Action eventOnUserGuideEnd;
     
        /// <summary>
        /// Static handler queued by OnUserGuideEnd to pause the guide task when the next guide step
        /// ends.
        /// </summary>
        static void UITaskPauseA()
        {UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name); 
        }
      

        /// <summary>
        /// Runs and clears queued actions first, pausing any running guide, before a
        /// click-triggered guide step for this screen can be launched and its own pause queued.
        /// With the opposite order, the newly queued pause would run at once.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (this.eventOnUserGuideEnd != null)
            {
                this.eventOnUserGuideEnd();
                this.eventOnUserGuideEnd = null;
            }

            ConfUserGuideData ugi = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(BattleTeamUITask).Name));
            if (ugi != null && ugi.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(ugi, null, () => this.BlockUIInput(), () => UnblockUIInput());
                this.eventOnUserGuideEnd += UITaskPauseA;
            }
        }
    }
}
