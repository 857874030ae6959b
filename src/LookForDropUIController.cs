/*
 * Builds the panel that lists where an item drops. A header shows the item's icon, name and
 * current/max count. Below it, a template row is cloned once per FragmentDropInfo, and each clone
 * is stacked downward. The list is padded with invisible, non-clickable clones up to
 * minDropItemNum. RegDropItemClickEvent only reaches rows already in _chapterItemList, and the
 * next list rebuild destroys those rows. So handlers must be registered after each
 * UpdateDropItemPveInstanceList. Clicks on the close button are forwarded through
 * eventOnCloseButtonClick.
 */
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;


public class LookForDropUIController : UIControllerBase
{
    [AutoBind("CloseButton")] public UIButton closeButton = null;
    [AutoBind("ItemIconSprite")] public UISprite itemSprite = null;
    [AutoBind("ItemNameLabel")] public UILabel itemNameLabel = null;
    [AutoBind("ItemCountLabel")] public UILabel itemCountLabel = null;
    [AutoBind("NoDropView")] public GameObject noDropViewObj = null;

    /// <summary>
    /// Template row that every list entry is cloned from; it is hidden again after each rebuild so
    /// only clones show.
    /// </summary>
    [AutoBind("ChapterSource")] public GameObject chapterItem = null;
    /// <summary>
    /// Extra gap in widget units added to the template's height to get the vertical step between
    /// rows.
    /// </summary>
    public int distanceBetweenDropItem;
    /// <summary>
    /// Minimum number of row slots; slots beyond the real drop entries are filled with invisible
    /// placeholders.
    /// </summary>
    public int minDropItemNum;
    /// <summary>
    /// Clones created by the last rebuild; they are destroyed at the start of the next one.
    /// </summary>
    private List<LookForDropItemUIController> _chapterItemList = new List<LookForDropItemUIController>();
    //-------------------------------------------------------
    #region 注册一些事件

    [HideInInspector]
    public event System.Action eventOnCloseButtonClick;

    #endregion

    //-------------------------------------------------------

    void Awake()
    {
        UIEventListener.Get(closeButton.gameObject).onClick += OnCloseButtonClick;
    }

    /// <summary>
    /// Drops close-button handlers and lets each row clear its own context; the row objects stay in
    /// the list.
    /// </summary>
    public override void ClearContext()
    {
        eventOnCloseButtonClick = null;

        foreach (var item in _chapterItemList)
        {
            item.ClearContext();
        }
    }

    //-------------------------------------------------------

    public void SetDropItemBaseInfo(SpriteInfo sprite, string itemName, int currItemNum, int maxItemNum)
    {
        if (sprite != null)
        {
            itemSprite.atlas = sprite.atlas;
            itemSprite.spriteName = sprite.spriteName;
        }
        else
        {
            itemSprite.atlas = null;
        }
        itemNameLabel.text = itemName;
        // Example: 3 owned out of 10 gives "3/10".
        itemCountLabel.text = string.Format("{0}/{1}", currItemNum.ToString(), maxItemNum.ToString());
    }

    public void UpdateDropItemPveInstanceList(List<FragmentDropInfo> dropInfoList, List<SpriteInfo> spriteList)
    {
        // Old clones are destroyed and the list emptied, so each call starts from an empty list.
        foreach (LookForDropItemUIController item in _chapterItemList)
        {
            GameObject.Destroy(item.gameObject);
        }
        _chapterItemList.Clear();
        noDropViewObj.SetActive(false);

        // With no drop entries the no-drop view is shown and the method returns before the padding
        // loop, so no placeholders are made.
        if (dropInfoList.Count == 0)
        {
            noDropViewObj.SetActive(true);
            chapterItem.SetActive(false);
            return;
        }

        // The template must be active when cloned so that the clones start active.
        chapterItem.SetActive(true);

        // Example: a template 100 high with distanceBetweenDropItem 10 gives a step of 110, so row
        // i sits 110 * i below the template.
        int distance = chapterItem.GetComponent<UIWidget>().height + distanceBetweenDropItem;

        for (int i = 0; i < dropInfoList.Count; i++)
        {
            GameObject currItem = GameObject.Instantiate(chapterItem) as GameObject;
            currItem.transform.parent = chapterItem.transform.parent;
            currItem.transform.localPosition = new Vector3()
            {
                x = chapterItem.transform.localPosition.x,
                y = chapterItem.transform.localPosition.y - distance * i,
                z = chapterItem.transform.localPosition.z
            };
            currItem.transform.localScale = Vector3.one;

            FragmentDropInfo dropInfo = dropInfoList[i];
            LookForDropItemUIController dropItemUIController = currItem.GetComponent<LookForDropItemUIController>();

            dropItemUIController.SetBaseInfo(dropInfo.PveInstanceId, dropInfo.PveLevelId, dropInfo.difficultyId);
            dropItemUIController.SetChapterName(dropInfo.GetPveInstanceName());
            // spriteList is indexed in step with dropInfoList and must hold at least as many
            // entries.
            dropItemUIController.SetChapterSprite(spriteList[i]);
            dropItemUIController.SetLevelInfo(dropInfo.GetPveInstanceDifficultyInfo(), dropInfo.GetPveLevelName());
            dropItemUIController.SetLockState(dropInfo.GetPveLevelLockState());
            dropItemUIController.SetStarNum(dropInfo.GetChallengeCountInfo());

            dropItemUIController.isClickable = true;
            // The tween is switched off so a new row does not play the click effect when it
            // appears.
            dropItemUIController.tweenScale.enabled = false;

            _chapterItemList.Add(dropItemUIController);
        }

        // Continues the same slot spacing; with 2 entries and minDropItemNum 5, slots 2, 3 and 4
        // get placeholders, and none are made when the count already reaches the minimum.
        for (int i = dropInfoList.Count; i < minDropItemNum; i++)
        {
            GameObject currItem = GameObject.Instantiate(chapterItem) as GameObject;
            currItem.transform.parent = chapterItem.transform.parent;
            currItem.transform.localPosition = new Vector3()
            {
                x = chapterItem.transform.localPosition.x,
                y = chapterItem.transform.localPosition.y - distance * i,
                z = chapterItem.transform.localPosition.z
            };
            currItem.transform.localScale = Vector3.one;
            // Zero alpha hides the placeholder while it still takes up its slot.
            currItem.GetComponent<UIWidget>().alpha = 0;

            LookForDropItemUIController dropItemUIController = currItem.GetComponent<LookForDropItemUIController>();
            // Non-clickable placeholders never fire the click event and are skipped by
            // RegDropItemClickEvent.
            dropItemUIController.isClickable = false;
            dropItemUIController.tweenScale.enabled = false;
            _chapterItemList.Add(dropItemUIController);
        }

        chapterItem.SetActive(false);
    }

    public void RegDropItemClickEvent(System.Action<LookForDropItemUIController> action)
    {
        foreach (var item in _chapterItemList)
        {
            // Only unlocked, clickable rows get the handler.
            if (item.IsLock == false && item.isClickable == true)
            {
                // Removing before adding keeps one copy of the handler per row even if this method
                // is called again.
                item.eventOnDropItemInstanceClick -= action;
                item.eventOnDropItemInstanceClick += action;
            }
        }
    }

    //-------------------------------------------------------

    void OnCloseButtonClick(GameObject go)
    {
        if (eventOnCloseButtonClick != null)
            eventOnCloseButtonClick();
    }
}
