/*
 * Shows a confirm/cancel window whose text depends on a mode chosen through one of the
 * SetupForStart methods. Each method sets the _mode string and the fields that mode reads.
 * UpdateDynamicDataToViewImpl then picks the controller call by _mode. Both buttons pause the task
 * rather than stop it, and only confirm raises EventOnConfirm, which is how the caller learns to
 * go ahead.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Protocol;
using System;
using UnityEngine;

namespace Quaterex.ProjectM.Tasks
{
    public class TipsWindowUITask : UITaskBase
    {
        /// <summary>
        /// Raised once per confirm click and then cleared, so callers must subscribe again for each
        /// showing.
        /// </summary>
        public event Action EventOnConfirm;

        private TipsWindowsUIController _baseController
        {
            get { return _uiCtrl as TipsWindowsUIController; }
            set { _uiCtrl = value; }
        }

        private string _mode;

        private int _cardSoulGoldRefreshCurrGoldRefreshCount;
        private int _cardSoulGoldRefreshMaxGoldRefreshCount;

        private int _instanceId;
        private int _difficulty;
        private int _levelId;
        /// <summary>
        /// Cost and remaining count shown in the PveLevelsRefresh window.
        /// </summary>
        private int _pveLevelRefreshReleaseCount;
        private int _pveLevelRefreshCost;

        private int _pvpRefreshReleaseCount;
        private int _pvpRefreshCost;

        private int _energyRefreshValue;
        private int _energyRefreshReleaseCount;
        private int _energyRefreshCost;

        private int _strengthRefreshValue;
        private int _strengthRefreshReleaseCount;
        private int _strengthRefreshCost;

        /// <summary>
        /// Shown with the PVE refresh text in JuXianZhuang mode.
        /// </summary>
        private int _juXianZhuangRefreshReleaseCount;
        private int _juXianZhuangRefreshCost;

        public TipsWindowUITask()
            : base(typeof(TipsWindowUITask).Name)
        {
        }

        public void SetupForStartByPveLevelsRefresh(int instanceId, uint difficulty, int levelId, int releaseRefreshCount, int cost)
        {
            _mode = "PveLevelsRefresh";
            _instanceId = instanceId;
            _difficulty = (int)difficulty;
            _levelId = levelId;
            _pveLevelRefreshReleaseCount = releaseRefreshCount;
            _pveLevelRefreshCost = cost;
        }

        public void SetupForStartByPvpCountRefresh(int releaseRefreshCount, int cost)
        {
            _mode = "PvpCountRefresh";
            _pvpRefreshReleaseCount = releaseRefreshCount;
            _pvpRefreshCost = cost;
        }

        public void SetupForStartByStrengthRefresh(int refreshValue, int releaseRefreshCount, int cost)
        {
            _mode = "StrengthRefresh";
            _strengthRefreshValue = refreshValue;
            _strengthRefreshReleaseCount = releaseRefreshCount;
            _strengthRefreshCost = cost;
        }

        public void SetupForStartByEnergyRefresh(int refreshValue, int releaseRefreshCount, int cost)
        {
            _mode = "EnergyRefresh";
            _energyRefreshCost = cost;
            _energyRefreshReleaseCount = releaseRefreshCount;
            _energyRefreshValue = refreshValue;
        }

        public void SetupForStartByCardSoulGoldRefresh(int currGoldRefreshCount, int maxGoldRefreshCount)
        {
            _mode = "CardSoulGoldRefreshConfirm";
            _cardSoulGoldRefreshCurrGoldRefreshCount = currGoldRefreshCount;
            _cardSoulGoldRefreshMaxGoldRefreshCount = maxGoldRefreshCount;
        }

        /// <summary>
        /// Takes the mode string directly. Only "DecomposeCardConfirm", "DecomposeEquipConfirm" and
        /// "DecomposeKongfuConfirm" have a view case; any other string leaves the window text unset
        /// by this task.
        /// </summary>
        public void SetupForStartByDecomposRefresh(string mode)
        {
            _mode = mode;
        }

        public void SetupForStartByJuXianZhuangChallengeCountRefresh(int releaseRefreshCount, int refreshCost)
        {
            _mode = "JuXianZhuang";
            _juXianZhuangRefreshReleaseCount = releaseRefreshCount;
            _juXianZhuangRefreshCost = refreshCost;
        }

        public void SetupForBattleResultCommitFailed()
        {
            _mode = "BattleresultCommitFailed";
        }


        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneManager = SceneManager.instance;

            _uiLayer = sceneManager.FindOrCreateLayer("TipsWindowUIPrefab",
                                                                                ScreenLayerType.UI,
                                                                                ResourcePathHelper.GetResPath("TipsWindowUIPrefab"));
            _uiLayer.events += OnLayerLoadFinished;
        }


        protected override void OnLoadResComplete()
        {
            Debug.Log("TipsWindowUITask::OnLoadResComplete");

            SceneManager sceneManager = SceneManager.instance;

            sceneManager.PushStack(_uiLayer);

            // The lookup and event wiring happen once; later starts reuse the controller.
            if (_baseController == null)
            {
                TipsWindowsUIController[] uiCtrls =
                    _uiLayer.GetComponentsInChildren<TipsWindowsUIController>(true);
                if (uiCtrls.Length == 0)
                {
                    throw new System.Exception("TipsWindowUIController can not find");
                }
                _baseController = uiCtrls[0];

                _baseController.eventOnCancelButtonClick += OnCancelButtonClick;
                _baseController.eventOnConfirmButtonClick += OnConfirmButtonClick;
            }

            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // A mode without a case, including null when no setup method ran, falls to default and
            // sets no text.
            switch (_mode)
            {

                case "PveLevelsRefresh":
                    {
                        _baseController.SetTipsInfoForPveLevelsRefresh(_pveLevelRefreshCost, _pveLevelRefreshReleaseCount);
                    }
                    break;
                case "JuXianZhuang":
                    {
                        // Reuses the PVE refresh text and passes the JuXianZhuang cost and count.
                        _baseController.SetTipsInfoForPveLevelsRefresh(_juXianZhuangRefreshCost,_juXianZhuangRefreshReleaseCount);
                    }
                    break;
                case "PvpCountRefresh":
                    {
                        _baseController.SetTipsInfoForPvpCountRefresh(_pvpRefreshCost, _pvpRefreshReleaseCount);
                    }
                    break;
                case "StrengthRefresh":
                    {
                        _baseController.SetTipsInfoForStrenghSupply(_strengthRefreshCost, _strengthRefreshValue, _strengthRefreshReleaseCount);
                    }
                    break;
                case "EnergyRefresh":
                    {
                        _baseController.SetTipsInfoForEnergySupply(_energyRefreshCost, _energyRefreshValue, _energyRefreshReleaseCount);
                    }
                    break;
                case "CardSoulGoldRefreshConfirm":
                    {
                        _baseController.SetTipsInfoForCardSoulShopGoldRefreshConfirm(_cardSoulGoldRefreshCurrGoldRefreshCount, _cardSoulGoldRefreshMaxGoldRefreshCount);
                    }
                    break;
                case "DecomposeCardConfirm":
                    {
                        _baseController.SetDecomposeCardConfirm();
                    }
                    break;
                case "DecomposeEquipConfirm":
                    {
                        _baseController.SetDecomposeEquipConfirm();
                    }
                    break;
                case "DecomposeKongfuConfirm":
                    {
                        _baseController.SetDecomposeKongfuConfirm();
                    }
                    break;
                case "BattleresultCommitFailed":
                    {
                        _baseController.SetBattleResultCommitFailed();
                    }
                    break;
                default:
                    break;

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

        /// <summary>
        /// Pauses before raising EventOnConfirm, so the window is already down when the caller
        /// acts. Clearing the event after the call drops every subscriber, so each one fires at
        /// most once.
        /// </summary>
        private void OnConfirmButtonClick()
        {
            PMCommonUtility.PlaySoundWithID("CommonButton");
            Pause();
            if(EventOnConfirm!=null)
            {
                EventOnConfirm();
                EventOnConfirm = null;
            }
        }

        /// <summary>
        /// Cancel pauses without raising or clearing EventOnConfirm, so existing subscribers stay
        /// attached for the next confirm.
        /// </summary>
        private void OnCancelButtonClick()
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");
            Pause();
        }
    }

}
