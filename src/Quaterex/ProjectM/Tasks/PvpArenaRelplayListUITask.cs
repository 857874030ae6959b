/*
 * Lists the stored PVP arena records carried by a PVPRecordListAck and starts a replay when one is
 * chosen. SetupForStart must supply the ack before dynamic loading. Loading turns its records into
 * ClientPVPRecordInfo, sorts them newest first and loads one team-leader icon per record through a
 * LoadAssetsTask. OnDynamicResLoadFinished attaches the loaded atlases, and the completed view is
 * filled and wired to the close and replay handlers. A replay click runs PVPRecordReplayReqNetTask
 * and, on success, pauses this task and opens PvpBattleTask with the two names ordered by the
 * player's team side.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using UnityEngine;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.ClientLogicData;

namespace Quaterex.ProjectM.Tasks
{
    //远程数据查看UI
    class PvpArenaRelplayListUITask : UITaskBase
    {
        /// <summary>
        /// Set by SetupForStart; StartLoadDynamicRes reads its RecordList, so it must be set before
        /// the task loads.
        /// </summary>
        private PVPRecordListAck _pvpRecordListAck;
        private List<ClientPVPRecordInfo> _recordDataList = new List<ClientPVPRecordInfo>();
        /// <summary>
        /// One icon sprite per record, keyed by record instance id; records without a card picture
        /// config get no entry.
        /// </summary>
        private Dictionary<ulong, SpriteInfo> _mapRecordId2Sprite = new Dictionary<ulong, SpriteInfo>();
        

        public PvpArenaRelplayListUITask()
            : base(typeof(PvpArenaRelplayListUITask).Name)
        {
            
        }

        public void SetupForStart(PVPRecordListAck ack)
        {
            _pvpRecordListAck = ack;
        }


        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneManager = SceneManager.instance;
            _uiLayer = sceneManager.FindOrCreateLayer("PvpArenaRelplayListUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("PvpArenaRelplayListUI"));
            _uiLayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// Returning true from both checks makes every start rebuild the record list and reload its
        /// icons.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            //根据recordId读取动态数据到界面
            return true;
        }
        
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        protected override void StartLoadDynamicRes(Action<Task> OnFinished)
        {
            // The flag is cleared here and set again in OnDynamicResLoadFinished, so completion
            // waits for the new sprites. ClearDynamicRes empties the list and sprite map so
            // records from an earlier ack are not appended twice.
            _isDynamicResLoaded = false;

            //unload old dynamic res
            ClearDynamicRes();

            //load new dynamic res
            foreach (ProPVPRecordListBriefInfo briefInfo in _pvpRecordListAck.RecordList)
            {
                _recordDataList.Add(new ClientPVPRecordInfo(briefInfo));
            }

            // Sort record list by fight time in desending order
            _recordDataList.Sort(delegate(ClientPVPRecordInfo data1, ClientPVPRecordInfo data2)
            {
                // Returns -1 when data1 is later, which puts the newest first: fight times 100,
                // 300, 200 sort to 300, 200, 100. Equal times compare as 0, and List.Sort keeps no
                // fixed order between them.
                if (data1.GetFightTime() > data2.GetFightTime())
                    return -1;
                if (data1.GetFightTime() < data2.GetFightTime())
                    return 1;

                return 0;
            });


            // Collect sprite list to be loaded
            HashSet<string> spriteAtlasPath2Load = new HashSet<string>();
            foreach (var recordInfo in _recordDataList)
            {
                //名字图片
                ConfCardPictureInfo confCardPictureInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(recordInfo.GetPVPRecordEnemyTeamLeaderCardId());
                if (null != confCardPictureInfo)
                {
                    // Atlas paths go into a HashSet, so records sharing an atlas cause a single
                    // load, while the map still holds a separate SpriteInfo per record.
                    _mapRecordId2Sprite[recordInfo.GetPVPRecordInstanceId()] = new SpriteInfo(confCardPictureInfo.IconRes);
                    spriteAtlasPath2Load.Add(_mapRecordId2Sprite[recordInfo.GetPVPRecordInstanceId()].atlasPath);
                }
            }

            // Load sprite in parallel
            Dictionary<string, UnityEngine.Object> loadedAssets = new Dictionary<string, UnityEngine.Object>();
            LoadAssetsTask task = new LoadAssetsTask("LoadRelplayListUISprite",
                spriteAtlasPath2Load, loadedAssets);
            // The caller's callback is hooked to the load task's onStop event;
            // OnDynamicResLoadFinished expects to receive that LoadAssetsTask.
            if (null != OnFinished)
                task.onStop += OnFinished;
        }


        protected override void OnDynamicResLoadFinished(Task task)
        {
            LoadAssetsTask loadAssetsTask = task as LoadAssetsTask;
            if (null == loadAssetsTask)
            {
                Debug.LogError("Unexpected task.");
                return;
            }


            foreach (var kv in _mapRecordId2Sprite)
            {
                UnityEngine.Object assetObject = null;
                // A record whose atlas path is missing from the loaded assets, or whose asset has
                // no UIAtlas component, is logged by record id and skipped; the others get their
                // atlas set.
                if (!loadAssetsTask.loadedAssets.TryGetValue(kv.Value.atlasPath, out assetObject))
                {
                    Debug.LogError("can not load res " + kv.Key);
                    continue;
                }
                GameObject gameObject = assetObject as GameObject;
                if (null != gameObject)
                {
                    kv.Value.atlas = gameObject.GetComponent<UIAtlas>();
                }

                if (null == kv.Value.atlas)
                {
                    Debug.LogError("can not load res " + kv.Key);
                    continue;
                }
            }

            // Mark resource loaded complete
            _isDynamicResLoaded = true;


            if (CheckLoadResComplete())
                OnLoadResComplete();
        }

        protected override void OnLoadResComplete()
        {

            SceneManager sceneManager = SceneManager.instance;
            sceneManager.PushStack(_uiLayer);

            // The controller is found and the close handler attached only on the first load, so
            // later loads do not add the handler again.
            if (null == _uiCtrl)
            {
                PvpArenaRelplayListUIController[] items = _uiLayer.GetComponentsInChildren<PvpArenaRelplayListUIController>(true);

                if (items.Length == 0)
                    throw new Exception("PvpArenaRelplayListUIController can not find");
                _uiCtrl = items[0] as PvpArenaRelplayListUIController;

                (_uiCtrl as PvpArenaRelplayListUIController).eventOnButtonCloseClick += OnButtonCloseClick;
            }
            
            UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            PvpArenaRelplayListUIController controller = _uiCtrl as PvpArenaRelplayListUIController;

            controller.UpdatePVPRecords(_recordDataList, _mapRecordId2Sprite);

            foreach (PvpArenaRelplayListItemUIController item in controller.itemList)
            { 
                item.eventOnReplayButtonClick += OnButtonReplayClick;
            }
        }

        protected override void ClearDynamicRes()
        {
            _recordDataList.Clear();
            _mapRecordId2Sprite.Clear();
        }

        
        #region UI Event

        private void OnButtonCloseClick()
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");
            Pause();
        }

        private void OnButtonReplayClick(PvpArenaRelplayListItemUIController sender)
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Input stays blocked until the replay request stops, so a second click cannot start
            // another request in the meantime.
            BlockUIInput();

            PVPRecordReplayReqNetTask task = new PVPRecordReplayReqNetTask(sender.recordInstanceId);
            task.onStop += delegate(Task task1)
            {

                UnblockUIInput();

                PVPRecordReplayReqNetTask task2 = task1 as PVPRecordReplayReqNetTask;
                if (task2.isSuccess)
                {
                    Pause();

                    ClientPVPRecordInfo enemyRecordInfo = null;
                    // ForEach scans every record and keeps the last one whose instance id matches
                    // the clicked item; if none matches, enemyRecordInfo stays null.
                    _recordDataList.ForEach((elem => {
                        if (elem.GetPVPRecordInstanceId() == sender.recordInstanceId) enemyRecordInfo = elem;
                    }));

                    // 配置阵营
                    int selfTeamIndex = enemyRecordInfo.GetPVPRecordSelfTeamIndex();
                    string selfName = GameClient.instance.playerContext.bjName;
                    string anotherName = enemyRecordInfo.GetPVPRecordEnemyName();
                    ProPVPFightInfo fightInfo = task2.Msg.Record;

                    // Team indexes 0 and 2 put the player on side 0. For example, selfTeamIndex 2
                    // gives name0 the player's name, name1 the enemy's and team_index 0, while 1
                    // or any other value swaps the names and gives team_index 1.
                    string name0 = (selfTeamIndex == 0 || selfTeamIndex == 2) ? selfName : anotherName;
                    string name1 = (selfTeamIndex == 0 || selfTeamIndex == 2) ? anotherName : selfName;
                    int team_index = (selfTeamIndex == 0 || selfTeamIndex == 2) ? 0 : 1;

                    // 开启远程回放
                    UITaskManager.Instance.StartUITask<PvpBattleTask>(typeof(PvpBattleTask).Name, delegate(PvpBattleTask battleTask)
                    {
                        battleTask.SetupForStart(fightInfo, null, name0, name1, team_index, typeof(PvpArenaRelplayListUITask));
                    });

                }
                else if (task2.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                }
            };

            // The onStop handler is attached above, before Start is called.
            task.Start();
        }
        #endregion
    }
}
