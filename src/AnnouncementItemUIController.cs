/*
 * Drives one selectable row in the login announcement list. The row keeps the announcement record
 * it was given through SetAnnouncementData, and a click on its button hands that record to
 * subscribers of EventOnSelectButtonClik, while UpdateMode switches its background between the
 * selected and unselected look.
 */
using System;
using Quaterex.ProjectM.Protocol;
using static Quaterex.ProjectM.Protocol.LoginAnnouncementAck;
using UnityEngine;

public class AnnouncementItemUIController : UIControllerBase
{
    public event Action<ProLoginAnnouncementInfo> EventOnSelectButtonClik;

    private ProLoginAnnouncementInfo proLoginAnnouncementInfo;

    [AutoBind]
    public GameObject SelectBgRoot;

    [AutoBind]
    public GameObject UnSelectBgRoot;

    [AutoBind]
    public UISprite TagSprite;

    [AutoBind]
    public UILabel TitleLabel;

    [AutoBind]
    public UIButton SelectButton;

    private void Awake()
    {
        UIEventListener.Get(SelectButton.gameObject).onClick += OnSelectButtonClick;
    }

    /// <summary>
    ///   根据类型切换选择状态
    /// </summary>
    /// <param name="mode">Select 选中 UnSelect 未选中</param>
    public void UpdateMode(string mode)
    {
        // Both backgrounds are hidden first, so any mode other than the exact, case-sensitive
        // strings Select or UnSelect leaves the row with no background.
        SelectBgRoot.SetActive(false);
        UnSelectBgRoot.SetActive(false);
        switch (mode)
        {
            case "Select":
                SelectBgRoot.SetActive(true);
                break;
            case "UnSelect":
                UnSelectBgRoot.SetActive(true);
                break;
        }
    }

    /// <summary>
    ///    设置标题文本
    /// </summary>
    public void SetTitleLabel(string str)
    {
        TitleLabel.text = str;
    }

    public void SetTagActive(bool isActive)
    {
        TagSprite.gameObject.SetActive(isActive);
    }

    public void SetAnnouncementData(ProLoginAnnouncementInfo data)
    {
        proLoginAnnouncementInfo = data;
    }

    public override void ClearContext()
    {
        base.ClearContext();
        // Drops every subscriber, so listeners attached before the context was cleared no longer
        // receive clicks.
        EventOnSelectButtonClik = null;
    }


    #region ButtonEvents

    public void OnSelectButtonClick(GameObject go)
    {
        if (null != EventOnSelectButtonClik)
        {
            // Passes null if SetAnnouncementData was never called.
            EventOnSelectButtonClik(proLoginAnnouncementInfo);
        }
    }

    #endregion
}
