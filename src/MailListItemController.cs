/*
 * One row of the mail list. InitMailListItem reads the mail's brief info from the player context
 * by instance id and its config by ConfigId. The read flag then shows either the read or the
 * unread set of icon, background and labels. Only the visible set's title, sender and date are
 * filled. Operating mails take their title from the brief info, and other types take it from
 * config. A click anywhere on the row raises EventOnMailListItemClick with the row itself.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LogicData;
using UnityEngine;
using System;
using Quaterex.ProjectM.Config;

public class MailListItemController : UIControllerBase
{
    [AutoBind("IconGroup/IconMailRead")] public UISprite iconMailRead = null;
    [AutoBind("IconGroup/IconMailUnread")] public UISprite iconMailUnread = null;

    [AutoBind("ItemFrame/ReadBGGroup")] public GameObject readBGGroup = null;
    [AutoBind("ItemFrame/UnreadBGGroup")] public GameObject unreadBGGroup = null;

    [AutoBind("Labels/UnreadGroup")] public GameObject unreadLabelsGroup = null;
    [AutoBind("Labels/UnreadGroup/LabelMailTitle")] public UILabel labelUnreadMailTitle = null;
    [AutoBind("Labels/UnreadGroup/LabelSenderTitle")] public UILabel labelUnreadSenderTitle = null;
    [AutoBind("Labels/UnreadGroup/LabelSender")] public UILabel labelUnreadSender = null;
    [AutoBind("Labels/UnreadGroup/LabelSendTime")] public UILabel labelUnreadSendTime = null;

    [AutoBind("Labels/ReadGroup")] public GameObject readLabelsGroup = null;
    [AutoBind("Labels/ReadGroup/LabelMailTitle")] public UILabel labelReadMailTitle = null;
    [AutoBind("Labels/ReadGroup/LabelSenderTitle")] public UILabel labelReadSenderTitle = null;
    [AutoBind("Labels/ReadGroup/LabelSender")] public UILabel labelReadSender = null;
    [AutoBind("Labels/ReadGroup/LabelSendTime")] public UILabel labelReadSendTime = null;

    [AutoBind("IconGroup/IconAttachment")] public UISprite iconAttachment = null;

    /// <summary>
    /// A plain public delegate field rather than an event, so outside code can assign or call it
    /// directly; ClearContext nulls it.
    /// </summary>
    public Action<MailListItemController> EventOnMailListItemClick;

    public ulong MailInstanceId { get; set; }

    public override void ClearContext()
    {
        EventOnMailListItemClick = null;
    }

    public void InitMailListItem(ulong _mailInstanceId)
    {
        MailInstanceId = _mailInstanceId;
        // Dictionary indexer: an id missing from MailBriefInfoDic throws KeyNotFoundException.
        ProMailBriefInfo _mailBriefInfo = GameClient.instance.playerContext.MailBriefInfoDic[_mailInstanceId];

        // Each read/unread pair is toggled opposite, so exactly one of the two is visible.
        NGUITools.SetActive(iconMailRead.gameObject, _mailBriefInfo.IsRead);
        NGUITools.SetActive(iconMailUnread.gameObject, !_mailBriefInfo.IsRead);

        ConfMailInfo _mailInfo = LogicDataHelper.ConfigDataLoader.GetMailInfo(_mailBriefInfo.ConfigId);

        NGUITools.SetActive(unreadBGGroup, !_mailBriefInfo.IsRead);
        NGUITools.SetActive(readBGGroup, _mailBriefInfo.IsRead);

        NGUITools.SetActive(unreadLabelsGroup, !_mailBriefInfo.IsRead);
        NGUITools.SetActive(readLabelsGroup, _mailBriefInfo.IsRead);

        // Only Operating mails carry their own title; every other type uses the configured title.
        if (_mailInfo.Type == MailType.Operating)
        {
            if (_mailBriefInfo.IsRead)
            {
                this.labelReadMailTitle.text = _mailBriefInfo.Title;
            }
            else
            {
                this.labelUnreadMailTitle.text = _mailBriefInfo.Title;
            }
        }
        else
        {
            if (_mailBriefInfo.IsRead)
            {
                this.labelReadMailTitle.text = _mailInfo.Title;
            }
            else
            {
                this.labelUnreadMailTitle.text = _mailInfo.Title;
            }
        }


        NGUITools.SetActive(labelReadSenderTitle.gameObject, _mailBriefInfo.IsRead);
        NGUITools.SetActive(labelUnreadSenderTitle.gameObject, !_mailBriefInfo.IsRead);
        if (_mailBriefInfo.IsRead)
        {
            this.labelReadSender.text = _mailInfo.SenderName;
        }
        else
        {
            this.labelUnreadSender.text = _mailInfo.SenderName;
        }

        // The DateTime(long) constructor treats SendTime as ticks, 100-nanosecond units counted
        // from year 1.
        System.DateTime _sendTime = new System.DateTime(_mailBriefInfo.SendTime);
        if (_mailBriefInfo.IsRead)
        {
            // In a .NET custom format "/" is the current culture's date separator, so the
            // separator can differ from a slash.
            this.labelReadSendTime.text = _sendTime.ToString("yyyy/MM/dd");
        }
        else
        {
            this.labelUnreadSendTime.text = _sendTime.ToString("yyyy/MM/dd");
        }

        NGUITools.SetActive(iconAttachment.gameObject, _mailBriefInfo.IsAttach);
    }

    private void OnMailItemClick(GameObject _obj)
    {
        if (EventOnMailListItemClick != null)
        {
            EventOnMailListItemClick(this);
        }
    }

	// Use this for initialization
    void Awake()
    {
        // Both sender captions get the same string, since only one of them is visible at a time.
        labelReadSenderTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MailListItem_Sender").Value;
        labelUnreadSenderTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MailListItem_Sender").Value;

        // The listener is on the row's root object, so the whole row is the click target.
        UIEventListener.Get(gameObject).onClick += OnMailItemClick;
    }
	
    void Start()
    {

    }
}
