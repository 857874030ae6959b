/*
 * Mail detail dialog. ShowMailDetailUI looks up the mail's config by ConfigId and picks the body
 * to show from its type: award, navigation or system notice. Operating mails use the server-sent
 * title and content and choose the award body when there are attachments, otherwise the navigation
 * body when GotoFunction is non-zero, otherwise the notice body. Other types use the config title
 * and content with MailContentColorPrefix prepended. Award bodies lay out clones of
 * awardItemSource in a grid below the text and sync IsRead. The four buttons share OnButtonClick,
 * which raises EventOnButtonClick with the matching MailDetailUIButtonType. ShowAwardContent only
 * adds to awardItemList; only ClearContext destroys the clones.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LogicData;
using UnityEngine;
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;

public class MailDetailInfoUIController : UIControllerBase
{
    /// <summary>
    /// Prepended only to text that comes from config; Operating mail content is shown as sent.
    /// </summary>
    private const string MailContentColorPrefix = "[7D3200]";

    /// <summary>
    /// Tells the EventOnButtonClick listener which of the four buttons was pressed.
    /// </summary>
    public enum MailDetailUIButtonType
    {
        Close,
        Return,
        GetAward,
        GoTo
    }

    [AutoBind("Root/DlgTitle/Label")] public UILabel labelDlgTitle = null;
    [AutoBind("Root/DlgTitle/ButtonClose")] public UIButton btnClose = null;
    [AutoBind("Root/DlgTitle/ButtonReturn")] public UIButton btnReturn = null;
    [AutoBind("Root/DlgTitle/ButtonReturn/LabelReturn")] public UILabel labelReturn = null;
    [AutoBind("Root/MailTitle/iconTitle/Label")] public UILabel labelMailSubject = null;
    [AutoBind("Root/MailTitle/LabelTitle")] public UILabel labelMailTitle = null;
    [AutoBind("Root/BodyAwardMail")] public GameObject awardMailGroup = null;
    [AutoBind("Root/BodyAwardMail/ButtonGetAward")] public UIButton btnGetAward = null;
    [AutoBind("Root/BodyAwardMail/ButtonGetAward/LabelGetAward")] public UILabel labelGetAward = null;
    [AutoBind("Root/BodyAwardMail/ButtonGetAward/LabelGotAward")] public UILabel labelGotAward = null;
    [AutoBind("Root/BodyAwardMail/ContentScrollView/LabelContent")] public UILabel labelAwardMailContent = null;
    [AutoBind("Root/BodyAwardMail/ContentScrollView/Splitter")] public UISprite spriteContentSplitter = null;
    [AutoBind("Root/BodyAwardMail/ContentScrollView/AwardItemSource")] public GameObject awardItemSource = null;
    [AutoBind("Root/BodyNavMail")] public GameObject navMailGroup = null;
    [AutoBind("Root/BodyNavMail/Scroll View/LabelContent")] public UILabel labelNavMailContent = null;
    [AutoBind("Root/BodyNavMail/ButtonGo")] public UIButton btnGo = null;
    [AutoBind("Root/BodyNavMail/ButtonGo/LabelGo")] public UILabel lableGo = null;
    [AutoBind("Root/BodySysNoticeMail")] public GameObject sysNoticeMailGroup = null;
    [AutoBind("Root/BodySysNoticeMail/Scroll View/LabelContent")] public UILabel labelSysNoticeContent = null;
    /// <summary>
    /// Sprite lookup handed to every award item clone so it can draw its icon.
    /// </summary>
    private Dictionary<string, SpriteInfo> SpriteInfos;
    private bool isRead = false;
    /// <summary>
    /// Horizontal step between award columns; ShowAwardContent multiplies it by the column index.
    /// </summary>
    public float DistanceXBetweenAwardItem = 120f;
    /// <summary>
    /// Vertical step between award rows; ShowAwardContent multiplies it by the row index.
    /// </summary>
    public float DistanceYBetweenAwardItem = 180f;
    /// <summary>
    /// Columns per award row; the column is num % ItemCountInRow and the row is num /
    /// ItemCountInRow.
    /// </summary>
    public int ItemCountInRow = 5;
    public Vector3 FirstItemPosition = new Vector3(-240f, -85f, 0f);
    protected List<GetItemUIItemController> awardItemList = new List<GetItemUIItemController>();

    public event Action<MailDetailUIButtonType> EventOnButtonClick;
    public ProMailDetailInfo MailDetailInfo { get; private set; }

    /// <summary>
    /// The setter also updates the award button: true disables it and shows the "got" label, and
    /// false enables it and shows the "get" label.
    /// </summary>
    public bool IsRead
    {
        get
        {
            return isRead;
        }
        set
        {
            isRead = value;
            btnGetAward.enabled = !value;
            NGUITools.SetActive(labelGetAward.gameObject, !value);
            NGUITools.SetActive(labelGotAward.gameObject, value);
        }
    }

    public void ShowMailDetailUI(ProMailDetailInfo _mailDetailInfo, Dictionary<string, SpriteInfo> _spriteInfos)
    {
        NGUITools.SetActive(gameObject, true);

        MailDetailInfo = _mailDetailInfo;
        SpriteInfos = _spriteInfos;

        // The config type, not the server detail, decides which body is shown.
        ConfMailInfo _confMailInfo = LogicDataHelper.ConfigDataLoader.GetMailInfo(_mailDetailInfo.ConfigId);

        switch (_confMailInfo.Type)
        {
            case MailType.Operating:
                {
                    labelMailTitle.text = _mailDetailInfo.Title;

                    // Attachments take precedence, so an Operating mail with both attachments and
                    // a GotoFunction shows the award body.
                    if (_mailDetailInfo.Attachment != null && _mailDetailInfo.Attachment.Count > 0)
                    {
                        NGUITools.SetActive(awardMailGroup, true);
                        NGUITools.SetActive(navMailGroup, false);
                        NGUITools.SetActive(sysNoticeMailGroup, false);

                        labelAwardMailContent.text = _mailDetailInfo.Content;
                        ShowAwardContent();
                    }
                    else if (_mailDetailInfo.GotoFunction != 0)
                    {
                        NGUITools.SetActive(awardMailGroup, false);
                        NGUITools.SetActive(navMailGroup, true);
                        NGUITools.SetActive(sysNoticeMailGroup, false);

                        labelNavMailContent.text = _mailDetailInfo.Content;
                        // The scroll view is the label's parent; restricting it right away pulls
                        // the view back inside the new content's bounds.
                        labelNavMailContent.transform.parent.gameObject.GetComponent<UIScrollView>().RestrictWithinBounds(true);
                    }
                    else
                    {
                        NGUITools.SetActive(awardMailGroup, false);
                        NGUITools.SetActive(navMailGroup, false);
                        NGUITools.SetActive(sysNoticeMailGroup, true);

                        labelSysNoticeContent.text = _mailDetailInfo.Content;
                        labelSysNoticeContent.transform.parent.gameObject.GetComponent<UIScrollView>().RestrictWithinBounds(true);
                    }
                }
                break;

            // ActiveTips mails reuse the navigation body, including its go button.
            case MailType.ActiveTips:
                {
                    NGUITools.SetActive(awardMailGroup, false);
                    NGUITools.SetActive(navMailGroup, true);
                    NGUITools.SetActive(sysNoticeMailGroup, false);

                    labelMailTitle.text = _confMailInfo.Title;
                    labelNavMailContent.text = MailContentColorPrefix + _confMailInfo.Content;
                    labelNavMailContent.transform.parent.gameObject.GetComponent<UIScrollView>().RestrictWithinBounds(true);
                }
                break;

            case MailType.Reward:
                {
                    NGUITools.SetActive(awardMailGroup, true);
                    NGUITools.SetActive(navMailGroup, false);
                    NGUITools.SetActive(sysNoticeMailGroup, false);

                    labelMailTitle.text = _confMailInfo.Title;
                    labelAwardMailContent.text = MailContentColorPrefix + _confMailInfo.Content;
                    ShowAwardContent();
                }
                break;

            case MailType.SystemNotice:
                {
                    NGUITools.SetActive(awardMailGroup, false);
                    NGUITools.SetActive(navMailGroup, false);
                    NGUITools.SetActive(sysNoticeMailGroup, true);

                    labelMailTitle.text = _confMailInfo.Title;
                    labelSysNoticeContent.text = MailContentColorPrefix + _confMailInfo.Content;
                    labelSysNoticeContent.transform.parent.gameObject.GetComponent<UIScrollView>().RestrictWithinBounds(true);
                }
                break;

            // An unknown type toggles no body group and sets no title, so whatever the previous
            // mail showed stays visible.
            default:
                {
                    // 不应该出现这种情况
                }
                break;
        }
    }

    public void HideMailDetailUI()
    {
        NGUITools.SetActive(gameObject, false);
    }

    /// <summary>
    /// Must run before another award mail is shown, since award clones from the previous mail are
    /// destroyed only here.
    /// </summary>
    public override void ClearContext()
    {
        EventOnButtonClick = null;
        MailDetailInfo = null;
        SpriteInfos = null;

        foreach (var _item in awardItemList)
        {
            _item.ClearContext();
            Destroy(_item.gameObject);
        }
        awardItemList.Clear();
    }

    public void OnButtonClick(GameObject _obj)
    {
        // With no listener, every click is ignored; a clicked object that matches none of the four
        // buttons is also ignored.
        if (EventOnButtonClick != null)
        {
            if (_obj == btnClose.gameObject)
            {
                EventOnButtonClick(MailDetailUIButtonType.Close);
            }
            else if (_obj == btnReturn.gameObject)
            {
                EventOnButtonClick(MailDetailUIButtonType.Return);
            }
            else if (_obj == btnGetAward.gameObject)
            {
                EventOnButtonClick(MailDetailUIButtonType.GetAward);
            }
            else if (_obj == btnGo.gameObject)
            {
                EventOnButtonClick(MailDetailUIButtonType.GoTo);
            }
        }
    }

    /// <summary>
    /// Positions the award body from the content label's height. The label is pinned at a fixed
    /// spot, the splitter goes 95 - height, and the first item row goes at 15 - height. Example:
    /// for height 60 the splitter y is 35 and the first row y is -45. With 5 per row, item 7 lands
    /// at x = -240 + 2 * 120 = 0 and y = -45 - 180 = -225.
    /// </summary>
    private void ShowAwardContent()
    {
        labelAwardMailContent.transform.localPosition = new Vector3(-297, 107, 0);

        Vector2 localSize = labelAwardMailContent.localSize;
        spriteContentSplitter.transform.localPosition = new Vector3(0, 95 - localSize.y, 0);

        // The template is active only while cloning so the clones start active, then it is hidden
        // again.
        NGUITools.SetActive(awardItemSource, true);
        float x = -240f;
        float y = 15f - localSize.y;
        int num = 0;
        foreach (ProDropItemInfo _dropItemInfo in MailDetailInfo.Attachment)
        {
            GetItemUIItemController _awardItem = (Instantiate(awardItemSource) as GameObject).GetComponent<GetItemUIItemController>();
            _awardItem.SetDropItem(_dropItemInfo, SpriteInfos);
            _awardItem.gameObject.transform.parent = awardItemSource.transform.parent;
            _awardItem.gameObject.transform.localPosition = new Vector3(x + num % ItemCountInRow * DistanceXBetweenAwardItem,
                                                                        y - (num / ItemCountInRow) * DistanceYBetweenAwardItem,
                                                                        0);
            _awardItem.gameObject.transform.localScale = Vector3.one;
            awardItemList.Add(_awardItem);
            num++;
        }
        NGUITools.SetActive(awardItemSource, false);


        // Re-restricts the award scroll view after its content height changed.
        awardItemSource.transform.parent.gameObject.GetComponent<UIScrollView>().RestrictWithinBounds(true);

        // Award bodies are the only path that syncs the button state with the mail's read flag.
        IsRead = MailDetailInfo.IsRead;
    }

    // Use this for initialization
    void Awake()
    {
        // Fixed button and caption texts come from the string table once, when the dialog wakes.
        labelGetAward.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MailDetailUI_GetAward").Value;
        labelGotAward.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MailDetailUI_GotAward").Value;
        labelReturn.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Common_Return").Value;
        labelMailSubject.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MailDetailUI_Subject").Value;

        // All four buttons share one handler, which tells them apart by the clicked GameObject.
        UIEventListener.Get(btnReturn.gameObject).onClick += OnButtonClick;
        UIEventListener.Get(btnClose.gameObject).onClick += OnButtonClick;
        UIEventListener.Get(btnGetAward.gameObject).onClick += OnButtonClick;
        UIEventListener.Get(btnGo.gameObject).onClick += OnButtonClick;
    }

    void Start()
    {

    }
}
