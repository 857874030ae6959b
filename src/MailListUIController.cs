/*
 * Mail list dialog. UpdateMailListUI destroys the previous rows, copies every brief mail from the
 * player context and sorts them newest first by SendTime. It then clones one row per mail whose
 * config type is Operating, Reward, SystemNotice or ActiveTips. Unread mails take the top slots
 * and read mails follow, each group in newest-first order. Each row fills itself from the instance
 * id. Close-button clicks are forwarded through EventOnButtonCloseClick.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailListUIController : UIControllerBase
{
    [AutoBind("ButtonClose")] public UIButton buttonClose = null;
    [AutoBind("Root/Title/Label")] public UILabel labelDlgTitle = null;
    [AutoBind("Root/Body/MailListScrollView/MailListItemSource")] public GameObject mailListItemSource = null;
    /// <summary>
    /// Gap added to the row template's height to get the vertical step between rows.
    /// </summary>
    public int distanceBetweenItems;
    public int minItemCount;

    #region register event
    [HideInInspector]
    public event System.Action EventOnButtonCloseClick;
    #endregion

    [HideInInspector]
    public List<MailListItemController> itemList = new List<MailListItemController>();

    public void ShowMailListUI(bool _show)
    {
        NGUITools.SetActive(gameObject, _show);
    }

    public void UpdateMailListUI()
    {
        // Old rows are cleared and destroyed before rebuilding, so repeated calls do not stack
        // rows.
        foreach (MailListItemController _item in itemList)
        {
            _item.ClearContext();
            Destroy(_item.gameObject);
        }
        itemList.Clear();

        // The template is active while cloning so the rows start active; it is hidden again once
        // they are placed.
        mailListItemSource.SetActive(true);
        int distance = mailListItemSource.GetComponent<UIWidget>().height + distanceBetweenItems;
        Quaterex.ProjectM.Core.PlayerContext playerContext = GameClient.instance.playerContext;

        int readMailNum = 0;
        List<ProMailBriefInfo> mailList = new List<ProMailBriefInfo>();
        foreach (var item in playerContext.MailBriefInfoDic)
        {
            mailList.Add(item.Value);
        }

        // Later SendTime sorts first; List.Sort is unstable, so mails with equal times have no
        // fixed order.
        mailList.Sort(delegate(ProMailBriefInfo item1, ProMailBriefInfo item2)
        {
            long time1 = item1.SendTime;
            long time2 = item2.SendTime;
            if (time1 == time2)
                return 0;
            else
                return time1 < time2 ? 1 : -1;
        });

        for(int i = 0; i < mailList.Count; i++)
        {
            var item = mailList[i];
            if (item.IsRead == true)
            {
                readMailNum++;
            }
        }

        // The unread count is also the first slot for read mails. Example: 3 unread and 2 read put
        // the unread mails in slots 0, 1, 2 and the read mails in 3 and 4.
        int unReadMailNum = mailList.Count - readMailNum;

        int unReadIndex = 0;
        for (int i = 0,count = mailList.Count; i < count; i++)
        {
            ProMailBriefInfo mail = mailList[i];

            var mailInfo = Quaterex.ProjectM.LogicData.LogicDataHelper.ConfigDataLoader.GetMailInfo(mail.ConfigId);
            // Mails of type None or of any other unlisted type get no row.
            if(mailInfo.Type == Quaterex.ProjectM.Config.MailType.None)
            {
                continue;
            }
            else if(mailInfo.Type != Quaterex.ProjectM.Config.MailType.Operating &&
                    mailInfo.Type != Quaterex.ProjectM.Config.MailType.Reward &&
                    mailInfo.Type != Quaterex.ProjectM.Config.MailType.SystemNotice &&
                    mailInfo.Type != Quaterex.ProjectM.Config.MailType.ActiveTips)
            {
                continue;
            }


            GameObject currItem = GameObject.Instantiate(mailListItemSource) as GameObject;
            currItem.transform.parent = mailListItemSource.transform.parent;
            float y = 0f;
            if (mail.IsRead == true)
            {
                // Post-increment: the current value places this read mail and the next read mail
                // moves one slot down.
                y = mailListItemSource.transform.localPosition.y - distance * (unReadMailNum++);
            }
            else
            {
                // Unread mails fill slots from 0 in sorted order.
                y = mailListItemSource.transform.localPosition.y - distance * (unReadIndex++);
            }
            currItem.transform.localPosition = new Vector3()
            {
                x = mailListItemSource.transform.localPosition.x,
                y = y,
                z = mailListItemSource.transform.localPosition.z
            };
            currItem.transform.localScale = Vector3.one;

            MailListItemController mailListItemController = currItem.GetComponent<MailListItemController>();
            mailListItemController.InitMailListItem(mail.InstanceId);

            itemList.Add(mailListItemController);
        }

        mailListItemSource.SetActive(false);

        // Re-restricts the scroll view so the rebuilt list sits inside its bounds.
        mailListItemSource.transform.parent.gameObject.GetComponent<UIScrollView>().RestrictWithinBounds(true);
    }

    /// <summary>
    /// Destroys rows and drops the close handler; the dialog stays usable because UpdateMailListUI
    /// rebuilds the rows.
    /// </summary>
    public override void ClearContext()
    {
        foreach (var item in itemList)
        {
            item.ClearContext();
            GameObject.Destroy(item.gameObject);
        }
        itemList.Clear();

        EventOnButtonCloseClick = null;
    }

    private void OnButtonCloseClick(GameObject _obj)
    {
        if (EventOnButtonCloseClick != null)
        {
            EventOnButtonCloseClick();
        }
    }

	void Awake () 
    {
        UIEventListener.Get(buttonClose.gameObject).onClick += OnButtonCloseClick;
        // The title text is loaded from the string table once, in Awake.
        labelDlgTitle.text = Quaterex.ProjectM.LogicData.LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MailListUI_Mail").Value;
    }
	
	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
}
