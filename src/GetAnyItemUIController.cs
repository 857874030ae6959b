/*
 * Lays out any number of dropped items as clones of one template cell, four to a row, inside a
 * scroll view. InitWithList destroys the clones from the previous call and resets the scroll
 * position and bar. It then clones the template once per item, places each clone by index and
 * fills it through SetDropItem. Finally it hides the template again. ClearContext destroys the
 * clones and hides the template without touching the scroll state.
 */
using System.Collections.Generic;
using Quaterex.ProjectM;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

public class GetAnyItemUIController : UIControllerBase
{
    [AutoBind("./ConfirmButton", AutoBindAttribute.InitState.NotInit, false)]
    public UIButton ConfirmButton;
    [AutoBind("./ItemSource", AutoBindAttribute.InitState.Inactive, false)]
    public GetItemUIItemController ItemSource;
    private void Awake()
    {
    }

    [AutoBind("./ScrollView", AutoBindAttribute.InitState.NotInit, false)]
    public UIScrollView scrollView;
    [AutoBind("./ScrollBar", AutoBindAttribute.InitState.NotInit, false)]
    public UIScrollBar scrollBar;
    /// <summary>
    /// Distance between neighbouring item centres along a row. itemCenterPointDistanceY is the row
    /// spacing, applied downward.
    /// </summary>
    public int itemCenterPointDistanceX;
    public int itemCenterPointDistanceY;
    /// <summary>
    /// Clones made by the last InitWithList. The next InitWithList or ClearContext destroys them.
    /// </summary>
    private List<GetItemUIItemController> itemCtrlList = new List<GetItemUIItemController>();

    public void InitWithList(List<ProDropItemInfo> itemList, Dictionary<string, SpriteInfo> spriteDict)
    {
        foreach (var t in itemCtrlList)
            Destroy(t.gameObject);
        itemCtrlList.Clear();

        // The template is activated before cloning so that each copy starts active. It is hidden
        // again once all clones exist.
        ItemSource.gameObject.SetActive(true);
        scrollView.SetDragAmount(0f, 0f, false);
        scrollView.ResetPosition();
        scrollBar.value = 0f;

        for (int i = 0; i < itemList.Count; i++)
        {
            // Column is i % 4 and row is i / 4 (integer division). For i = 5 that is column 1, row
            // 1, so x = template x + distX and y = template y - distY.
            float x = ItemSource.transform.localPosition.x + i % 4 * itemCenterPointDistanceX;
            float y = ItemSource.transform.localPosition.y - i / 4 * itemCenterPointDistanceY;
            GameObject itemRoot = Instantiate(ItemSource.gameObject) as GameObject;
            // The clones share the template's parent, so they scroll with it. The scale is reset
            // to one after reparenting.
            itemRoot.transform.parent = ItemSource.transform.parent;
            itemRoot.transform.localScale = Vector3.one;
            // Only x and y are set, so z becomes zero.
            itemRoot.transform.localPosition = new Vector3() { x = x, y = y };
            GetItemUIItemController itemCtrl = itemRoot.GetComponent<GetItemUIItemController>();
            itemCtrl.SetDropItem(itemList[i], spriteDict);
            itemCtrlList.Add(itemCtrl);
        }

        ItemSource.gameObject.SetActive(false);
    }

    public override void ClearContext()
    {
        foreach (var itemController in itemCtrlList)
        {
            Destroy(itemController.gameObject);
        }

        itemCtrlList.Clear();
        ItemSource.gameObject.SetActive(false);
    }
}
