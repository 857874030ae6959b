using System;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

/// <summary>
/// One gift box of the accumulated recharge event, the BoxIndex-th of the player's list: the
/// recharge it needs and whether it is out of reach, ready or opened. The box previews its
/// content, the button asks to open it.
/// </summary>
public class RechargeBonusItemController : UIControllerBase
{
    public enum BonusBoxState
    {
        NotReady,
        Ready,
        Opened,
    }

    [AutoBind("BoxSprite")] public UISprite BoxSprite;
    [AutoBind("AchieveNumLabel")] public UILabel AchieveNumLabel;
    [AutoBind("GetButton")] public UIButton GetButton;
    [AutoBind("ReadyMark")] public GameObject ReadyMark;
    [AutoBind("OpenedMark")] public GameObject OpenedMark;

    [HideInInspector]
    public int BoxIndex;

    [HideInInspector]
    public BonusBoxState BoxState;

    public event Action<RechargeBonusItemController> EventOnBonusBoxPreviewClick;
    public event Action<RechargeBonusItemController> EventOnBonusBoxButtonClick;

    private void Awake()
    {
        UIEventListener.Get(BoxSprite.gameObject).onClick += go => { if (EventOnBonusBoxPreviewClick != null) EventOnBonusBoxPreviewClick(this); };
        UIEventListener.Get(GetButton.gameObject).onClick += go => { if (EventOnBonusBoxButtonClick != null) EventOnBonusBoxButtonClick(this); };
    }

    public override void ClearContext()
    {
        EventOnBonusBoxPreviewClick = null;
        EventOnBonusBoxButtonClick = null;
    }

    /// <summary>
    /// Reads the box from the player's gift box list; a box past the list is hidden.
    /// </summary>
    public void UpdateRechargeBonusBoxItemState()
    {
        PlayerContext context = GameClient.instance.playerContext;
        gameObject.SetActive(BoxIndex < context.ActiveGiftBoxInfoList.Count);
        if (BoxIndex >= context.ActiveGiftBoxInfoList.Count)
        {
            return;
        }
        RechargeActiveInfoAck.GiftBoxInfo box = context.ActiveGiftBoxInfoList[BoxIndex];
        BoxState = box.IsOpen ? BonusBoxState.Opened : context.TotalRechargeNum >= box.AchieveNum ? BonusBoxState.Ready : BonusBoxState.NotReady;
        AchieveNumLabel.text = box.AchieveNum.ToString();
        ReadyMark.SetActive(BoxState == BonusBoxState.Ready);
        OpenedMark.SetActive(BoxState == BonusBoxState.Opened);
    }
}
