/*
 * Drives one confirm/cancel tips window whose body is one of several prefab panels. Every
 * SetTipsInfoFor or Set...Confirm method first calls HideAllTipsInfoParts and then shows exactly
 * one panel, so panels never overlap. The numeric panels hand their text to their own item
 * controllers. Button clicks are wired once in Awake and forwarded to two public events, which
 * ClearContext empties.
 */
using System;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using UnityEngine;

public class TipsWindowsUIController: UIControllerBase
{
    /// <summary>
    /// Raised on confirm click; ClearContext drops its subscribers, so they must be added again
    /// after each clear.
    /// </summary>
    [HideInInspector]
    public event Action eventOnConfirmButtonClick;
    [HideInInspector]
    public event Action eventOnCancelButtonClick;
    //包含元素
    [AutoBind]
    public UIButton ConfirmButton;
    [AutoBind]
    public UIButton CancelButton;
    [AutoBind]
    public TipsWindowEnergySupplementItemController EnergySupplementConfirm;
    [AutoBind]
    public TipsWindowPveLevelRefreshItemController PveLevelRefreshComfirm;
    [AutoBind]
    public TipsWindowPvpCountRefreshItemController PvpCountRefreshComfirm;
    [AutoBind]
    public TipsWindowStrengthSupplementItemController StrengthSupplementConfirm;
    [AutoBind]
    public GameObject CardSoulShopGoldRefreshConfirm;
    [AutoBind]
    public UILabel CardSoulShopGoldRefreshCountLabel;
    [AutoBind]
    public GameObject DecomposeCardConfirm;
    [AutoBind]
    public GameObject DecomposeEquipConfirm;
    [AutoBind]
    public GameObject DecomposeKongfuConfirm;
    [AutoBind]
    public UILabel BattleResultCommitFailed;

    void Awake()
    {
        UIEventListener.Get(ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
        UIEventListener.Get(CancelButton.gameObject).onClick += OnCancelButtonClick;
    }
    
    /// <summary>
    /// Setting both events to null removes every subscriber at once; clicks after this do nothing
    /// until handlers are added again.
    /// </summary>
    public override void ClearContext()
    {
        eventOnCancelButtonClick = null;
        eventOnConfirmButtonClick = null;
    }

    /// <summary>
    /// Toggles only the nine content panels. The confirm and cancel buttons, including the changes
    /// made by SetBattleResultCommitFailed, are left as they are.
    /// </summary>
    public void HideAllTipsInfoParts()
    {
        EnergySupplementConfirm.gameObject.SetActive(false);
        PveLevelRefreshComfirm.gameObject.SetActive(false);
        StrengthSupplementConfirm.gameObject.SetActive(false);
        PvpCountRefreshComfirm.gameObject.SetActive(false);
        CardSoulShopGoldRefreshConfirm.SetActive(false);
        DecomposeCardConfirm.SetActive(false);
        DecomposeEquipConfirm.SetActive(false);
        DecomposeKongfuConfirm.SetActive(false);
        BattleResultCommitFailed.gameObject.SetActive(false);
    }

    public void SetTipsInfoForPveLevelsRefresh(int goldCost, int releaseRefreshCount)
    {
        HideAllTipsInfoParts();
        PveLevelRefreshComfirm.gameObject.SetActive(true);
        PveLevelRefreshComfirm.SetTipsInfoForPveLevelsRefresh(goldCost, releaseRefreshCount);
    }

    public void SetTipsInfoForStrenghSupply(int goldCost, int supplyValue, int releaseSupplyCount)
    {
        HideAllTipsInfoParts();
        StrengthSupplementConfirm.gameObject.SetActive(true);
        StrengthSupplementConfirm.SetTipsInfoForStrengthSupply(goldCost, supplyValue, releaseSupplyCount);
    }

    public void SetTipsInfoForEnergySupply(int goldCost, int supplyValue, int releaseSupplyCount)
    {
        HideAllTipsInfoParts();
        EnergySupplementConfirm.gameObject.SetActive(true);
        EnergySupplementConfirm.SetTipsInfoForEnergySupply(goldCost, supplyValue, releaseSupplyCount);
    }

    public void SetTipsInfoForPvpCountRefresh(int goldCost, int releaseRefreshCount)
    {
        HideAllTipsInfoParts();
        PvpCountRefreshComfirm.gameObject.SetActive(true);
        PvpCountRefreshComfirm.SetTipsInfoForPvpCountRefresh(goldCost, releaseRefreshCount);
    }

    public void SetTipsInfoForCardSoulShopGoldRefreshConfirm(int currGoldRefreshCount, int maxGoldRefreshCount)
    {
        HideAllTipsInfoParts();
        CardSoulShopGoldRefreshConfirm.SetActive(true);
        // Shows the pair as current/max: 2 and 5 give "2/5". The values are shown exactly as
        // passed in.
        CardSoulShopGoldRefreshCountLabel.text = string.Format("{0}/{1}", currGoldRefreshCount, maxGoldRefreshCount);
    }

    public void SetDecomposeCardConfirm()
    {
        HideAllTipsInfoParts();
        DecomposeCardConfirm.SetActive(true);
    }

    public void SetDecomposeEquipConfirm()
    {
        HideAllTipsInfoParts();
        DecomposeEquipConfirm.SetActive(true);
    }

    public void SetDecomposeKongfuConfirm()
    {
        HideAllTipsInfoParts();
        DecomposeKongfuConfirm.SetActive(true);
    }

    /// <summary>
    /// The only prompt that changes the buttons: cancel is hidden and confirm is moved to (0, -74,
    /// 0), leaving a single button.
    /// </summary>
    public void SetBattleResultCommitFailed()
    {
        HideAllTipsInfoParts();
        BattleResultCommitFailed.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(false);
        ConfirmButton.gameObject.transform.localPosition = new Vector3(0, -74, 0);
    }

    private void OnConfirmButtonClick(GameObject go)
    {
        // The null check is needed because raising an event with no subscribers would throw a
        // NullReferenceException.
        if (eventOnConfirmButtonClick != null)
        {
            eventOnConfirmButtonClick();
        }
    }

    private void OnCancelButtonClick(GameObject go)
    {
        if (eventOnCancelButtonClick != null)
        {
            eventOnCancelButtonClick();
        }
    }
}
