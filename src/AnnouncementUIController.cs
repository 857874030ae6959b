/*
 * Shows the title and body text of the announcement being read, and reports clicks on the confirm
 * button to subscribers of EventOnConfirmButtonClik.
 */
using System;
using UnityEngine;

public class AnnouncementUIController : UIControllerBase
{
    public event Action EventOnConfirmButtonClik;

    [AutoBind]
    public UIButton ConfirmButton;

    [AutoBind]
    public UILabel RightTitleLabel;

    [AutoBind]
    public UILabel ContentLabel;

    [AutoBind]
    public GameObject SelectRootPrefab;

    [AutoBind]
    public UIGrid ScrollViewRoot;

    private void Awake()
    {
        UIEventListener.Get(ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
    }

    /// <summary>
    ///    设置公告内容
    /// </summary>
    public void SetAnnouncementContent(string str)
    {
        ContentLabel.text = str;
    }

    public void SetRightTitleLabel(string str)
    {
        RightTitleLabel.text = str;
    }

    public void ResetUIScrollView()
    {
        // Expects ContentLabel to sit directly under an object with a UIScrollView; ResetPosition
        // returns the scroll view to its starting position for the current content.
        UIScrollView scrollView = ContentLabel.transform.parent.GetComponent<UIScrollView>();
        scrollView.ResetPosition();
    }

    public override void ClearContext()
    {
        // Removes all confirm subscribers, so later clicks do nothing.
        EventOnConfirmButtonClik = null;
    }

    #region ButtonEvents

    public void OnConfirmButtonClick(GameObject go)
    {
        if (null != EventOnConfirmButtonClik)
        {
            EventOnConfirmButtonClik();
        }
    }

    #endregion
}
