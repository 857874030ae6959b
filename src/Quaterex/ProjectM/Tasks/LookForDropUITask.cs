/*
 * Shows where a card or equipment fragment can be obtained. SetupForStart records the fragment,
 * the mode, the opening task and a return action, and must run before the task starts, because the
 * cache and view branch on _mode and read that mode's fragment info. The cache step copies the
 * fragment's drop sources from the player context and works out one picture path per source plus
 * the fragment icon; those paths become the sprites to load, and once loaded the controller gets
 * the name, counts and per-source pictures. Clicking a source pauses this task and its opener and
 * starts the level-selection task.
 */
using UnityEngine;
using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
    public class LookForDropUITask : UITaskBase
    {
        public LookForDropUITask() : base(typeof(LookForDropUITask).Name) { }

        ClientCardFragmentInfo _cardFragmentInfo = null;
        ClientEquipFragmentInfo _equipFragmentInfo = null;
        string _fragmentIconPath = null;
        /// <summary>
        /// Holds "CardFragment" or "EquipFragment". Any other value, including null when no setup
        /// ran, reaches the default branches, so no fragment data is gathered or shown.
        /// </summary>
        string _mode = null;

        /// <summary>
        /// The opening task is paused together with this one before leaving. The return action is
        /// never invoked here; it is only handed on to PveInstanceLevelsTask.
        /// </summary>
        UITaskBase _srcUITask = null;
        System.Action _returnAction = null;

        public void SetupForStart(ClientCardFragmentInfo cardfragment, UITaskBase srcUITask, System.Action returnAction)
        {
            _cardFragmentInfo = cardfragment;
            _srcUITask = srcUITask;
            _mode = "CardFragment";
            _returnAction = returnAction;
        }

        public void SetupForStart(ClientEquipFragmentInfo equipFragment, UITaskBase srcUITask, System.Action returnAction)
        {
            _equipFragmentInfo = equipFragment;
            _srcUITask = srcUITask;
            _mode = "EquipFragment";
            _returnAction = returnAction;
        }

        /// <summary>
        /// Pauses the opener first and then this task. _srcUITask must have been supplied by
        /// SetupForStart, or the first call fails.
        /// </summary>
        protected void PauseWithSrcUITask()
        {
            _srcUITask.Pause();
            Pause();
        }

        /// <summary>
        /// Finds or creates the prefab layer and subscribes the base class's callback to its
        /// events, so loading continues once the layer reports it is ready.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager scene = SceneManager.instance;
            _uiLayer = scene.FindOrCreateLayer("LookForDropUIPrefab", ScreenLayerType.UI, ResourcePathHelper.GetResPath("LookForDropUIPrefab"));
            _uiLayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// These two lists run in parallel: entry i of _dropInfoSpriteList is the picture path for
        /// _dropInfoList[i], and the view relies on that alignment.
        /// </summary>
        List<FragmentDropInfo> _dropInfoList = new List<FragmentDropInfo>();
        List<string> _dropInfoSpriteList = new List<string>();
        protected override void UpdateDynamicDataCacheImpl()
        {
            // Both lists and the icon path are reset first, so a rebuild never keeps entries from
            // an earlier call.
            _dropInfoList.Clear();
            _dropInfoSpriteList.Clear();
            _fragmentIconPath = null;

            switch(_mode)
            {
                case "CardFragment":
                    // A fragment with no entry in the drop dictionary leaves the list empty, and
                    // the view then shows no drop sources. The icon path is still set below.
                    if (GameClient.instance.playerContext.CardFragmentDropDict.ContainsKey(_cardFragmentInfo.CardId))
                        _dropInfoList.AddRange(GameClient.instance.playerContext.CardFragmentDropDict[_cardFragmentInfo.CardId]);
                    _fragmentIconPath = _cardFragmentInfo.confCardPictureInfo.IconRes;
                    break;
                case "EquipFragment":
                    if (GameClient.instance.playerContext.EquipFragmentDropDict.ContainsKey(_equipFragmentInfo.EquipId))
                        _dropInfoList.AddRange(GameClient.instance.playerContext.EquipFragmentDropDict[_equipFragmentInfo.EquipId]);
                    _fragmentIconPath = _equipFragmentInfo.ConfEquipInfo.IconRes;
                    break;
                default:
                    break;
            }

            // One path is added per drop, even when it is empty, so the two lists keep the same
            // length.
            foreach (FragmentDropInfo dropInfo in _dropInfoList)
            {
                _dropInfoSpriteList.Add(dropInfo.GetPveInstancePicturePath());
            }
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            //头像
            if (!string.IsNullOrEmpty(_fragmentIconPath))
            {
                // The icon goes in first. Drop pictures below skip keys already present, so a
                // source picture that shares the icon's path is not requested twice.
                spriteDict.Add(_fragmentIconPath, new SpriteInfo(_fragmentIconPath));
            }

            //从谁身上掉落
            foreach (string s in _dropInfoSpriteList)
            {
                // Empty paths and repeats are skipped. For example, three drops with the same
                // instance picture produce a single SpriteInfo.
                if (!string.IsNullOrEmpty(s) && !spriteDict.ContainsKey(s))
                {
                    spriteDict.Add(s, new SpriteInfo(s));
                }
            }
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("LookForDropUITask::OnLoadResComplete");

            SceneManager scene = SceneManager.instance;
            // The layer is pushed onto the scene stack on every load completion, before the
            // controller is looked up.
            scene.PushStack(_uiLayer);

            // The controller lookup and the close subscription happen only while no controller is
            // stored yet. _baseController writes through to the base _uiCtrl, so later loads reuse
            // it.
            if (_baseController == null)
            {
                LookForDropUIController[] components = _uiLayer.GetComponentsInChildren<LookForDropUIController>(true);
                if (components.Length == 0)
                    throw new System.Exception("LookForDropUIController can not find");
                else
                    _baseController = components[0] as LookForDropUIController;

                _baseController.eventOnCloseButtonClick += new System.Action(OnCloseButtonClick);
            }

            UpdateDynamicDataToView();

            // Input is unblocked only after the view has been filled.
            UnblockUIInput();
        }


        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // If the icon sprite was not loaded, null is passed to the controller instead.
            SpriteInfo mainDropItemSp = _spriteDict.ContainsKey(_fragmentIconPath) ? _spriteDict[_fragmentIconPath] : null;
            switch(_mode)
            {
                case "CardFragment":
                    // The displayed name is the card name plus a fixed suffix. The current count
                    // and the card config's FragmentCount are cast to int.
                    string mainDropItemName = _cardFragmentInfo.CardName + "碎片";
                    int mainDropItemCurCount = (int)_cardFragmentInfo.CurrCount;
                    int mainDropItemMaxCount = (int)_cardFragmentInfo.confCardInfo.FragmentCount;
                    _baseController.SetDropItemBaseInfo(mainDropItemSp, mainDropItemName, mainDropItemCurCount, mainDropItemMaxCount);
                    break;
                case "EquipFragment":
                    // For equipment, the maximum comes from the equip config's CombineCount rather
                    // than a fragment count.
                    string equipname = _equipFragmentInfo.ConfEquipInfo.Name + "碎片";
                    int equipcurrcount = (int)_equipFragmentInfo.CurrCount;
                    int equipmaxcount = (int)_equipFragmentInfo.ConfEquipInfo.CombineCount;
                    _baseController.SetDropItemBaseInfo(mainDropItemSp, equipname, equipcurrcount, equipmaxcount);
                    break;
                default:
                    break;
            }

            // Builds a sprite list parallel to _dropInfoList, using null for any path missing from
            // the loaded sprites, so the controller receives two lists of equal length.
            List<SpriteInfo> dropItemPveIntanceSpriteList = new List<SpriteInfo>();
            foreach (string s in _dropInfoSpriteList)
            {
                if (_spriteDict.ContainsKey(s))
                    dropItemPveIntanceSpriteList.Add(_spriteDict[s]);
                else
                    dropItemPveIntanceSpriteList.Add(null);
            }

            _baseController.UpdateDropItemPveInstanceList(_dropInfoList, dropItemPveIntanceSpriteList);

            _baseController.RegDropItemClickEvent(new System.Action<LookForDropItemUIController>(OnDropItemPveInstanceClick));
        }

        /// <summary>
        /// A typed view over the base class's _uiCtrl. The setter stores into that same field.
        /// </summary>
        LookForDropUIController _baseController
        {
            get { return _uiCtrl as LookForDropUIController; }
            set { _uiCtrl = value; }
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        void OnCloseButtonClick()
        {
            // Ignores the click while input is blocked, for example during loading or while a
            // click effect is playing.
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");
            //退出本UI
            Pause();
        }

        /// <summary>
        /// Sets _blockUIInput before the click effect starts, so further clicks are ignored until
        /// the effect's callback clears it. The callback then pauses the opener and this task and
        /// starts PveInstanceLevelsTask. It passes along the clicked source's instance id, level id
        /// and difficulty, and the stored return action.
        /// </summary>
        void OnDropItemPveInstanceClick(LookForDropItemUIController sender)
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            //打开选关UI
            _blockUIInput = true;
            sender.SetClickedEffect(()=>{
            _blockUIInput = false;
            PauseWithSrcUITask();
            UITaskManager.Instance.StartUITask<PveInstanceLevelsTask>(typeof(PveInstanceLevelsTask).Name, (task)=>{
                task.SetupForStart(sender.PveInstanceId, sender.PveLevelId, sender.DifficultyInfo, _returnAction);
            });
            });
        }
    }
}
