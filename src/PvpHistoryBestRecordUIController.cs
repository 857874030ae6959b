/*
 * Shows a popup with the player's best record, current rank, rank change and reward. Each value is
 * written to its label as a plain integer. A click on the confirm button is forwarded to whoever
 * subscribed to eventOnConfirmButtonClick, and ClearContext drops those subscribers.
 */
using UnityEngine;

public class PvpHistoryBestRecordUIController : UIControllerBase
{
    [AutoBind]
    public UILabel HistoryBestRecordValueLabel;

    [AutoBind]
    public UILabel CurrentRankValueLabel;

    [AutoBind]
    public UILabel RankChangeValueLabel;

    [AutoBind]
    public UILabel RewardValueLabel;

    [AutoBind]
    public UIButton ConfirmButton;

    [field: HideInInspector]
    public event System.Action eventOnConfirmButtonClick;

    void Awake()
    {
        UIEventListener.Get(ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
    }

    public override void ClearContext()
    {
        eventOnConfirmButtonClick = null;
    }

    public void SetHistoryBestRecordValue(int value)
    {
        HistoryBestRecordValueLabel.text = value.ToString();
    }

    public void SetCurrentRankValue(int value)
    {
        CurrentRankValueLabel.text = value.ToString();
    }

    public void SetRankChangeValueLabel(int value)
    {
        RankChangeValueLabel.text = value.ToString();
    }

    public void SetRewardValue(int value)
    {
        RewardValueLabel.text = value.ToString();
    }

    void OnConfirmButtonClick(GameObject go)
    {
        if (eventOnConfirmButtonClick != null)
        {
            eventOnConfirmButtonClick();
        }
    }
}
